/*
 * Builds and spins the prize wheel. Start places one item per configured prize at equal angles
 * around the container. StartSpin picks a target index, either from a fixed type or by weights,
 * and rotates the wheel so that item lands at angle zero. SpinIsStop then reports the chosen model
 * through OnSpinStop. The _isSpining flag blocks a new spin from the start of the tween until the
 * report, and each item's list index must match the index used to pick and report the result.
 * CNBSpinViewConst holds the resource paths of the item prefab and the spin view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ZalleZa;
using FennoTro;
using CNBData;

namespace FennoTroSpin
{
    public class CNBSpinViewConst
    {
        public const string SpinContentItem = "Spin/CNBContentSpinItem";
        public const string SpinView = "Spin/CNBSpinView";
    }
    public class CNBSpinContentHolder : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private GameObject _spinContentItemPrefab; 
        private GameObject _spinItemsContainer;  
        private bool _isSpining;  
        /// <summary>
        /// Full turns added before the target angle, giving the wheel its run-up.
        /// </summary>
        private int _cycleNum = 8;  
        /// <summary>
        /// Degrees per wheel slot, set in Start as 360 divided by the item count.
        /// </summary>
        private float _singleEuler;
        /// <summary>
        /// Receives the model of the winning slot once the wheel has stopped and the short pause
        /// has passed.
        /// </summary>
        public Action<CNBSpinContentItemModel> OnSpinStop;

        private void Awake()
        {
            // Children are looked up by name, so the prefab needs a child named SpinItems.
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _spinContentItemPrefab = AssetUtils.GetView(CNBSpinViewConst.SpinContentItem);
            _spinItemsContainer = _allObjects["SpinItems"];
        }

        private void Start()
        {
            // The item count comes from the data manager, while models come from
            // SpinContentItemConfig by index, so that list needs at least this many entries. For
            // example, 8 items give 45 degrees each, and item 3 sits at 135 degrees.
            int itemCount = CNBSpinDataManager.Instance.SpinItemCount;
            _singleEuler = 360f / itemCount;
            for (int i = 0; i < itemCount; i++)
            {
                GameObject itemGo = Instantiate(_spinContentItemPrefab, _spinItemsContainer.transform, false);
                itemGo.transform.localEulerAngles = Vector3.forward * _singleEuler * i;
                CNBSpinContentItem item = itemGo.GetComponent<CNBSpinContentItem>();
                item.ContentItemModel = CNBSpinDataManager.Instance.SpinContentItemConfig[i];
                item.RefreshUI();
            }
        }

        public bool IsSpining()
        {
            return _isSpining;
        }

        public void StartSpin()
        {
            int stopIndex = 1;
            if (_isSpining)
            {
                return;
            }
            //权重计算
            stopIndex = GrabSpinByWeight();
            // GrabSpinByWeight returns a list index, or -1 when no slot can be chosen; in that
            // case nothing is counted and the wheel does not move.
            if(stopIndex == -1)
            {
                return;
            }
            Debug.Log("[SpinContentHolder] : stopIndex" + stopIndex);
            //减少免费抽奖次数
            CNBDailyFunctionDataManager.Instance.DailySpinTimes += 1;
            // Set before the tween so repeat calls return early until SpinIsStop clears it.
            _isSpining = true;
            float targetEuler = 0;
            // Example with 8 slots and stopIndex 3: 8*360 + 3*45 = 3015, so the wheel turns to
            // -3015 degrees. That is -135 modulo 360, which cancels the item's own +135 local
            // angle and puts that item at zero.
            targetEuler = _cycleNum * 360 + (stopIndex * _singleEuler);
            float time = 3;
            
            // DORotate targets an absolute angle, so every spin ends on the chosen slot wherever
            // the previous spin stopped. FastBeyond360 lets the wheel travel the full multi-turn
            // distance, easing out sharply over 3 s.
            DOTween.Sequence().
                Append(transform.DORotate(new Vector3(0, 0, -targetEuler), time, RotateMode.FastBeyond360).SetEase(Ease.OutQuint)).
                AppendCallback(() =>
                {
                    // A further 0.3 s pause follows the stop before the result is reported.
                    StartCoroutine(
                        CNBCoroutineUtil.DelayAction(0.3f, ()=>
                        {
                            SpinIsStop(stopIndex);
                        })
                    );
                }).
                SetAutoKill(false);
        }
        
        private void SpinIsStop(int stopIndex)
        {
            // The flag is cleared and the spin type updated before the callback, so handlers see
            // the new state and may start another spin.
            _isSpining = false;
            //备份上一次已经获取的物品类型
            CNBSpinDataManager.Instance.UpdateCurSpinType();
            if (OnSpinStop != null)
            {
                OnSpinStop.Invoke(CNBSpinDataManager.Instance.SpinContentItemConfig[stopIndex]);
            }
        }

        public GameObject FindSpinItem(CNBSpinDataManager.SpinContentType type)
        {
            // Relies on the names given by CNBSpinContentItem.RefreshUI. Transform.Find returns
            // null for a missing child, and reading gameObject on that null then throws.
            return _spinItemsContainer.transform.Find("CNBSpinContentItem" + type).gameObject;
        }

        private int GrabSpinByWeight()
        {
            //权重
            List<CNBSpinContentItemModel> configList = CNBSpinDataManager.Instance.SpinContentItemConfig;
            Dictionary<CNBSpinDataManager.SpinContentType, CNBSpinContentItemModel> configDic = CNBSpinDataManager.Instance.SpinContentItemConfigDic;
            CNBSpinDataManager.SpinWeightType curSpinType = CNBSpinDataManager.Instance.CurSpinType();
            Debug.Log("[SpinContentHolder] : curSpinType -> " + curSpinType);
            // Fixed result types skip the weights and return Order - 1. That is the list index
            // only because the config list is sorted by Order and the orders run 1, 2, 3 without
            // gaps. A type missing from the dictionary throws KeyNotFoundException.
            if (curSpinType == CNBSpinDataManager.SpinWeightType.FixDoubleCoins)
            {
                return configDic[CNBSpinDataManager.SpinContentType.double_coins].Order - 1;
            }
            else if (curSpinType == CNBSpinDataManager.SpinWeightType.FixDoubleFireSpeed)
            {
                return configDic[CNBSpinDataManager.SpinContentType.double_fire_speed].Order - 1;
            }
            else if (curSpinType == CNBSpinDataManager.SpinWeightType.FixMagnetForce)
            {
                return configDic[CNBSpinDataManager.SpinContentType.magnet_force].Order - 1;
            }

            // Keys are list indexes as strings, so the picked key parses straight back to an
            // index. For example, weights 10, 0 and 30 give the keys "0" and "2" only.
            Dictionary<string, float> weightDic = new Dictionary<string, float>();

            string outString = string.Empty;
            switch (curSpinType)
            {
                case CNBSpinDataManager.SpinWeightType.Normal:
                    for (int i = 0; i < configList.Count; i++)
                    {
                        float weight = configList[i].WeightNormal;
                        // Skin slots whose whole set is already unlocked drop to weight 0 and are
                        // left out, so they cannot be drawn.
                        if(HasUnlockCurTypeAllSkin(configList[i].ContentType))
                        {
                            weight = 0;
                        }
                        if (weight > 0)
                        {
                            weightDic.Add(i.ToString(), weight);
                            outString += " key : " + i + "; value : " + weight;
                        }
                    }
                    break;
                case CNBSpinDataManager.SpinWeightType.Special:
                    for (int i = 0; i < configList.Count; i++)
                    {
                        float weight = configList[i].WeightSpecial;
                        if(HasUnlockCurTypeAllSkin(configList[i].ContentType))
                        {
                            weight = 0;
                        }
                        if (weight > 0)
                        {
                            weightDic.Add(i.ToString(), weight);
                            outString += " key : " + configList[i].ContentType + "; value : " + weight;
                        }
                    }
                    break;
                // Any other spin type leaves the table empty.
                default:
                    break;
            }
            Debug.Log("[SpinContentHolder] : weightDic" + outString);
            // "-1" is passed as the fallback key, which StartSpin treats as no result.
            string hitKey = CNBHitTarggetByWeightUtil.Grab(weightDic, "-1");
            return int.Parse(hitKey);
        }

        /// <summary>
        /// Returns true only for a skin type that the skin manager reports as fully unlocked; every
        /// other type returns false.
        /// </summary>
        private  bool HasUnlockCurTypeAllSkin(CNBSpinDataManager.SpinContentType type)                                                              
        {                                                                                  
            bool isUnlockAllSkinOfThisType = false;                                                        
            switch (type)                                                                  
            {                                                                              
                case CNBSpinDataManager.SpinContentType.random_skin_bg:         
                    isUnlockAllSkinOfThisType = CNBSkinManager.Instance.isUnlockAllMap;    
                    break;                                                                 
                case CNBSpinDataManager.SpinContentType.random_skin_bullet:     
                    isUnlockAllSkinOfThisType = CNBSkinManager.Instance.isUnlockAllBullet; 
                    break;                                                                 
                case CNBSpinDataManager.SpinContentType.random_skin_cannon:     
                    isUnlockAllSkinOfThisType = CNBSkinManager.Instance.IsUnlockAllRandomCannon();                                          
                    break;                                                            
                default:                                                                   
                    break;                                                                 
            }                                                                              
            return isUnlockAllSkinOfThisType;                                              
        }    
    }
}
