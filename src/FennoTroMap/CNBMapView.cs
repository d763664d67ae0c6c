/*
 * Map screen built on a SuperScrollView LoopListView2. Awake caches the child objects and the
 * list, Start sets up the list, and OnGetItemByIndex fills each cell with a CNBMapItem for its
 * index. Show and Hide slide the MapContent object in and out.
 */
using System;
using System.Collections.Generic;
using SuperScrollView;
using UnityEngine;
using DG.Tweening;

namespace FennoTroMap
{
    public class CNBMapView : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private LoopListView2 _loopListView;

        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _loopListView = _allObjects["ScrollView"].GetComponent<LoopListView2>();
        }

        private void GenaratePath()
        {

        }

        private void GenerateSingleContent()
        {

        }

        public void JumpToIndex(int index)
        {
            _loopListView.MovePanelToItemIndex(index, 0);
        }

        void Start()
        {
            // A count of Int32.MaxValue makes the list behave as if it never ends, and each cell
            // is built on request by OnGetItemByIndex.
            _loopListView.InitListView(Int32.MaxValue, OnGetItemByIndex);
        }

        LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            // Negative indices get no item.
            if (index < 0)
            {
                return null;
            }

            LoopListViewItem2 item = listView.NewListViewItem("CNBMapItem");
            CNBMapItem itemScript = item.GetComponent<CNBMapItem>();
            CNBMapItem.MapItemInfo data = new CNBMapItem.MapItemInfo { index = index };

            // Pooled items are reused, so Init runs once per item and later requests only call
            // Refresh.
            if (item.IsInitHandlerCalled == false)
            {
                item.IsInitHandlerCalled = true;
                itemScript.Init(data);
            }
            else
            {
                itemScript.Refresh(data);
            }
            
            return item;
        }

        public void Show()
        {
            _allObjects["MapContent"].transform.DOLocalMoveX(0, 0.6f);
        }

        public void Hide()
        {
            // Hide moves MapContent to local X -1080 over 0.6 s, and Show brings it back to 0.
            _allObjects["MapContent"].transform.DOLocalMoveX(-1080, 0.6f);
        }
    }
}
