/*
 * Labels a store section: it finds the TitleDesc text among its children and writes COINS or
 * DIAMONDS for the store type.
 */
using System.Collections.Generic;
using CNBData;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBIAPTitleContainer : MonoBehaviour
    {
        Dictionary<string, GameObject> _allObjects;

        Text _titleDesc;

        void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _titleDesc = _allObjects["TitleDesc"].GetComponent<Text>();
        }

        /// <summary>
        /// Calls Init itself, so it works right after Instantiate. Any other store type leaves the
        /// text unchanged.
        /// </summary>
        public void CreatTitle(CNBIapStoreManager.StoreType CurStoreType)
        {
            Init();
            switch (CurStoreType)
            {
                case CNBIapStoreManager.StoreType.Coin:
                    _titleDesc.text = "COINS";
                    break;
                case CNBIapStoreManager.StoreType.Diamond:
                    _titleDesc.text = "DIAMONDS";
                    break;
                default:
                    break;
            }
        }
    }
}
