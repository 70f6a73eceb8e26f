namespace SYVORIX.UIFrame
{
    public class AY_DialogView : AY_UIView
    {
        /// <summary>
        /// The back key runs btn_AndroidBack when the dialog has one, and otherwise closes the top
        /// dialog (this one, as back reaches only the top dialog).
        /// </summary>
        protected override void OnAndroidBack()
        {
            if (BtnActions.ContainsKey("btn_AndroidBack"))
            {
                base.OnAndroidBack();
            }
            else
            {
                viewManager.CloseCurrDialogByDef();
            }
        }
    }
}
