/*
 * Adds one countdown widget under statusContent for each timed double bonus (coins, fire speed,
 * magnet force) and manages a pause widget as the game state changes. Start first creates widgets
 * for bonuses that already have time left, then subscribes so later bonus starts add widgets too.
 * BelmeRixData's doubleFunctionTypeList is shared state that prevents duplicate widgets for a
 * type. This code only adds to that list and never removes from it. A game-status handler creates
 * or updates the pause widget half a second after the game enters the Gaming or Wait state.
 */
using System;
using UnityEngine;
using ZalleZa;
using CNBData;
using BelmeRix;

namespace FennoTro
{
    public class DALTALINDoubleStatuView : MonoBehaviour
    {
        [SerializeField]
        private Transform statusContent;
        [SerializeField]
        private GameObject statuPre;
        [SerializeField]
        private GameObject pauseWidgetPre;

        private BelmeRixPauseWidget _pauseWidget;
        void Start()
        {
            var coins = MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionRemainSeconds(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins);
            // Only a positive remaining time means the bonus is still running. A value of zero or
            // less creates no widget.
            if (coins > 0)
            {
                OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins, coins);
            }
            var ss = MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionRemainSeconds(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed);
            if (ss > 0)
            {
                OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed, ss);
            }
            var ls = MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionRemainSeconds(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce);
            if (ls > 0)
            {
                OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce, ls);
            }
            // The manager subscription happens after the initial checks, and OnDestroy removes
            // both subscriptions.
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
            MonoSingleton<BelmeRixController>.Instance.OnGameStatusChange += WhenGameStatuChange;
        }
        void OnDestroy() {
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
            MonoSingleton<BelmeRixController>.Instance.OnGameStatusChange -= WhenGameStatuChange;
        }
        void OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time) {
            // The type is recorded before the widget is created, so a repeated start event for the
            // same type is ignored.
            if (!MonoSingleton<BelmeRixData>.Instance.doubleFunctionTypeList.Contains(type)) {
                MonoSingleton<BelmeRixData>.Instance.doubleFunctionTypeList.Add(type);
                var item = GameObject.Instantiate(statuPre, statusContent);
                item.GetComponent<CNBStatusWidget>().Init(type, time);
            }
        }

        void WhenGameStatuChange(BelmeRixStatus statu, BelmeRixStatus newStatu) {
            if (newStatu == BelmeRixStatus.Gaming || newStatu == BelmeRixStatus.Wait)
            {
                // After the 0.5 second delay, the first call instantiates the pause widget and
                // later calls tell it the game is in progress. Unity's null check also treats a
                // destroyed widget as missing, so a destroyed widget gets recreated.
                StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f, () => {
                    if (null == _pauseWidget)
                    {
                        _pauseWidget = GameObject.Instantiate(pauseWidgetPre, transform).GetComponent<BelmeRixPauseWidget>();
                    }
                    else
                    {
                        _pauseWidget.GameStatuIsGaming();
                    }

                }));
            }
            else
            {
                // The other states only notify an existing widget and never create one.
                if (null != _pauseWidget)
                {
                    _pauseWidget.GameStatuIsOther();
                }
            }
        }
    }

}
