/*
 * Makes this widget the entry point for the daily tasks screen and shows a badge on it whenever
 * the manager reports a completed task. Init refreshes all task statuses in the data manager and
 * wires the button to open the tasks view behind a transition. It then creates the badge, sets its
 * visibility once and follows the manager's status-change event. OnDestroy drops that
 * subscription.
 */
using System.Collections;
using System.Collections.Generic;
using CNBData;
using BelmeRix;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBDailyTasksWidget : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private Button enterBtn;
        private GameObject tip;
        
        public void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            enterBtn = _allObjects["EnterBtn"].GetComponent<Button>();
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.CheckAllTaskStatu();
            enterBtn.onClick.AddListener(() =>
            {
                Hashtable hashTable = new Hashtable();
                hashTable.Add("HideCoinsAdd", false);
                hashTable.Add("DiamondAddStatu", false);
                hashTable.Add("WithAnim", false);
                NotificationCenter.DefaultCenter.PostNotification(this,BelmeRixNotificationConst.OnUserPackageShowStateChange, hashTable);
                MonoSingleton<CNBRoot.CNBTransitionMask>.Instance.PlayOnce(() =>
                {
                    WindowManager.ShowView("DailyTasks/CNBDailyTasksView", WindowManager.NormalWindowDistance);
                      
                }, null);
                
            });

            tip = MonoSingleton<CNBDailyFunctionDataManager>.Instance
                .CreatWidgetTip(this.transform,new Vector2(-79,46));
            // The badge must exist before this first call, since the handler reads tip.
            OnDailyTaskStatuChange();
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnDailyTaskStatuChange += OnDailyTaskStatuChange;
        }

        private void OnDestroy()
        {
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnDailyTaskStatuChange -= OnDailyTaskStatuChange;
        }

        private void OnDailyTaskStatuChange()
        {
            tip.SetActive(MonoSingleton<CNBDailyFunctionDataManager>.Instance.HasCompleteTask());
        }
    }
}
