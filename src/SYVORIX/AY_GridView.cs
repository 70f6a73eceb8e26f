/*
 * Builds a vertical list of button items at runtime and stacks each one a fixed height below the
 * last. Clicks go out through onItemPointerClick, or to the PackWithBoardScreen above the grid.
 * Items can fade in one at a time or all together. Init must run before alpha is used, because
 * alpha goes through the CanvasGroup that Init finds or adds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SYVORIX
{
    /// <summary>
    /// A column of items, one child object each, named by its caption and tapped as a Button.
    /// Args: a Hashtable's "progress" shows as the item's progress; Hashtable[] (packInfo, icon,
    /// interactable, process) shows as pack buttons that call PackWithBoardScreen.OnPackItemClick.
    /// </summary>
    public class AY_GridView : MonoBehaviour
    {
        public class GridItem : MonoBehaviour
        {
            public string caption;
            public int itemIndex;
        }

        [SerializeField] float m_ItemHeight = 160f;
        [SerializeField] float m_EnterAnimTime = 0.2f;

        public UnityEvent<GridItem> onItemPointerClick = new UnityEvent<GridItem>();
        public bool autoItemEnterAnim = true;
        public bool scrollEnabled = true;

        private CanvasGroup group;
        private List<GridItem> items = new List<GridItem>();

        public float alpha
        {
            get { return group.alpha; }
            set { group.alpha = value; }
        }

        public void Init()
        {
            group = GetComponent<CanvasGroup>();
            if (group == null)
            {
                group = gameObject.AddComponent<CanvasGroup>();
            }
        }

        /// <summary>
        /// The index and the vertical slot both come from items.Count before the add, so items are
        /// numbered 0, 1, 2 in the order they are added.
        /// </summary>
        public GridItem AddItem(string caption, Sprite icon, string desc, bool enabled, object args)
        {
            GameObject go = NewChild(caption, transform, icon, enabled);
            // The item's own CanvasGroup is what EnterAnim fades.
            go.AddComponent<CanvasGroup>();
            ((RectTransform)go.transform).anchoredPosition = new Vector2(0, -items.Count * m_ItemHeight);
            GridItem item = go.AddComponent<GridItem>();
            item.caption = caption;
            item.itemIndex = items.Count;
            go.GetComponent<Button>().onClick.AddListener(() => onItemPointerClick.Invoke(item));
            AddText(go, "Caption", caption);
            AddText(go, "Desc", desc);
            if (args is Hashtable)
            {
                // If "progress" is missing, the cast gives null and AddText creates no Progress
                // child.
                AddText(go, "Progress", (string)((Hashtable)args)["progress"]);
            }
            Hashtable[] packs = args as Hashtable[];
            for (int j = 0; packs != null && j < packs.Length; j++)
            {
                PackInfo info = (PackInfo)packs[j]["packInfo"];
                GameObject pack = NewChild(info.title, go.transform, (Sprite)packs[j]["icon"], (bool)packs[j]["interactable"]);
                // A for-loop variable is shared by every iteration, so each lambda gets its own
                // copy here; without it, every pack would report packs.Length.
                int packIdx = j;
                // The screen is looked up at click time, searching up from the grid.
                pack.GetComponent<Button>().onClick.AddListener(() => GetComponentInParent<PackWithBoardScreen>().OnPackItemClick(item.itemIndex, packIdx));
                AddText(pack, "Caption", info.title);
                // Shows the pack's progress as count over total, for example "3/20".
                AddText(pack, "Progress", packs[j]["process"] + "/" + info.levelCount);
            }
            items.Add(item);
            if (autoItemEnterAnim)
            {
                StartCoroutine(EnterAnim(item, 0));
            }
            return item;
        }

        /// <summary>Moves the column so that the item at index is at the top.</summary>
        public void ScrollTo(int index)
        {
            RectTransform rt = (RectTransform)transform;
            // Index 3 with height 160 moves the column up 480, which lifts the item at -480 to the
            // grid's origin.
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, index * m_ItemHeight);
        }

        /// <summary>Fades the items in one after another.</summary>
        public void PlayItemsEnterAnim()
        {
            foreach (GridItem item in items)
            {
                // All items drop to alpha 0 at once, then start one after another 0.05 s apart, so
                // item 4 starts after 0.2 s.
                StartCoroutine(EnterAnim(item, item.itemIndex * 0.05f));
            }
        }

        IEnumerator EnterAnim(GridItem item, float delay)
        {
            CanvasGroup g = item.GetComponent<CanvasGroup>();
            g.alpha = 0;
            yield return new WaitForSeconds(delay);
            // If m_EnterAnimTime is 0, the loop body never runs, so there is no division by zero
            // and alpha goes straight to 1.
            for (float t = 0; t < m_EnterAnimTime; t += Time.deltaTime)
            {
                g.alpha = t / m_EnterAnimTime;
                yield return null;
            }
            // The loop stops before t reaches the full time, so this sets the last value exactly.
            g.alpha = 1;
        }

        static GameObject NewChild(string name, Transform parent, Sprite icon, bool interactable)
        {
            var go = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button));
            // Passing false keeps the child's local layout values instead of its world position.
            go.transform.SetParent(parent, false);
            go.GetComponent<Image>().sprite = icon;
            go.GetComponent<Button>().interactable = interactable;
            return go;
        }

        static void AddText(GameObject parent, string name, string text)
        {
            // A null text creates no child at all.
            if (text != null)
            {
                var go = new GameObject(name, typeof(RectTransform), typeof(Text));
                go.transform.SetParent(parent.transform, false);
                go.GetComponent<Text>().text = text;
            }
        }
    }
}
