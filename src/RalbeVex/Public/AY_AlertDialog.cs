/*
 * Shows the Hashtable passed at load as the title, message and button text. Its one button closes
 * the dialog and then calls the stored callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;

namespace RalbeVex.Public
{
    /// <summary>The dialog of AY_Utils.OpenAlertDialog: a title, a message and one button that closes it.</summary>
    public class AY_AlertDialog : AY_DialogView
    {
        [SerializeField] private Text m_Title;
        [SerializeField] private Text m_Message;
        [SerializeField] private Text m_ButtonText;

        private Action callback;

        public override void OnLoad(object args)
        {
            base.OnLoad(args);
            // args must be a Hashtable; a missing key leaves that text null, and a missing
            // callback means the button only closes the dialog.
            Hashtable hash = (Hashtable)args;
            m_Title.text = (string)hash["title"];
            m_Message.text = (string)hash["message"];
            m_ButtonText.text = (string)hash["button"];
            callback = (Action)hash["callback"];
        }

        protected override void InitButton()
        {
            BtnActions.Add("btn_OK", BtnOK);
            base.InitButton();
        }

        void BtnOK()
        {
            // Closing first means the callback runs after the close request, so a callback that
            // opens another view does so afterwards.
            viewManager.CloseCurrDialogByDef();
            if (callback != null)
            {
                callback();
            }
        }
    }
}
