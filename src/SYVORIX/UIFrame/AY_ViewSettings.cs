using System.Collections;
using UnityEngine;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Optional scene settings: the preset effect each view opens with. When none is in the scene,
    /// instance is null and the callers use their defaults.
    /// </summary>
    public class AY_ViewSettings : MonoBehaviour
    {
        public static AY_ViewSettings instance;

        /// key = view name, value = name of a preset of the view manager.
        [SerializeField] AY_ViewManager.EffectVarItem[] m_ViewEffects = new AY_ViewManager.EffectVarItem[0];

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// The effect args for the view, or null when it has no entry.
        /// </summary>
        public Hashtable GetEffectParam(string viewName)
        {
            foreach (AY_ViewManager.EffectVarItem item in m_ViewEffects)
            {
                if (item.key == viewName)
                {
                    return AY_Tween.Hash("name", item.value);
                }
            }
            return null;
        }
    }
}
