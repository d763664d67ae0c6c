/*
 * List cell for the map scroll view. It caches its child objects on Awake, and Init or Refresh
 * stores a MapItemInfo and redraws the index label and the background.
 */
using System;
using System.Collections.Generic;
using SuperScrollView;
using UnityEngine;

namespace FennoTroMap
{
    public class CNBMapItem : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;

        public enum StageItemRunState
        {
            Finish,
            Arrive,
            Lock
        }

        public class MapItemInfo
        {
            public int index;

            public StageItemRunState StageItemRunState;

            public Vector2 EnterDotPosition;

            public Vector2 ExitDotPosition;

            public Vector2 RewardDotPosition;
        }

        private MapItemInfo _curItemInfo;

        void Awake()
        {
            // This must be filled before Init or Refresh runs, because RefreshUI looks up the
            // "Index" and "Bg" entries in it.
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
        }

        public void Init(MapItemInfo info)
        {
            _curItemInfo = info;
            RefreshUI();
        }

        void RefreshUI()
        {
            _allObjects["Index"].GetComponent<UnityEngine.UI.Text>().text = _curItemInfo.index.ToString();
            // Even indices get a cyan background and odd indices grey, so index 4 is cyan and
            // index 5 is grey.
            _allObjects["Bg"].GetComponent<UnityEngine.UI.Image>().color = _curItemInfo.index % 2 == 0 ? Color.cyan : Color.grey;
        }

        public void Refresh(MapItemInfo info)
        {
            _curItemInfo = info;
            RefreshUI();
        }

        private void GenerateDotAndPath()
        {
            
        }

        private void GenarateContent()
        {
            
        }

        private void GenerateContentAnim()
        {

        }
    }
}
