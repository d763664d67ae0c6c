// Stand-in for SuperScrollView's LoopListView2 and LoopListViewItem2: a vertical list that lays out the rows in view
// top to bottom from item prefabs matched by name, and reuses the rows it takes down.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SuperScrollView
{
    public class LoopListViewItem2 : MonoBehaviour
    {
        public bool IsInitHandlerCalled { get; set; }
        internal int itemIndex;
        internal string prefabName;
    }

    /// <summary>Rows are children of the list; the view is the list's own RectTransform (sizeDelta.y high).</summary>
    public class LoopListView2 : MonoBehaviour
    {
        [SerializeField] private List<GameObject> itemPrefabs = new List<GameObject>();
        private readonly List<LoopListViewItem2> shown = new List<LoopListViewItem2>(), pool = new List<LoopListViewItem2>();
        private Func<LoopListView2, int, LoopListViewItem2> getItem;
        private int count;

        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex)
        {
            count = itemTotalCount;
            getItem = onGetItemByIndex;
            MovePanelToItemIndex(0, 0);
        }

        /// <summary>Puts the row itemIndex at the top of the view, offset down by offset, and fills the view below it.</summary>
        public void MovePanelToItemIndex(int itemIndex, float offset)
        {
            foreach (var it in shown) { it.gameObject.SetActive(false); pool.Add(it); }
            shown.Clear();
            float half = ((RectTransform)transform).sizeDelta.y / 2, y = half - offset;
            for (int i = Math.Max(itemIndex, 0); i < count && y > -half; i++)
            {
                var item = getItem(this, i);
                if (item == null) break;
                float h = ((RectTransform)item.transform).sizeDelta.y;
                item.itemIndex = i;
                item.transform.localPosition = new Vector3(0, y - h / 2, 0);
                item.transform.SetAsLastSibling();
                shown.Add(item);
                y -= h;
            }
        }

        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            var item = pool.Find(x => x.prefabName == itemPrefabName);
            if (item != null) { pool.Remove(item); item.gameObject.SetActive(true); return item; }
            var go = Instantiate(itemPrefabs.Find(p => p.name == itemPrefabName), transform);
            item = go.GetComponent<LoopListViewItem2>() ?? go.AddComponent<LoopListViewItem2>();
            item.prefabName = itemPrefabName;
            return item;
        }

        public LoopListViewItem2 GetShownItemByItemIndex(int itemIndex) => shown.Find(x => x.itemIndex == itemIndex);
    }
}
