/*
 * Keeps at most one frame-rate label, made on the first request to show it and afterwards only
 * shown or hidden; Update averages frames over unscaled time and rewrites the text about twice a
 * second.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;

namespace RalbeVex.Private
{
    /// <summary>An on-screen text with the frame rate, measured over half a second.</summary>
    public class AY_FPSInfo : MonoBehaviour
    {
        private static AY_FPSInfo instance;

        private Text text;
        private int frames;
        private float elapsed;

        public static void ShowFPS(bool show)
        {
            if (instance == null)
            {
                // Hiding before any label exists creates nothing.
                if (!show)
                {
                    return;
                }
                GameObject go = new GameObject("AY_FPSInfo", typeof(RectTransform), typeof(Text), typeof(AY_FPSInfo));
                GameObject canvas = AY_Utils.GetCanvasRoot();
                if (canvas != null)
                {
                    go.transform.SetParent(canvas.transform);
                }
                instance = go.GetComponent<AY_FPSInfo>();
                instance.text = go.GetComponent<Text>();
            }
            instance.gameObject.SetActive(show);
        }

        void Update()
        {
            frames++;
            elapsed += Time.unscaledDeltaTime;
            // Example: 30 frames over 0.5 s shows "FPS: 60.0"; the counters then restart, so each
            // reading covers only its own window.
            if (elapsed >= 0.5f)
            {
                text.text = string.Format("FPS: {0:F1}", frames / elapsed);
                frames = 0;
                elapsed = 0;
            }
        }
    }
}
