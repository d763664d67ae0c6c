/*
 * Window shown when a map background is unlocked. initData logs the unlock, fills in the condition
 * text and progress count, marks the skin unlocked in the skin manager, and wires the two buttons.
 * Both buttons close the window, then post a UI refresh and call OnCloseWindow; ok also makes the
 * new map the current one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EazyTools.SoundManager;
using DG.Tweening;
using CNBWindow;
using BelmeRix;

namespace FennoTro
{
    public class CNBUnlockMapView : CNBWindowBase
    {

        #region UI

        [SerializeField] private Image mapIcon;
        [SerializeField] private Button ok;
        [SerializeField] private Button back;
        [SerializeField] private Text tip;
        [SerializeField] private Text num;

        /// <summary>
        /// Optional callback, run after the window closes from either button.
        /// </summary>
        public System.Action OnCloseWindow;

        #endregion

        #region LifeCycle

        void Awake()
        {
            OnAwake();
        }


        // Use this for initialization
        void Start()
        {
            OnStart();
        }
        #endregion


        public void initData(BelmeRix.CNBBackgroundConditionModel model)
        {
            //eventLog
            Singleton<EventLogger>.Instance.OnGameBonus(0d, 1, 1, "bg_" + model.ID);
            // Types 3 to 9 read the matching counter. Type 10 forces the target to 1 and leaves
            // current at 1, and any other type also leaves current at 1.
            int current = 1;
            switch (model.Type)
            {
                case 3:
                    current = Singleton<CNBData.CNBDataMananger>.Instance.PlayGames;
                    break;
                case 4:
                    current = MonoSingleton<CNBData.BelmeRixData>.Instance.BestScore;
                    break;
                case 5:
                    current = System.Convert.ToInt32(Singleton<CNBData.CNBUpgradeManager>.Instance.CurSpeedProperty());
                    break;
                case 6:
                    current = Singleton<CNBData.CNBDataMananger>.Instance.BlastBalls;
                    break;
                case 7:
                    current = Singleton<CNBData.CNBDataMananger>.Instance.GameDay;
                    break;
                case 8:
                    current = MonoSingleton<CNBData.BelmeRixData>.Instance.GameLevel;
                    break;
                case 9:
                    current = Singleton<CNBSkinManager>.Instance.CannonUnlockCount;
                    break;
                case 10:
                    model.UnlockNumber = 1;
                    break;
            }
            // Description is a format string whose {0} takes the target; num then reads like
            // "7/10".
            tip.text = string.Format(model.Description, model.UnlockNumber);
            num.text = string.Format("{0}/{1}", current, model.UnlockNumber);
            mapIcon.sprite = ZalleZa.CNBSpriteLoadHelper.LoadSprite("StoreView", model.Name);

            Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackGainItem(
                CNBEventLgger.BelmeRixType.normal,
                new CNBEventLgger.CNBPropItemModel(){
                    item_type = CNBEventLgger.CNBPropItemType.background,
                    item_name = model.ID.ToString()
                });

            // The skin leaves the ready-to-unlock set and joins the unlocked set as soon as the
            // window is filled, before any button is pressed.
            Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Remove(model.ID);
            Singleton<CNBSkinManager>.Instance.AddUnlockedSkinName(model.ID);
            back.onClick.AddListener(()=>{
                AfterCloseAnim = () =>{
                    NotificationCenter.DefaultCenter.PostNotification(this, BelmeRix.BelmeRixNotificationConst.RefreshUIAfterNewMap);
                    if(OnCloseWindow != null){
                        OnCloseWindow();
                    }
                };
                Close();
            });
            ok.onClick.AddListener(()=>{
                AfterCloseAnim = () =>{
                    // The current map is changed before OnMapSkinChange is posted, so listeners
                    // read the new ID.
                    Singleton<CNBData.CNBDataMananger>.Instance.CurrentMapSkinID = model.ID;
                    NotificationCenter.DefaultCenter.PostNotification(this, BelmeRix.BelmeRixNotificationConst.OnMapSkinChange);
                    NotificationCenter.DefaultCenter.PostNotification(this, BelmeRix.BelmeRixNotificationConst.RefreshUIAfterNewMap);
                    if(OnCloseWindow != null){
                        OnCloseWindow();
                    }
                };
                Close();
            });
        }
    }
}
