/*
 * Shows the home screen's popups one at a time from a first-in, first-out queue of window types.
 * Callers enqueue types, then call OpenViewInQueue, which removes one entry and shows its view.
 * Several views are given OpenViewInQueue as their close, back or exit callback, so dismissing
 * them opens the next entry. An entry whose condition no longer holds (guide already shown,
 * nothing to unlock, no offline coins) is removed without showing anything, and the rest of the
 * queue waits for the next call. Nothing is removed while the home view is not open.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GiftUnityNetwork;
using UnityEngine;
using GiftClient;
using ZalleZa;
using CNBRoot;
using CNBWindow;
using CNBData;
using CNBRank;
using BelmeRix;

namespace FennoTro
{
    public class CNBMainViewWindowQueue : MonoSingleton<CNBMainViewWindowQueue>
    {
        private Queue<WindowType> _windowQueue = new Queue<WindowType>();

        public void EnQueue(WindowType windowType)
        {
            // Duplicates are ignored for every type except UnlockMap, which may be queued several
            // times so that several unlock popups can follow one another.
            if (_windowQueue.Contains(windowType) && windowType != WindowType.UnlockMap)
            {
                return;
            }
            _windowQueue.Enqueue(windowType);
        }

        public void OpenViewInQueue()
        {
            // Returning before the dequeue leaves every entry queued until the home view exists.
            if (WindowManager.GetView("HomeView/CNBHomeView") == null)
            {
                return;
            }
            if (_windowQueue.Count < 1)
            {
                return;
            }
            // The entry is removed before its checks run, so an entry that fails its check is
            // dropped, and the method returns without moving on to the next one.
            var dequeueWindow = _windowQueue.Dequeue();
            switch (dequeueWindow)
            {
                case WindowType.SpinGuide:
                    if (MonoSingleton<BelmeRixData>.Instance.HasShowSpinGuide)
                    {
                        return;
                    }
                    // The mask covers the screen during the 0.4 s delay; the shown flag is set
                    // only when the guide actually opens inside the callback.
                    CNBMaskUtil.ShowMask();
                    StartCoroutine(CNBCoroutineUtil.DelayAction(0.4f, delegate
                    {
                        CNBMaskUtil.CloseMask();
                        CNBSpinGuideView tempSpinGuideView = Singleton<CNBTopWindow>.Instance.ShowView("CNBSpinGuideView").GetComponent<CNBSpinGuideView>();
                        tempSpinGuideView.SetTarget();
                        MonoSingleton<BelmeRixData>.Instance.HasShowSpinGuide = true;
                    }));
                    break;
                case WindowType.UnlockMap:
                    if (Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Count < 1)
                    {
                        return;
                    }
                    // Each UnlockMap entry shows the first value in ReadyUnlockSkinDic, and
                    // closing that view opens the next entry.
                    var temp = Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Values.First();
                    var view = WindowManager.ShowView("CNBUnlockMapView");
                    view.GetComponent<CNBUnlockMapView>().initData(temp);
                    view.GetComponent<CNBUnlockMapView>().OnCloseWindow = OpenViewInQueue;
                    break;
                case WindowType.OfflineBonus:
                    if (!MonoSingleton<CNBOfflineDataManager>.Instance.HasOfflineCoins())
                    {
                        return;
                    }
                    var view1 = WindowManager.ShowView("CNBOfflineCoinView");
                    view1.GetComponent<CNBOfflineCoinView>().InitUI(MonoSingleton<CNBOfflineDataManager>.Instance.OfflineCoins());
                    view1.GetComponent<CNBOfflineCoinView>().OnCloseWindow = OpenViewInQueue;
                    break;
                case WindowType.CannonGuide:
                    if (MonoSingleton<BelmeRixData>.Instance.HasShowCannonGuide)
                    {
                        return;
                    }
                    CNBMaskUtil.ShowMask();
                    StartCoroutine(CNBCoroutineUtil.DelayAction(0.2f, delegate
                    {
                        CNBMaskUtil.CloseMask();
                        Singleton<CNBTopWindow>.Instance.ShowView("CNBCannonGuideView");
                        MonoSingleton<BelmeRixData>.Instance.HasShowCannonGuide = true;
                    }));
                    break;
                case WindowType.VipSubscribeView:
                    // Subscribers get the reward view, and everyone else gets the subscribe popup;
                    // only the popup is wired here to continue the queue, both on back and after a
                    // successful purchase.
                    if (MonoSingleton<CNBSubscribeVIPManager>.Instance.IsSubscribing)
                    {
                        Singleton<CNBNormalWindow>.Instance.ShowView("VIP/CNBVIPRewardView");
                    }
                    else
                    {
                        var SubScribeView = Singleton<CNBTopWindow>.Instance.ShowView("VIP/CNBSubscribeVIPView");
                        SubScribeView.GetComponent<CNBSubscribeVIPView>().RefreshOneBtnsUI();
                        SubScribeView.GetComponent<CNBSubscribeVIPView>().isPopup = true;
                        SubScribeView.GetComponent<CNBSubscribeVIPView>().OnClickBack = OpenViewInQueue;
                        SubScribeView.GetComponent<CNBSubscribeVIPView>().AfterGetVIP = OpenViewInQueue;
                    }
                    break;
                case WindowType.DailyReward:
                    // This flag is set at dequeue time, before the 0.5 s delay and the transition,
                    // not when the view appears.
                    MonoSingleton<CNBDailyFunctionDataManager>.Instance.HasShowDailyRewardInWindowQueue = true;
                    CNBMaskUtil.ShowMask();
                    StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f, delegate
                    {
                        CNBMaskUtil.CloseMask();
                        MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(delegate
                        {
                            // Posts three false flags about the user package display before the
                            // daily view opens; the keys must match what listeners of this
                            // notification read.
                            Hashtable hashtable = new Hashtable { { "HideCoinsAdd", false }, { "DiamondAddStatu", false }, { "WithAnim", false } };
                            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, hashtable);
                            var temp2 = Singleton<CNBNormalWindow>.Instance.ShowView("DailyReward/CNBDailyRewardView");
                            temp2.GetComponent<CNBDailyRewardView>().OnCloseWindow = OpenViewInQueue;
                        });
                    }));
                    break;
                case WindowType.DailyTask:
                    MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(delegate
                    {
                        Hashtable tempHashtable2 = new Hashtable { { "HideCoinsAdd", false }, { "DiamondAddStatu", false }, { "WithAnim", false } };
                        NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, tempHashtable2);
                        var temp3 = Singleton<CNBNormalWindow>.Instance.ShowView("DailyTasks/CNBDailyTasksView");
                        temp3.GetComponent<CNBDailyTasksView>().OnCloseWindow = OpenViewInQueue;
                    });
                    break;
                case WindowType.RankGuide:
                    if (Singleton<CNBRankManager>.Instance.HasShowGuide)
                    {
                        return;
                    }
                    CNBMaskUtil.ShowMask();
                    StartCoroutine(CNBCoroutineUtil.DelayAction(0.2f, delegate
                    {
                        CNBMaskUtil.CloseMask();
                        Singleton<CNBTopWindow>.Instance.ShowView("Rank/CNBRankGuideView");
                        // Sends the best score with empty success and failure callbacks, so the
                        // result is ignored.
                        Singleton<CNBRankManager>.Instance.UpdateUserScore(MonoSingleton<BelmeRixData>.Instance.BestScore, delegate(EventUpdateScoreAPIOutput onSuccess)
                        {
                        }, delegate(NetworkError onFail)
                        {
                        });
                        Singleton<CNBRankManager>.Instance.HasShowGuide = true;
                    }));
                    break;
                case WindowType.PlaneGuide:
                    // PlaneGuide has no precondition; ShowPlaneGuide is cleared as soon as the
                    // view opens, and exiting it continues the queue.
                    var temp4 = Singleton<CNBTopWindow>.Instance.ShowView("CNBPlaneGuideView");
                    temp4.GetComponent<CNBPlaneGuideView>().OnExitView = OpenViewInQueue;
                    Singleton<CNBDataMananger>.Instance.ShowPlaneGuide = false;
                    break;
                // Any other type is consumed without showing a view.
                default:
                    break;
            }
        }
    }
}
