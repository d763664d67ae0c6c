/*
 * Makes this widget the entry point for the daily reward screen. Init finds the child named
 * "EnterBtn" and attaches a badge from the daily data manager at offset (-79, 46). A click posts a
 * package-state notification with all three flags false, then opens the reward view inside a
 * transition mask.
 */
using System.Collections;
using System.Collections.Generic;
using CNBData;
using BelmeRix;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBDailyRewardWidget : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private Button enterBtn;
        private GameObject tip;
        
        public void Init()
        {
            // Init must run before any click, because the listener is only added here. The lookups
            // below throw if a named child is missing.
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            enterBtn = _allObjects["EnterBtn"].GetComponent<Button>();
            tip = MonoSingleton<CNBDailyFunctionDataManager>.Instance
                .CreatWidgetTip(this.transform,new Vector2(-79,46));

            enterBtn.onClick.AddListener(() =>
            {
                Hashtable hashTable = new Hashtable();
                hashTable.Add("HideCoinsAdd", false);
                hashTable.Add("DiamondAddStatu", false);
                hashTable.Add("WithAnim", false);
                NotificationCenter.DefaultCenter.PostNotification(this,BelmeRixNotificationConst.OnUserPackageShowStateChange, hashTable);
                MonoSingleton<CNBRoot.CNBTransitionMask>.Instance.PlayOnce(() =>
                {
                    // The reward view opens inside the mask's first callback; no second callback
                    // is given.
                    WindowManager.ShowView("DailyReward/CNBDailyRewardView", WindowManager.NormalWindowDistance);
                }, null);
            });
            
        }
    }
}
