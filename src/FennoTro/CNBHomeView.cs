/*
 * Runs the home screen. Start builds the bottom panel, queues guide, skin-unlock and offline-bonus
 * windows from saved state, opens them through the window queue, and subscribes to fire-speed
 * changes so a ready skin unlock can raise an unlock-map view. Each frame, Update lowers the
 * background music while other windows are open and shows a leave dialog when Escape is pressed.
 * EnterGame starts the game and dismisses the three panels, then a coroutine opens the score view
 * and closes this view after fixed delays. EnterGame and Update both depend on fields that Start
 * assigns.
 */
using System.Linq;
using UnityEngine;
using CNBData;
using BelmeRix;
using CNBWindow;
using System.Collections;

namespace FennoTro
{
    public class CNBHomeView : MonoBehaviour
    {
        /// <summary>
        /// Not serialized: it is only created in Start, so calling EnterGame before Start would hit
        /// a null reference here.
        /// </summary>
        GameObject bottomObj;
        [SerializeField] Transform topObj;
        [SerializeField] Transform midObj;
        /// <summary>
        /// Both window transforms are looked up by name in Start, and Update reads their child
        /// counts.
        /// </summary>
        Transform windowNormal;
        Transform window5;

        public void EnterGame()
        {
            Hashtable hash = new Hashtable();
            //通知右侧购物车状态改变
            hash.Add("isShow", false);
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, hash);

            Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "start_area");

            // The guide-finish event fires once, because the flag is set right after it; Start
            // logs the matching start event only while this flag is still false.
            if (!Singleton<CNBDataMananger>.Instance.HasShowGuide)
            {
                Singleton<EventLogger>.Instance.OnFinishGameLevel("swipe_to_shoot");
                Singleton<CNBDataMananger>.Instance.HasShowGuide = true;
            }

            //variable set
            MonoSingleton<BelmeRixController>.Instance.GameStart();

            bottomObj.gameObject.GetComponent<ValtaNo.CNBInOutAnim>().Dismiss();
            topObj.gameObject.GetComponent<CNBMainTopContainer>().Dismiss();
            midObj.gameObject.GetComponent<CNBMainMidContainer>().Dismiss();

            StartCoroutine(Enter());
        }

        /// <summary>
        /// Real-time waits ignore Time.timeScale. The score view opens 0.4 s after EnterGame, and
        /// this view closes 0.5 s later, 0.9 s in total.
        /// </summary>
        IEnumerator Enter()
        {
            yield return new WaitForSecondsRealtime(0.4f);
            WindowManager.ShowView("CNBScoreView", WindowManager.NormalWindowDistance);

            yield return new WaitForSecondsRealtime(0.5f);
            WindowManager.CloseView("HomeView/CNBHomeView");
        }

        /// <summary>
        /// Counts every time the main view is created, including each return from a game.
        /// </summary>
        private void Awake()
        {
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnBackToMainUI);
            Singleton<CNBDataMananger>.Instance.EnterMainViewTimes++;
        }

        private void Start()
        {
            if (!Singleton<CNBDataMananger>.Instance.HasShowGuide) Singleton<EventLogger>.Instance.OnStartGameLevel("swipe_to_shoot");

            bottomObj = Instantiate(AssetUtils.GetView("HomeView/CNBMainBottomContainer", null, true), transform);

            midObj.gameObject.GetComponent<CNBMainMidContainer>().CheckSpinShow(false);

            bool isFirstGuide = MonoSingleton<BelmeRixData>.Instance.GameLevel == 1 
                && MonoSingleton<BelmeRixData>.Instance.GameGuideTimes == 0;

            //spin show
            bool spinIsReady = MonoSingleton<CNBSpinDataManager>.Instance.SpinIsReady();
            // Windows are enqueued in this order: spin, cannon, rank, the skin unlocks, then
            // offline bonus. OpenViewInQueue is called only after all of them are queued.
            if (spinIsReady && !MonoSingleton<BelmeRixData>.Instance.HasShowSpinGuide)
            {
                MonoSingleton<CNBMainViewWindowQueue>.Instance.EnQueue(WindowType.SpinGuide);
            }

            //cannon show
            if (Singleton<CNBDataMananger>.Instance.Diamond > 0 && !MonoSingleton<BelmeRixData>.Instance.HasShowCannonGuide && !isFirstGuide)
            {
                MonoSingleton<CNBMainViewWindowQueue>.Instance.EnQueue(WindowType.CannonGuide);
            }

            //rank big promotion
            if (Singleton<CNBRank.CNBRankManager>.Instance.CanShowRank() && !Singleton<CNBRank.CNBRankManager>.Instance.HasShowGuide
                && !isFirstGuide)
            {
                MonoSingleton<CNBMainViewWindowQueue>.Instance.EnQueue(WindowType.RankGuide);
            }

            //skin unlock
            if (Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Count > 0)
            {
                // One UnlockMap entry is queued per ready skin, so three ready skins enqueue three
                // windows.
                for (int i = 0; i < Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Count; i++)
                {
                    MonoSingleton<CNBMainViewWindowQueue>.Instance.EnQueue(WindowType.UnlockMap);
                }
            }

            //offline show
            if (MonoSingleton<CNBOfflineDataManager>.Instance.HasOfflineCoins())
            {
                MonoSingleton<CNBMainViewWindowQueue>.Instance.EnQueue(WindowType.OfflineBonus);
            }

            MonoSingleton<CNBMainViewWindowQueue>.Instance.OpenViewInQueue();

            // Removed again in OnDestroy, so the data singleton stops calling into this view once
            // it is destroyed.
            MonoSingleton<BelmeRixData>.Instance.OnFireSpeedChange += CheckSkinCondition;

            if (MonoSingleton<BelmeRixData>.Instance.GameLevel == 1 && MonoSingleton<BelmeRixData>.Instance.GameGuideTimes == 0)
            {
                bottomObj.SetActive(false);
            }
            else
            {
                bottomObj.SetActive(true);
            }
            Hashtable hash = new Hashtable();
            hash.Add("HideCoinsAdd", true);
            hash.Add("DiamondAddStatu", true);
            hash.Add("WithAnim", true);
            //通知右侧购物车状态改变
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, hash);

            // The names must match scene objects exactly; if Find returns null, reading .transform
            // throws.
            windowNormal = GameObject.Find("Window(Normal)").transform;
            window5 = GameObject.Find("Window(5)").transform;
        }

        void Update()
        {
            // Full volume only when Window(Normal) has exactly two children and Window(5) has
            // none; any other count plays the music at 0.2.
            if (windowNormal.childCount == 2 && window5.childCount == 0)
            {
                HQSound.SetSingleAudioVolume("CNBMainBgAudio", 1);
            }
            else
            {
                HQSound.SetSingleAudioVolume("CNBMainBgAudio", 0.2f);
            }

            if (Input.GetKeyDown(KeyCode.Escape) && CNBOfflineDataManager.IsOnlyMainView())
            {
                Singleton<CNBTopWindow>.Instance.ShowView("CNBLeaveGameView");
            }
        }

        private void OnDestroy()
        {
            MonoSingleton<BelmeRixData>.Instance.OnFireSpeedChange -= CheckSkinCondition;

            HQSound.StopAudio("CNBMainBgAudio");
        }

        /// <summary>
        /// Shows only the first entry of ReadyUnlockSkinDic; when the dictionary is empty, no view
        /// opens.
        /// </summary>
        private void CheckSkinCondition()
        {
            if (Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Count > 0)
            {
                CNBBackgroundConditionModel model = Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Values.First();
                GameObject unlockMapView = WindowManager.ShowView("CNBUnlockMapView", WindowManager.NormalWindowDistance);
                unlockMapView.GetComponent<CNBUnlockMapView>().initData(model);
            }
        }
    }
}
