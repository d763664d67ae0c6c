/*
 * Drives one entry in a horizontally scrolling skin store, showing a map, cannon or bullet skin
 * described by a StoreSkinBean. Assigning CurItemSkinBean redraws the icon through RefreshUI.
 * Start then dereferences that bean, so it must be set before Start runs. Each frame, Update
 * measures the entry's horizontal distance from its grandparent transform, then scales, offsets
 * and highlights the entry from that distance. Locked map skins also show a progress fill, taken
 * from a game statistic picked by the bean's Type.
 */
using System;
using CNBData;
using ZalleZa;
using FennoTro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBStoreItem : MonoBehaviour
    {
        public enum SkinType
        {
            Map,
            Cannon,
            Bullet
        }

        public class StoreSkinBean
        {
            public int CoinsProperty;
            public string Description = string.Empty;
            public int FirePowerProperty;
            public int FireSpeedProperty;
            public bool HasUnlock;
            public int ID;
            public string Name;
            public Action<CNBStoreItem> OnClick;
            public SkinType SkinType;
            public int Type;
            public int UnlockNumber;
        }

        [SerializeField] private GameObject storeIcon;
        [SerializeField] private GameObject lockBG;
        [SerializeField] private GameObject vipIcon;
        [SerializeField] private Image process;
        [SerializeField] private Image itemBg;
        [SerializeField] private Image itemBlueBg;
        [SerializeField] private ParticleSystem vipCannonEffect;
        private Transform _transform;
        private Transform selectMask;

        /// <summary>
        /// Extra scale added at full selection; RefreshUI raises it to 0.7 for cannons, so they
        /// grow more than other skins when centred.
        /// </summary>
        public Vector3 changeSize = new Vector3(0.4f, 0.4f, 0.4f);

        private Vector2 BulletItemSize = new Vector2(72f, 120f);
        public Vector2 CannonItemSize = new Vector2(160f, 160f);
        private Vector2 MaptItemSize = new Vector2(120f, 120f);
        /// <summary>
        /// Container offset used far from the centre; Update mirrors its sign by side and shrinks
        /// it to zero as the entry approaches.
        /// </summary>
        private Vector2 ItemPos = new Vector2(-40f, 0);
        /// <summary>
        /// Highlight colour for the centred state; it differs from the normal colour only for the
        /// VIP cannon.
        /// </summary>
        private Color itemBlueBgChangeColor;
        private Color itemBlueBgNormalColor;

        [SerializeField] private Transform container;

        private StoreSkinBean _curItemSkinBean;

        /// <summary>
        /// The setter redraws immediately, so each assignment reloads sprites and resets component
        /// settings.
        /// </summary>
        public StoreSkinBean CurItemSkinBean
        {
            get => _curItemSkinBean;
            set
            {
                _curItemSkinBean = value;
                RefreshUI();
            }
        }

        private void Start()
        {
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.RefreshUIAfterNewMap);
            _transform = transform;
            // The grandparent's world x is the reference point for every distance in Update, so
            // the entry must sit exactly two levels below it.
            selectMask = transform.parent.parent;
            storeIcon.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                // The bean is read at click time, so a bean assigned later changes which callback
                // fires.
                if (_curItemSkinBean.OnClick != null) _curItemSkinBean.OnClick(this);
            });

            itemBlueBgNormalColor = ColorUtil.HexToColor("#70c0ff");
            // The VIP cannon gets a purple highlight, a special background, a badge and a particle
            // effect; all other entries keep the normal colour.
            if (_curItemSkinBean.ID == MonoSingleton<CNBSubscribeVIPManager>.Instance.VipCannonID)
            {
                itemBlueBgChangeColor = ColorUtil.HexToColor("#9246f3");
                itemBg.sprite = CNBSpriteLoadHelper.LoadSprite("MainView","cnb_store_vip_bg");
                vipIcon.SetActive(true);
                vipCannonEffect.Play();
            }
            else
            {
                itemBlueBgChangeColor = itemBlueBgNormalColor;
            }

            if (_curItemSkinBean.SkinType == SkinType.Map)
            {
                Destroy(storeIcon.GetComponent<Canvas>());
            }
        }

        private void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.RefreshUIAfterNewMap);
        }


        private void Update()
        {
            // +1 when the entry is left of the reference point, -1 otherwise; used only to mirror
            // ItemPos.
            int syblo = _transform.position.x - selectMask.position.x < 0 ? 1 : -1;
            // Between 0.35 and 1 unit away, change runs linearly from 1 down to 0. For a distance
            // of 0.675, change is 0.5, the default scale becomes 1.2 and the container sits at
            // half of ItemPos.
            if (Mathf.Abs(_transform.position.x - selectMask.position.x) <= 1 &&
                Mathf.Abs(_transform.position.x - selectMask.position.x) >= 0.35f)
            {
                float change = (1 - Mathf.Abs(_transform.position.x - selectMask.position.x)) / 0.65f;
                _transform.localScale = Vector3.one + changeSize * change;
                container.localPosition = syblo * ItemPos * (1 - change);
            }
            else if (Mathf.Abs(_transform.position.x - selectMask.position.x) > 1)
            {
                _transform.localScale = Vector2.one;
                container.localPosition = syblo * ItemPos;
            }
            else if (Mathf.Abs(_transform.position.x - selectMask.position.x) < 0.35f)
            {
                // Within 0.35 units the entry is fully enlarged and its content centred.
                _transform.localScale = Vector3.one + changeSize;
                container.localPosition = Vector2.zero;
            }
            
            // The background alpha is (1 - d) / 2 for distances from 0.2 to 1; for example, 0.6
            // gives 0.2. Each fade uses zero duration, so the alpha applies at once every frame.
            if (Mathf.Abs(_transform.position.x - selectMask.position.x) <= 1 &&
                Mathf.Abs(_transform.position.x - selectMask.position.x) >= 0.2f)
            {
                itemBg.DOFade((1f * (1 - Mathf.Abs(_transform.position.x - selectMask.position.x))) / 2, 0);
            }
            else if (Mathf.Abs(_transform.position.x - selectMask.position.x) > 0.3f)
            {
                itemBg.DOFade(0, 0);
               
                itemBlueBg.color = itemBlueBgNormalColor;
                if (_curItemSkinBean.ID == MonoSingleton<CNBSubscribeVIPManager>.Instance.VipCannonID)
                {
                    itemBlueBg.GetComponent<RectTransform>().sizeDelta = CannonItemSize;
                }
            }
            else if (Mathf.Abs(_transform.position.x - selectMask.position.x) < 0.2f)
            {
                itemBg.DOFade(1, 0);
             
                itemBlueBg.color = itemBlueBgChangeColor;
                if (_curItemSkinBean.ID == MonoSingleton<CNBSubscribeVIPManager>.Instance.VipCannonID)
                {
                    itemBlueBg.GetComponent<RectTransform>().sizeDelta = new Vector2(130, 130);
                }
            }
        }


        /// <summary>
        /// Each skin type sets its own icon size, lock overlay and sprite. Only the cannon case
        /// changes changeSize, so other types keep the inspector or default value.
        /// </summary>
        public void RefreshUI()
        {
            switch (_curItemSkinBean.SkinType)
            {
                case SkinType.Cannon:
                    changeSize = new Vector3(0.7f, 0.7f, 0.7f);
                    storeIcon.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 0.8f);
                    storeIcon.GetComponent<Button>().enabled = true;
                    storeIcon.GetComponent<Mask>().enabled = false;
                    storeIcon.AddComponent<GraphicRaycaster>();
                    lockBG.SetActive(false);
                    
                    itemBg.GetComponent<RectTransform>().sizeDelta = CannonItemSize;
                    itemBlueBg.GetComponent<RectTransform>().sizeDelta = CannonItemSize;
                    // Both branches load the same sprite name, Name + "_icon_" + ID.
                    if (_curItemSkinBean.ID == MonoSingleton<CNBSubscribeVIPManager>.Instance.VipCannonID)
                    {
                        storeIcon.GetComponent<Image>().sprite =
                            CNBSpriteLoadHelper.LoadSprite("StoreView", _curItemSkinBean.Name+"_icon_"+_curItemSkinBean.ID);
                    }
                    else
                    {
                        storeIcon.GetComponent<Image>().sprite =
                            CNBSpriteLoadHelper.LoadSprite("StoreView", _curItemSkinBean.Name+"_icon_"+_curItemSkinBean.ID);
                    }
                    break;
                case SkinType.Map:
                    storeIcon.GetComponent<RectTransform>().sizeDelta = MaptItemSize;
                    storeIcon.GetComponent<Button>().enabled = true;
                    // A map is locked when its ID is missing from the unlocked list; only then is
                    // progress computed.
                    lockBG.SetActive(!CNBSkinManager.Instance.UnlockedSkinIdList.Contains(_curItemSkinBean.ID));
                    if (!CNBSkinManager.Instance.UnlockedSkinIdList.Contains(_curItemSkinBean.ID))
                    {
                        ProcessUI();
                    }

                    storeIcon.GetComponent<Image>().sprite =
                        CNBSpriteLoadHelper.LoadSprite("StoreView", _curItemSkinBean.Name);
                    break;
                case SkinType.Bullet:
                    storeIcon.GetComponent<RectTransform>().sizeDelta = BulletItemSize;
                    storeIcon.GetComponent<Button>().enabled = true;
                    lockBG.SetActive(false);
                    // The sprite name picks the "_white" or "_lock_white" variant by HasUnlock,
                    // with the ID appended.
                    storeIcon.GetComponent<Image>().sprite =
                        CNBSpriteLoadHelper.LoadSprite("Bullet", _curItemSkinBean.HasUnlock
                            ? _curItemSkinBean.Name + "_white" + _curItemSkinBean.ID
                            : _curItemSkinBean.Name + "_lock_white" + _curItemSkinBean.ID);

                    break;
            }
        }

        /// <summary>
        /// Handler for the notification registered in Start; it simply redraws with the current
        /// bean.
        /// </summary>
        public void RefreshUIAfterNewMap()
        {
            RefreshUI();
        }


        /// <summary>
        /// Turns progress toward a map unlock into the fill amount. Type chooses the statistic, and
        /// any unlisted Type keeps curPro at 1.
        /// </summary>
        private void ProcessUI()
        {
            int curPro = 1;
            switch (_curItemSkinBean.Type)
            {
                case 3:
                    curPro = CNBDataMananger.Instance.PlayGames;
                    break;
                case 4:
                    curPro = MonoSingleton<BelmeRixData>.Instance.BestScore;
                    break;
                case 5:
                    curPro = Convert.ToInt32(CNBUpgradeManager.Instance.CurSpeedProperty());
                    break;
                case 6:
                    curPro = CNBDataMananger.Instance.BlastBalls;
                    break;
                case 7:
                    curPro = CNBDataMananger.Instance.GameDay;
                    break;
                case 8:
                    curPro = MonoSingleton<BelmeRixData>.Instance.GameLevel;
                    break;
                case 9:
                    curPro = CNBSkinManager.Instance.CannonUnlockCount;
                    break;
            }

            // This is float division. For example, 30 of 50 games gives 0.6, and Image clamps
            // results above 1.
            process.fillAmount = (float) curPro / _curItemSkinBean.UnlockNumber;
        }

        /// <summary>
        /// Shows the blocking mask and spawns the selection particle under this entry. One second
        /// later, on this component's coroutine, it closes the mask and runs the optional action.
        /// </summary>
        public void SelectCurItemEffect(Action action)
        {
            CNBMaskUtil.ShowMask();
            GameObject.Instantiate(AssetUtils.GetParticle("cnbStoreSelect"), transform);
            StartCoroutine(CNBCoroutineUtil.DelayAction(1.0F, delegate
            {
                CNBMaskUtil.CloseMask();
                if (action != null)
                    action();
            }));
        }
    }
}
