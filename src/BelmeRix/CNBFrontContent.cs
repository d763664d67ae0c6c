/*
 * Shows the current map's front overlay sprite and refreshes it on each map skin change
 * notification. The Image is hidden when that map has no overlay sprite.
 */
using FennoTro;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix {
    public class CNBFrontContent : MonoBehaviour
    {
        private void Start() {
            // Applied once at start so the current map shows before any notification arrives.
            OnMapSkinChange();
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnMapSkinChange);
        }

        private void OnDestroy() {
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnMapSkinChange);
        }

        public void OnMapSkinChange() {
            // MapConditionDic must contain the current map skin ID, or the lookup throws.
            string mapName = Singleton<CNBSkinManager>.Instance.MapConditionDic[Singleton<CNBData.CNBDataMananger>.Instance.CurrentMapSkinID].Name;
            Sprite sp = AssetUtils.GetSprite("GameBG/" + mapName + "_frontContent");
            if (sp) {
                GetComponent<Image>().enabled = true;
                GetComponent<Image>().sprite = sp;
                // Sizes the Image to the sprite's own pixel size, since overlays can differ
                // between maps.
                GetComponent<Image>().SetNativeSize();
            }
            else {
                GetComponent<Image>().enabled = false;
            }
        }
    }
}
