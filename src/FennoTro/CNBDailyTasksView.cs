/*
 * Runs the daily tasks screen: one row per configured task, plus a chest whose progress counts
 * completed tasks against the list size. Awake caches child widgets and subscribes to the data
 * manager's task-complete and countdown-finish events. Start logs the show, draws the chest, wires
 * the back button, builds the rows and posts a package-state notification. RefreshStarColor is the
 * shared path that redraws the chest from the Box task status. OnCountDownFinish rebuilds the rows
 * and chest, and OnDestroy removes each handler this view adds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CNBData;
using BelmeRix;
using ZalleZa;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBDailyTasksView : MonoBehaviour
    {
        private const string itemPrefabPath = "DailyTasks/CNBDailyTasksItem";

        private Dictionary<string, GameObject> _allObjects;
        private List<CNBDailyTasksItemModel> tasksList;
        private Image boxProgress;
        private Transform scrollContent;
        private Transform bigRewardIcon;
        private Button backBtn;
        private Text chestClickText;
        private Text chestReward;
        private GameObject chestClickObj;
        private ParticleSystem boxParticle;
        private ParticleSystem star;
        /// <summary>
        /// Invoked after the close transition, through the mask's second callback.
        /// </summary>
        public Action OnCloseWindow;

        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            // The data manager's task list; its Count is the chest progress denominator.
            tasksList = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyTasksList;
            scrollContent = _allObjects["Content"].transform;
            backBtn = _allObjects["BackBtn"].GetComponent<Button>();
            chestClickText = _allObjects["ChestClickDes"].GetComponent<Text>();
            chestReward = _allObjects["ChestReward"].GetComponent<Text>();
            chestClickObj = _allObjects["ChestClickBtn"];
            boxParticle = _allObjects["BoxParticle"].GetComponent<ParticleSystem>();
            star = _allObjects["star"].GetComponent<ParticleSystem>();
            bigRewardIcon = _allObjects["BigRewardIcon"].transform;
            boxProgress = _allObjects["BoxProgress"].GetComponent<Image>();
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnCompleteTask += RefreshStarColor;
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnCountDownFinish += OnCountDownFinish;
        }

        private void Start()
        {
            var gameDay = Singleton<CNBDataMananger>.Instance.GameDay;
            // Days past 30 are logged as day_30.
            Singleton<EventLogger>.Instance.LogEvent("daily_quest","day_"+ (gameDay > 30 ? 30 : gameDay),"show");
            RefreshStarColor();
            backBtn.onClick.AddListener(() =>
            {
                Hashtable hashTable = new Hashtable();
                hashTable.Add("HideCoinsAdd", true);
                hashTable.Add("DiamondAddStatu", true);
                hashTable.Add("WithAnim", true);
                // Back posts all three flags true, the reverse of what this screen posts when it
                // starts.
                NotificationCenter.DefaultCenter.PostNotification(this,BelmeRixNotificationConst.OnUserPackageShowStateChange, hashTable);
                Singleton<EventLogger>.Instance.LogEvent("daily_quest","day_"+ (gameDay > 30 ? 30 : gameDay),"close");
                MonoSingleton<CNBRoot.CNBTransitionMask>.Instance.PlayOnce(() =>
                {
                    WindowManager.CloseView("DailyTasks/CNBDailyTasksView");
                }, () =>
                {
                    OnCloseWindow?.Invoke();
                });
            });
            CreatItem();
            Hashtable packageHashTable = new Hashtable();
            packageHashTable.Add("HideCoinsAdd", false);
            packageHashTable.Add("DiamondAddStatu", false);
            packageHashTable.Add("WithAnim", false);
            // Posted after the rows exist, with all flags false, matching what the entry widget's
            // click posts.
            NotificationCenter.DefaultCenter.PostNotification(this,BelmeRixNotificationConst.OnUserPackageShowStateChange, packageHashTable);
        }

        private void OnDestroy()
        {
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnCompleteTask -= RefreshStarColor;
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnCountDownFinish -= OnCountDownFinish;
            // OnCountDown is removed here too, because RefreshStarColor adds it in the Received
            // state.
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.countDown.OnCountDown -= OnCountDown;
        }

        private void CreatItem()
        {
            var prefab = AssetUtils.GetView(itemPrefabPath);
            for (int i = 0; i < tasksList.Count; i++)
            {
                // Each row is instantiated under the scroll content and renders itself from its
                // model.
                var obj = Instantiate(prefab, scrollContent);
                obj.GetComponent<CNBDailyTasksItem>().RefreshUI(tasksList[i]);
            }
        }

        private void OnCountDownFinish()
        {
            
            // Destroy is deferred to the end of the frame, so childCount stays stable during this
            // loop and every old row is removed.
            for (int i = 0; i < scrollContent.childCount; i++)
            {
                Destroy(scrollContent.GetChild(i).gameObject);
            }
            // The countdown handler is dropped before RefreshStarColor, which adds it again only
            // if the chest is Received.
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.countDown.OnCountDown -= OnCountDown;
            RefreshStarColor();
            CreatItem();
        }
        
        private void RefreshStarColor()
        {
            var taskStatus =  MonoSingleton<CNBDailyFunctionDataManager>.Instance.GetDailyTasksStatus(DailyTasksType.Box);
            var getBtn = chestClickObj.GetComponent<Button>();
            // The reward text is refreshed in every state, before the status switch.
            var reward =
                MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyTasksRewardCount(MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyTasksBoxRewardCount);
            chestReward.text = Singleton<CNBDataMananger>.Instance.NumberFormat(reward,false);
            switch (taskStatus)
            {
                case DailyTasksStatus.Received :
                     getBtn.interactable = false;
                     boxProgress.gameObject.SetActive(false);
                     chestClickObj.GetComponent<Image>().sprite =
                         CNBSpriteLoadHelper.LoadSprite("DailyTasks", CNBDailyTasksItem.buleProgressBgPath);
                     // Shows the remaining time once; OnCountDown then keeps the text updated.
                     chestClickText.text = "Next in " + TimeUtils.GetRemainTimeString(MonoSingleton<CNBDailyFunctionDataManager>.Instance.countDown.GetRemainTime());
                     MonoSingleton<CNBDailyFunctionDataManager>.Instance.countDown.OnCountDown += OnCountDown;
                     boxParticle.Stop();
                     star.Stop();
                     break;
                case DailyTasksStatus.Complete :
                    boxProgress.gameObject.SetActive(false);
                    getBtn.interactable = true;
                    chestClickObj.GetComponent<Image>().sprite =
                        CNBSpriteLoadHelper.LoadSprite("DailyTasks", CNBDailyTasksItem.claimImgPath);
                    chestClickText.text = "Claim";
                    // As with task rows, earlier claim listeners are cleared before one is added.
                    getBtn.onClick.RemoveAllListeners();
                    getBtn.onClick.AddListener(() =>
                    {
                        var gameDay = Singleton<CNBDataMananger>.Instance.GameDay;
                        // The chest claim is logged as quest 0.
                        Singleton<EventLogger>.Instance.LogEvent("daily_quest","day_"+ (gameDay > 30 ? 30 : gameDay),"claim_quest_" + 0);
                        CNBCoinAnimationUtil.BlastParticleEffect(bigRewardIcon, MonoSingleton<CNBWindow.CNBUserPackage>.Instance.GetIcon(CNBWindow.CNBUserPackage.PackageType.Coin).transform, () =>
                        {
                            MonoSingleton<CNBWindow.CNBUserPackage>.Instance.CoinScaleAnimation();
                            // reward is the value computed when this listener was added, not
                            // recomputed on click.
                            Singleton<CNBDataMananger>.Instance.Coin += reward;
                        }, ZalleZa.AnimationType.coin);
                        // The status is set before the redraw, so the redraw reflects the Box
                        // status just set.
                        MonoSingleton<CNBDailyFunctionDataManager>.Instance.SetDailyTasksStatu(DailyTasksType.Box,DailyTasksStatus.Received);
                        RefreshStarColor();
                    });
                    boxParticle.Play();
                    star.Play();
                    break;
                case DailyTasksStatus.Ongoing :
                    getBtn.interactable = false;
                    boxProgress.gameObject.SetActive(true);
                    boxProgress.fillAmount =
                        MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyTaskCompleteTimes * 1.0f / tasksList.Count;
                    chestClickText.text = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyTaskCompleteTimes+ "/" + tasksList.Count;
                    chestClickObj.GetComponent<Image>().sprite = 
                        CNBSpriteLoadHelper.LoadSprite("DailyTasks", CNBDailyTasksItem.buleProgressBgPath);
                    boxParticle.Play();
                    star.Play();
                    break;
                
            }
            
        }

        /// <summary>
        /// Countdown tick handler; the time is passed straight to the remaining-time formatter.
        /// </summary>
        private void OnCountDown(long time)
        {
            chestClickText.text = "Next in " + TimeUtils.GetRemainTimeString(time);
        }
    }
}
