/*
 * A Unity store screen for cannon skins. Start loads the button sprites, wires the buttons and
 * builds one list item per cannon from the skin manager. It then hooks the scroll content's index
 * change to OnCannonChange, which refreshes the description panel, buy button, preview model,
 * arrow buttons and bullet launcher. Every refresh reads the selection through CurStoreItem, the
 * item group's child at the scroll index, so that index is the state they all share. Pointer down,
 * drag and up let the player test-fire: pressing hides the surrounding UI and sets _isFire,
 * FixedUpdate then fires and slides the preview toward the touch, and releasing puts the layout
 * back.
 */
using System;
using System.Collections;
using CNBData;
using CNBEventLgger;
using BelmeRix;
using BelmeRixGunCarriage;
using CNBRoot;
using ZalleZa;
using CNBWindow;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace FennoTro
{
    public class CNBCannonStoreView : MonoBehaviour
    {
        // commonPart
        [SerializeField] private Button _backBtn;
        [SerializeField] private Button _buyBtn;
        /// <summary>
        /// The left and right arrows step the scroll index by one; SetChoiceBtnsStatus shows or
        /// hides their parent objects, not the buttons themselves.
        /// </summary>
        [SerializeField] private Button _leftChoiceBtn;
        [SerializeField] private Button _rightChoiceBtn;

        // cannonPart
        [SerializeField] private CNBScrollContent _scrollContent;
        /// <summary>
        /// Holds one child per cannon in the order CreatCannonItem created them, so a child's
        /// sibling index equals its scroll index.
        /// </summary>
        [SerializeField] private Transform _itemGroupTra;
        [SerializeField] private Transform _bulletLaunchTra;
        /// <summary>
        /// Parent of the preview model; its children are destroyed on every selection change, and
        /// its local X follows the finger while firing.
        /// </summary>
        [SerializeField] private Transform _showCannonTra;
        [SerializeField] private Transform _titleDesContainer;
        [SerializeField] private Transform _backBtnTra;
        /// <summary>
        /// Needs at least as many entries as the descriptions shown (up to three), each with an
        /// Image as its first child for the property icon.
        /// </summary>
        [SerializeField] private Text[] _cannonDescriptionTexts;
        [SerializeField] private Text _unlockCannonText;
        [SerializeField] private Text _buyCannonPrice;
        [SerializeField] private GameObject _cannonDescriptionsObj;
        [SerializeField] private GameObject _itemPrefab;
        [SerializeField] private GameObject _tipToTry;
        /// <summary>
        /// Loaded in Start; the lock sprite backs the price and SUPER states, the unlock sprite the
        /// OK state.
        /// </summary>
        [HideInInspector] private Sprite _unlockBtnSprite;
        [HideInInspector] private Sprite _lockBtnSprite;
        /// <summary>
        /// Set when VIP is obtained from this screen, so that ExitView opens the main view's window
        /// queue after the transition.
        /// </summary>
        [HideInInspector] public bool ShowVipRewardView = false;

        /// <summary>
        /// Replaced by RefreshShowCannon on each selection change and used by the fire handlers.
        /// </summary>
        private CNBGunCarriageModel _curGunCarriage;
        /// <summary>
        /// SmoothDamp's velocity, carried by ref from one FixedUpdate to the next.
        /// </summary>
        private float _curVelocity;
        /// <summary>
        /// Target X in a 1080-unit space centred on 0, written by SetTargetPosition.
        /// </summary>
        private float _targetPositionX;
        private float _smoothTime;
        /// <summary>
        /// Time.deltaTime captured once in Start, so SmoothDamp always uses that step rather than
        /// the current frame's delta.
        /// </summary>
        private float _moveTime;
        /// <summary>
        /// True between pointer down and pointer up; FixedUpdate only fires and moves the preview
        /// while it is set.
        /// </summary>
        private bool _isFire = false;

        /// <summary>
        /// 当前选中的商店物品Item
        /// </summary>
        private CNBStoreItem CurStoreItem
        {
            // Looked up again on every access, so it always follows the current index; the index
            // must lie within the item group's child range.
            get { return _itemGroupTra.GetChild(_scrollContent.Index).GetComponent<CNBStoreItem>(); }
        }


        private void Start()
        {
            _lockBtnSprite = CNBSpriteLoadHelper.LoadSprite("StoreView", "cnb_store_comfir_btn");
            _unlockBtnSprite = CNBSpriteLoadHelper.LoadSprite("DailyTasks", "cnb_dailyTask_claim");
            BtnsAddListener();
            // Items are created before the scroll content is initialised and before the first
            // OnCannonChange, because CurStoreItem reads a child of the item group.
            CreatCannonItem();
            _scrollContent.Init();
            _scrollContent.OnIndexChange = OnCannonChange;
            // Called directly once so the first item's state is shown without waiting for an index
            // change.
            OnCannonChange();
            _smoothTime = 0.012f;
            _moveTime = Time.deltaTime;
            // Background music starts after a 0.5 second delay.
            StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(() => { HQSound.PlayMusic("CNBMainBgAudio", 0.2f, true); },
                0.5f));
        }

        private void BtnsAddListener()
        {
            _backBtn.onClick.AddListener(ExitView);
            _buyBtn.onClick.AddListener(OnClickBuyBtn);
            _leftChoiceBtn.onClick.AddListener(() => OnClickChoiceBtn(true));
            _rightChoiceBtn.onClick.AddListener(() => OnClickChoiceBtn(false));
        }

        private void ExitView()
        {
            // The view swap runs in the transition's inViewAction; the VIP window queue is only
            // opened in outViewAction.
            MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(
                inViewAction: () =>
                {
                    var data = new Hashtable()
                    {
                        {"HideCoinsAdd", true},
                        {"DiamondAddStatu", true},
                        {"WithAnim", true},
                    };
                    NotificationCenter.DefaultCenter.PostNotification(this,
                        BelmeRixNotificationConst.OnUserPackageShowStateChange, data);
                    // Stops observing OnBackToMainUI before the home view is shown and this view
                    // is closed.
                    NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnBackToMainUI);
                    Singleton<CNBNormalWindow>.Instance.ShowView("HomeView/CNBHomeView");
                    Singleton<CNBNormalWindow>.Instance.CloseView($"StoreView/CNBCannonStoreView");
                }, outViewAction: () =>
                {
                    if (ShowVipRewardView)
                    {
                        MonoSingleton<CNBMainViewWindowQueue>.Instance.OpenViewInQueue();
                    }
                });
        }

        /// <summary>
        /// Has four outcomes: open the VIP subscription view, open the diamond store when short,
        /// unlock with diamonds, or equip an unlocked cannon and exit.
        /// </summary>
        private void OnClickBuyBtn()
        {
            // The VIP check reads CannonShowInStoreList by scroll index, not CurStoreItem.
            if (CheckIsVipCannonAndNoSubscribe())
            {
                GameObject vipObj = Singleton<CNBTopWindow>.Instance.ShowView("VIP/CNBSubscribeVIPView");
                vipObj.GetComponent<CNBSubscribeVIPView>().RefreshThreeBtnUI();
                // After VIP is gained, RefreshBuyBtn takes its subscribing branch, which marks the
                // VIP cannon unlocked so the next click equips it.
                vipObj.GetComponent<CNBSubscribeVIPView>().AfterGetVIP = () =>
                {
                    ShowVipRewardView = true;
                    RefreshBuyBtn();
                };
                return;
            }
            var eventAction = "action";
            // Combined with the ID for the purchase event, so cannon 5 is logged as "cannon_5".
            var eventGameBuy = "cannon_";
            var price = CurStoreItem.CurItemSkinBean.UnlockNumber;
            var cannonId = CurStoreItem.CurItemSkinBean.ID;


            if (CurStoreItem.CurItemSkinBean.HasUnlock == false)
            {
                int count = Singleton<CNBDataMananger>.Instance.Diamond;
                // Only a price strictly above the balance sends the player to the diamond store; a
                // price of 300 with 300 diamonds unlocks and leaves 0.
                if (price > count)
                {
                    MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(inViewAction: () =>
                    {
                        var view = Singleton<CNBTopWindow>.Instance
                            .ShowView("StoreView/CNBDiamondStoreView")
                            .GetComponent<CNBDiamondStoreView>();
                        view.ShowUserPackageAdd = false;
                    });
                }
                else
                {
                    UnlockNewSkin(eventAction, eventGameBuy, cannonId, price);
                    // Redrawn after the unlock so the button switches from the price to OK.
                    RefreshBuyBtn();
                }

                // A purchase does not equip; the player has to press the button again to select
                // the cannon.
                return;
            }

            Singleton<EventLogger>.Instance.LogEvent("cannon_page", eventAction, "select_" + cannonId);
            Singleton<EventLogger>.Instance.LogEvent("cannon_page", eventAction, "click_ok");
            // Equipping saves the skin ID and posts OnCannonSkinChange before the item's select
            // effect plays, and that effect is given ExitView as its callback.
            Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID = cannonId;
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnCannonSkinChange);
            CurStoreItem.SelectCurItemEffect(action: ExitView);
        }

        /// <summary>
        /// Logs the unlock and purchase, tracks the gained item, spends the diamonds, records the
        /// skin as unlocked and posts OnUnlockNewCannon; the caller has already checked the
        /// balance.
        /// </summary>
        private void UnlockNewSkin(string eventAction, string eventGameBuy, int cannonId, int price)
        {
            Singleton<EventLogger>.Instance.LogEvent("cannon_page", eventAction, "unlock_" + cannonId);
            Singleton<EventLogger>.Instance.OnGameBuy(eventGameBuy + cannonId, 1, price);
            Singleton<CNBXiCustionTrackHelper>.Instance.TrackGainItem(BelmeRixType.normal, new CNBPropItemModel()
            {
                item_name = cannonId.ToString(),
                item_type = CNBPropItemType.cannon,
            });
            // 花费钻石
            Singleton<CNBDataMananger>.Instance.Diamond -= price;
            // Recorded in the skin manager and on the item's bean, so both the saved list and the
            // visible item agree.
            Singleton<CNBSkinManager>.Instance.AddUnlockedSkinName(cannonId);
            CurStoreItem.CurItemSkinBean.HasUnlock = true;
            CurStoreItem.RefreshUI();
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUnlockNewCannon);
        }

        /// <summary>
        /// At either end the index is left unchanged and only the arrow visibility is refreshed.
        /// </summary>
        private void OnClickChoiceBtn(bool isLeft)
        {
            if (isLeft)
            {
                if (_scrollContent.Index <= 0)
                {
                    SetChoiceBtnsStatus();
                    return;
                }

                _scrollContent.Index--;
            }
            else
            {
                if (_scrollContent.Index >= _itemGroupTra.childCount - 1)
                {
                    SetChoiceBtnsStatus();
                    return;
                }

                _scrollContent.Index++;
            }

            // After the index changes, MoveScroll scrolls the list to it.
            _scrollContent.MoveScroll();
        }

        /// <summary>
        /// Runs on every index change and once from Start.
        /// </summary>
        private void OnCannonChange()
        {
            RefreshCannonDescription();
            RefreshBuyBtn();
            RefreshShowCannon();
            SetChoiceBtnsStatus();
            // Comes after RefreshBuyBtn, which may have just marked the VIP cannon unlocked, so
            // the launcher receives the updated flag.
            MonoSingleton<CNBBulletLauncher>.Instance.SetBaseValue(CurStoreItem.CurItemSkinBean.HasUnlock,
                CurStoreItem.CurItemSkinBean.ID);
        }

        private void RefreshCannonDescription()
        {
            for (int i = 0; i < _cannonDescriptionTexts.Length; i++)
            {
                // All description texts are hidden first so entries from the previous cannon never
                // remain visible.
                _cannonDescriptionTexts[i].gameObject.SetActive(false);
            }
            var dic = Singleton<CNBSkinManager>.Instance.GetCannonPropertyDescription(CurStoreItem.CurItemSkinBean.ID);
            var count = 0;
            // A cannon with no property descriptions hides the whole panel.
            if (dic.Count < 1)
            {
                _cannonDescriptionsObj.SetActive(false);
                return;
            }

            // 更新背景颜色
            _cannonDescriptionsObj.GetComponent<Image>().color = CurStoreItem.CurItemSkinBean.ID ==
                                                                 MonoSingleton<CNBSubscribeVIPManager>.Instance
                                                                     .VipCannonID
                ? Color.white
                : ColorUtil.HexToColor("#0000004C");
            // 大于最大显示数量就直接不显示
            if (dic.Count <= 3)
            {
                _cannonDescriptionsObj.SetActive(true);
                foreach (var item in dic)
                {
                    var dis = _cannonDescriptionTexts[count];
                    dis.text = item.Value;
                    // Each entry's key names the icon sprite in the MainView set, and its value is
                    // the text.
                    dis.transform.GetChild(0).GetComponent<Image>().sprite =
                        CNBSpriteLoadHelper.LoadSprite("MainView", item.Key);
                    dis.gameObject.SetActive(true);
                    count++;
                }
            }
        }

        private void RefreshBuyBtn()
        {
            var cannonBean = CurStoreItem.CurItemSkinBean;
            var unlockNumber = CurStoreItem.CurItemSkinBean.UnlockNumber;
            // 显示 vip 炮状态
            if (cannonBean.ID == MonoSingleton<CNBSubscribeVIPManager>.Instance.VipCannonID &&
                !MonoSingleton<CNBSubscribeVIPManager>.Instance.IsSubscribing)
            {
                _unlockCannonText.text = "SUPER";
                _unlockCannonText.gameObject.SetActive(true);
                _buyCannonPrice.gameObject.SetActive(false);
                _buyBtn.GetComponent<Image>().sprite = _lockBtnSprite;
            }
            else if (cannonBean.ID == MonoSingleton<CNBSubscribeVIPManager>.Instance.VipCannonID &&
                     MonoSingleton<CNBSubscribeVIPManager>.Instance.IsSubscribing)
            {
                // A subscriber's VIP cannon is marked unlocked on its bean here, which sends the
                // next buy click down the equip path.
                cannonBean.HasUnlock = true;
                _unlockCannonText.text = "OK";
                _unlockCannonText.gameObject.SetActive(true);
                _buyCannonPrice.gameObject.SetActive(false);
                _buyBtn.GetComponent<Image>().sprite = _unlockBtnSprite;
            }
            else
            {
                if (cannonBean.HasUnlock)
                {
                    _unlockCannonText.text = "OK";
                    _unlockCannonText.gameObject.SetActive(true);
                    _buyCannonPrice.gameObject.SetActive(false);
                    _buyBtn.GetComponent<Image>().sprite = _unlockBtnSprite;
                }
                else
                {
                    _unlockCannonText.gameObject.SetActive(false);
                    _buyCannonPrice.gameObject.SetActive(true);
                    // Locked cannons show their unlock price formatted by the data manager.
                    _buyCannonPrice.text = Singleton<CNBDataMananger>.Instance.NumberFormat(unlockNumber);
                    _buyBtn.GetComponent<Image>().sprite = _lockBtnSprite;
                }
            }
        }

        private void RefreshShowCannon()
        {
            for (int i = 0; i < _showCannonTra.childCount; i++)
            {
                // Destroy only takes effect at the end of the frame, so childCount stays the same
                // while this loop runs.
                Destroy(_showCannonTra.GetChild(i).gameObject);
            }

            var cannonBean = CurStoreItem.CurItemSkinBean;
            // The prefab path ends with the cannon ID, so cannon 3 loads
            // "GunCarriageModel/CNBGunCarriageModel3".
            _curGunCarriage = AssetUtils
                .AddViewByPrefab(AssetUtils.GetGame("GunCarriageModel/CNBGunCarriageModel" + cannonBean.ID, null),
                    _showCannonTra.gameObject).GetComponent<CNBGunCarriageModel>();
            _curGunCarriage.ChangeSkin();
            if (cannonBean.ID == MonoSingleton<CNBSubscribeVIPManager>.Instance.VipCannonID)
            {
                // Only the VIP cannon's left particle is enlarged, to a scale of 3.
                _curGunCarriage.SetLeftParticleScale(3);
            }
        }

        /// <summary>
        /// 开始射击
        /// </summary>
        public void OnPointDown(BaseEventData data)
        {
            // The target is set before firing starts, so the first FixedUpdate already moves
            // toward the touch point.
            SetTargetPosition(data);
            // 提示消失，按钮移位
            _tipToTry.SetActive(false);
            // Each sequence overshoots briefly before moving the element out: the title to Y 600,
            // the back button to X -590, the description panel to scale 0.
            DOTween.Sequence().Append(_titleDesContainer.DOLocalMoveY(-30, 0.03f))
                .Append(_titleDesContainer.DOLocalMoveY(600, 0.27f)).SetAutoKill();
            DOTween.Sequence().Append(_backBtnTra.DOLocalMoveX(-470, 0.05f))
                .Append(_backBtnTra.DOLocalMoveX(-590, 0.15f)).SetAutoKill();
            DOTween.Sequence().Append(_cannonDescriptionsObj.transform.DOScale(1.2f, 0.05f))
                .Append(_cannonDescriptionsObj.transform.DOScale(0, 0.15f)).SetAutoKill();
            var data1 = new Hashtable()
            {
                {"isShowCoin", false},
                {"isShow", false},
            };
            NotificationCenter.DefaultCenter.PostNotification(this,
                BelmeRixNotificationConst.OnUserPackageShowStateChange, data1);
            // The launcher calls back to start the model's fire with true; _isFire is set right
            // after, and that lets FixedUpdate keep firing.
            MonoSingleton<CNBBulletLauncher>.Instance.OnFingerDownInStore(() =>
            {
                _curGunCarriage.StartFire(true);
            });
            _isFire = true;
        }

        /// <summary>
        /// 停止射击
        /// </summary>
        public void OnPointUp()
        {
            // Firing stops and the preview snaps back to X 0 with a zero-length tween before the
            // skin is reapplied.
            _curGunCarriage.StopFire();
            _showCannonTra.transform.DOLocalMoveX(0, 0.0f);
            _curGunCarriage.ChangeSkin();


            // 提示显示，按钮复位
            _isFire = false;
            _tipToTry.SetActive(true);
            // These sequences reverse the ones in OnPointDown: the title back to Y 0, the back
            // button to X -490, the panel to scale 1.
            DOTween.Sequence().Append(_titleDesContainer.DOLocalMoveY(-30, 0.27f))
                .Append(_titleDesContainer.DOLocalMoveY(0, 0.03f)).SetAutoKill();
            DOTween.Sequence().Append(_backBtnTra.DOLocalMoveX(-470, 0.15f))
                .Append(_backBtnTra.DOLocalMoveX(-490, 0.05f)).SetAutoKill();
            DOTween.Sequence().Append(_cannonDescriptionsObj.transform.DOScale(1.2f, 0.15f))
                .Append(_cannonDescriptionsObj.transform.DOScale(1.0f, 0.05f)).SetAutoKill();
            var data1 = new Hashtable()
            {
                {"isShowCoin", true},
                {"isShow", true},
            };
            NotificationCenter.DefaultCenter.PostNotification(this,
                BelmeRixNotificationConst.OnUserPackageShowStateChange, data1);
        }

        public void OnDrag(BaseEventData data)
        {
            // Dragging only updates the target; FixedUpdate does the actual movement while _isFire
            // is set.
            SetTargetPosition(data);
        }


        private void FixedUpdate()
        {
            if (_isFire)
            {
                // The launcher is given the launch point and preview transform, and its callback
                // fires the model with false.
                MonoSingleton<CNBBulletLauncher>.Instance.CheckBullet(_isFire, _bulletLaunchTra, () =>
                {
                    _curGunCarriage.StartFire(false);
                }, _showCannonTra);

                // 炮头移动
                var currentPositionX = _showCannonTra.transform.localPosition.x;
                // Eases from the current X toward the target using the fixed smooth time and the
                // delta captured in Start, so each step covers part of the remaining distance.
                var newPosition = Mathf.SmoothDamp(currentPositionX, _targetPositionX,
                    ref _curVelocity, _smoothTime,
                    Mathf.Infinity, _moveTime);
                _showCannonTra.transform.DOLocalMoveX(newPosition, 0.015f);
                // The model receives the signed step, positive when moving right, so it can react
                // to the drag direction.
                _curGunCarriage.DragMove(newPosition - currentPositionX, false);
            }
        }

        private void SetTargetPosition(BaseEventData data)
        {
            float xValue = data.currentInputModule.input.mousePosition.x; //获取X坐标
            // Maps the screen X onto -540..540; on a 1080-pixel screen a touch at 810 gives 810 /
            // 1080 * 1080 - 540 = 270.
            _targetPositionX = xValue / Screen.width * 1080 - 540;
            // The clamp uses half the screen width in pixels, so it only narrows the range on
            // screens under 1080 wide: on a 720-wide screen a touch at 720 maps to 540 and is
            // clamped to 360.
            if (_targetPositionX <= -(Screen.width / 2))
            {
                _targetPositionX = -(Screen.width / 2);
            }
            else if (_targetPositionX >= Screen.width / 2f)
            {
                _targetPositionX = (Screen.width / 2f);
            }
        }

        /// <summary>
        /// 创建炮台列表物体
        /// </summary>
        private void CreatCannonItem()
        {
            // Item order follows this dictionary's enumeration, and the VIP check reads
            // CannonShowInStoreList by the same index, so the two orders have to match.
            var dic = Singleton<CNBSkinManager>.Instance.CannonShowInStoreDic;
            foreach (var cannonBean in dic)
            {
                var go = Instantiate(_itemPrefab, _itemGroupTra);
                go.GetComponent<CNBStoreItem>().CurItemSkinBean = new CNBStoreItem.StoreSkinBean()
                {
                    SkinType = CNBStoreItem.SkinType.Cannon,
                    ID = cannonBean.Value.ID,
                    Name = cannonBean.Value.Name,
                    Type = cannonBean.Value.Type,
                    UnlockNumber = cannonBean.Value.UnlockNumber,
                    FireSpeedProperty = cannonBean.Value.FireSpeed,
                    FirePowerProperty = cannonBean.Value.FirePower,
                    CoinsProperty = cannonBean.Value.Coins,
                    HasUnlock = Singleton<CNBSkinManager>.Instance.UnlockedSkinIdList.Contains(cannonBean.Value.ID),
                    OnClick = item =>
                    {
                        // Tapping an item makes its sibling index the scroll index and scrolls to
                        // it.
                        _scrollContent.Index = item.gameObject.transform.GetSiblingIndex();
                        _scrollContent.MoveScroll();
                    }
                };
            }
        }

        /// <summary>
        /// True only when the selected cannon is the VIP cannon and there is no active
        /// subscription.
        /// </summary>
        private bool CheckIsVipCannonAndNoSubscribe()
        {
            return Singleton<CNBSkinManager>.Instance.CannonShowInStoreList[_scrollContent.Index] ==
                   MonoSingleton<CNBSubscribeVIPManager>.Instance.VipCannonID &&
                   !MonoSingleton<CNBSubscribeVIPManager>.Instance.IsSubscribing;
        }

        /// <summary>
        /// 设置左右按钮显隐
        /// </summary>
        private void SetChoiceBtnsStatus()
        {
            var count = _itemGroupTra.childCount;
            var index = _scrollContent.Index;
            // One item hides both arrows, the first index hides only the left arrow and the last
            // index hides only the right; with 5 items at index 4, only the left arrow shows.
            if (count == 1)
            {
                _leftChoiceBtn.transform.parent.gameObject.SetActive(false);
                _rightChoiceBtn.transform.parent.gameObject.SetActive(false);
            }
            else if (index == 0)
            {
                _leftChoiceBtn.transform.parent.gameObject.SetActive(false);
                _rightChoiceBtn.transform.parent.gameObject.SetActive(true);
            }
            else if (index == count - 1)
            {
                _leftChoiceBtn.transform.parent.gameObject.SetActive(true);
                _rightChoiceBtn.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                _leftChoiceBtn.transform.parent.gameObject.SetActive(true);
                _rightChoiceBtn.transform.parent.gameObject.SetActive(true);
            }
        }
    }
}
