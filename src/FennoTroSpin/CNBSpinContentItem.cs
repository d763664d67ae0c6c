/*
 * Shows one wheel slot: Awake caches the Icon image and Desc text found by child name. RefreshUI,
 * called after ContentItemModel is assigned, draws them and renames the object so
 * CNBSpinContentHolder.FindSpinItem can find it by type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalleZa;

namespace FennoTroSpin
{
    public class CNBSpinContentItem : MonoBehaviour
    {
        [HideInInspector] public CNBSpinContentItemModel ContentItemModel;
	    private Dictionary<string, GameObject> _allObjects;
        [HideInInspector] public Image Icon;
        private Text Desc;

        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            Icon = _allObjects["Icon"].GetComponent<Image>();
            Desc = _allObjects["Desc"].GetComponent<Text>();
        }

        public void RefreshUI()
        {
            gameObject.name = "CNBSpinContentItem" + ContentItemModel.ContentType;
            Icon.sprite = CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_" + ContentItemModel.ContentType);
            Desc.text = ContentItemModel.ContentDesc;
        }
    }
}
