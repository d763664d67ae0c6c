/*
 * Fills one store section. It walks the store's display order, and for each entry it finds the
 * product with the same sku, copies the entry's tag onto that product and instantiates an item
 * with a running icon index. It then resizes itself to fit the content.
 */
using System.Collections.Generic;
using CNBData;
using GiftClient;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBIAPItemScroll : MonoBehaviour
    {
        Dictionary<string, GameObject> _allObjects;

        Transform itemContent;

        void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            itemContent = _allObjects["Content"].transform;
        }

        public void CreatScroll(CNBIapStoreManager.StoreType CurStoreType, GameObject itemPre)
        {
            Init();
            var _storeData = Singleton<CNBIapStoreManager>.Instance.GetStoreData(CurStoreType);
            var _storeItemOrder = Singleton<CNBIapStoreManager>.Instance.GetStoreItemOrder(CurStoreType);

            int iconIndex = 0;
            _storeItemOrder.ForEach((GiftStoreIapUIParams uiParams) =>
            {
                foreach (GiftIAPInfo item in _storeData)
                {
                    if (null == item)
                    {
                        // This return leaves only the current lambda call, so a null product ends
                        // the search for this order entry and the loop moves on to the next one.
                        return;
                    }
                    if (uiParams.sku == item.sku)
                    {
                        item.tag = uiParams.tag;
                        var obj = Instantiate(itemPre, itemContent);
                        obj.GetComponent<CNBDiamondStoreItem>().InitItem(CurStoreType, item, iconIndex);
                        // Counts matched items only, so an order entry with no product does not
                        // use up an icon.
                        iconIndex++;
                        break;
                    }
                }
            });

            Canvas.ForceUpdateCanvases();
            // ForceUpdateCanvases above lets the content report its new height. The width is fixed
            // at 1080, and the height adds 82, e.g. a content height of 900 gives 982.
            GetComponent<RectTransform>().sizeDelta = new Vector2(1080, itemContent.GetComponent<RectTransform>().sizeDelta.y + 82);

        }
    }
}
