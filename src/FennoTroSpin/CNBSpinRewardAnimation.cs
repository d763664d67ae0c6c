/*
 * Plays the on-screen effect that follows a spin-wheel reward: the reward icon flies from its
 * wheel slot to a target and shrinks, then the whole panel hides itself. InitHasStatu runs first
 * and builds one status widget for each double-function type already active. Init is then called
 * once per reward, picks a target by content type, and either plays a diamond particle burst or
 * hands the target position to MovePos. Init caches iconTransform, which MovePos needs, so MovePos
 * can only run after Init. Each animated path ends in a reset that hides the map icon, cannon icon
 * and status row, re-enables the icon and deactivates this object.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalleZa;
using DG.Tweening;
using CNBWindow;
using CNBData;
using BelmeRix;

namespace FennoTroSpin
{
    public class CNBSpinRewardAnimation : MonoBehaviour
    {
        [SerializeField]
        private Image icon;
        [SerializeField]
        private GameObject statuPrefab;
        [SerializeField]
        private GameObject mask;
        [SerializeField]
        private GameObject mapIcon;
        [SerializeField]
        private GameObject cannonIcon;
        [SerializeField]
        private Transform statuContainer;

        /// <summary>
        /// Cached in Init and read by MovePos; it stays null until Init has run once.
        /// </summary>
        private Transform iconTransform;

        /// <summary>
        /// One status widget per double-function type, created by InitHasStatu or on demand by Init
        /// and then reused, so repeat rewards of the same type refresh one widget instead of
        /// stacking new ones.
        /// </summary>
        private GameObject coinStatuObj;
        private GameObject speedStatuObj;
        private GameObject magnetStatuObj;

        /// <summary>
        /// Builds the status row from the types listed as active, and each widget starts with that
        /// type's remaining seconds. Types outside the three handled cases get no widget. If a type
        /// appears more than once in the list, each entry creates a widget and the field keeps the
        /// last one.
        /// </summary>
        public void InitHasStatu()
        {
            if (BelmeRixData.Instance.doubleFunctionTypeList.Count > 0)
            {
                foreach (CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type in BelmeRixData.Instance.doubleFunctionTypeList)
                {
                    switch (type)
                    {
                        case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins:
                            coinStatuObj = Instantiate(statuPrefab, statuContainer);
                            coinStatuObj.GetComponent<CNBStatusWidget>().InitSpinRewardIcon(type, CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionRemainSeconds(type));
                            break;
                        case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed:
                            speedStatuObj = Instantiate(statuPrefab, statuContainer);
                            speedStatuObj.GetComponent<CNBStatusWidget>().InitSpinRewardIcon(type, CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionRemainSeconds(type));
                            break;
                        case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce:
                            magnetStatuObj = Instantiate(statuPrefab, statuContainer);
                            magnetStatuObj.GetComponent<CNBStatusWidget>().InitSpinRewardIcon(type, CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionRemainSeconds(type));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// iconPos is a world position, taken by the caller from the icon of the winning wheel
        /// slot, so the flight starts where the reward was shown.
        /// </summary>
        public void Init(CNBSpinContentItemModel model, Vector3 iconPos)
        {
            CNBSpinDataManager.SpinContentType type = model.ContentType;
            gameObject.SetActive(true);
            mask.SetActive(true);
            // The sprite name is built from the enum name: for example, diamonds loads
            // cnb_spin_icon_diamonds from the Spin group, so sprite assets must match the enum
            // spelling.
            icon.sprite = CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_" + type.ToString());
            iconTransform = icon.transform;
            iconTransform.position = iconPos;
            // Reset to full size because MovePos shrinks the icon to zero and this object is
            // reused for later rewards.
            iconTransform.localScale = Vector3.one;
            switch (type)
            {
                case CNBSpinDataManager.SpinContentType.diamonds:
                    {
                        // The static icon is hidden while the particle burst flies toward the
                        // diamond counter instead; the reset callback turns the icon back on.
                        icon.enabled = false;
                        CNBCoinAnimationUtil.BlastParticleEffect(transform, CNBUserPackage.Instance.GetIcon( CNBUserPackage.PackageType.Diamond).transform , 
                            ()=> {
                            // Diamonds are credited only when the burst finishes, and the cast
                            // truncates, so a Count of 5.9 adds 5.
                            CNBDataMananger.Instance.Diamond += (int)model.Count;
                            // Waits 1.5 s and then runs the same reset that MovePos ends with;
                            // SetUpdate(true) keeps it running on unscaled time even when
                            // Time.timeScale is 0.
                            DOTween
                            .Sequence()
                            .AppendInterval(1.5f)
                            .AppendCallback(()=>
                            {
                                mapIcon.SetActive(false);
                                cannonIcon.SetActive(false);
                                statuContainer.gameObject.SetActive(false);
                                icon.enabled = true;
                                gameObject.SetActive(false);
                            })
                            .SetUpdate(true)
                            .SetAutoKill(true);
                        }, AnimationType.diamond);

                        break;
                    }
                case CNBSpinDataManager.SpinContentType.double_coins:
                    {
                        // If no double-coins widget exists yet, one is created with 0 seconds so
                        // the icon has a position to fly to; the real time is filled in when the
                        // flight lands.
                        if (coinStatuObj == null)
                        {
                            coinStatuObj = Instantiate(statuPrefab, statuContainer);
                            coinStatuObj.GetComponent<CNBStatusWidget>().InitSpinRewardIcon(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins, 0);
                        }
                        statuContainer.gameObject.SetActive(true);
                        // The container was just activated and may have a new child, so layout is
                        // forced now; otherwise the widget position read next could be stale.
                        Canvas.ForceUpdateCanvases();
                        MovePos(coinStatuObj.transform.position, ()=> {
                            coinStatuObj.transform.DOScale(1.5f, 0.2f);
                            coinStatuObj.transform.DOScale(1f, 0.2f);
                            // The refresh after landing shows the remaining time read at that
                            // moment, which already includes the time GetReward in CNBSpinView
                            // added before this animation started.
                            coinStatuObj.GetComponent<CNBStatusWidget>().InitSpinRewardIcon(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins, CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionRemainSeconds(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins));
                        });

                        break;
                    }
                case CNBSpinDataManager.SpinContentType.double_fire_speed:
                    {
                        // Same flow as double coins, for the fire-speed widget.
                        if (speedStatuObj == null)
                        {
                            speedStatuObj = Instantiate(statuPrefab, statuContainer);
                            speedStatuObj.GetComponent<CNBStatusWidget>().InitSpinRewardIcon(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed, 0);
                        }
                        statuContainer.gameObject.SetActive(true);
                        Canvas.ForceUpdateCanvases();
                        MovePos(speedStatuObj.transform.position, ()=> {
                            speedStatuObj.transform.DOScale(1.5f, 0.2f);
                            speedStatuObj.transform.DOScale(1f, 0.2f);
                            speedStatuObj.GetComponent<CNBStatusWidget>().InitSpinRewardIcon(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed, CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionRemainSeconds(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed));
                        });
                        break;
                    }
                case CNBSpinDataManager.SpinContentType.magnet_force:
                    {
                        // Same flow as double coins, for the magnet widget.
                        if (magnetStatuObj == null)
                        {
                            magnetStatuObj = Instantiate(statuPrefab, statuContainer);
                            magnetStatuObj.GetComponent<CNBStatusWidget>().InitSpinRewardIcon(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce, 0);
                        }
                        statuContainer.gameObject.SetActive(true);
                        Canvas.ForceUpdateCanvases();
                        MovePos(magnetStatuObj.transform.position, ()=> {
                            magnetStatuObj.transform.DOScale(1.5f, 0.2f);
                            magnetStatuObj.transform.DOScale(1f, 0.2f);
                            magnetStatuObj.GetComponent<CNBStatusWidget>().InitSpinRewardIcon(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce, CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionRemainSeconds(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce));
                        });
                        break;
                    }
                case CNBSpinDataManager.SpinContentType.random_skin_cannon:
                    {
                        cannonIcon.SetActive(true);
                        MovePos(cannonIcon.transform.position, ()=> {
                            cannonIcon.transform.DOScale(1.5f, 0.2f);
                            cannonIcon.transform.DOScale(1f, 0.2f);
                        });
                        break;
                    }
                case CNBSpinDataManager.SpinContentType.random_skin_bg:
                    {
                        mapIcon.SetActive(true);
                        MovePos(mapIcon.transform.position, ()=> {
                            mapIcon.transform.DOScale(1.5f, 0.2f);
                            mapIcon.transform.DOScale(1f, 0.2f);
                        });
                        break;
                    }
                case CNBSpinDataManager.SpinContentType.random_skin_bullet:
                    {
                        // Bullet skins fly to the cannon icon, because no bullet-specific target
                        // is serialized on this component.
                        cannonIcon.SetActive(true);
                        MovePos(cannonIcon.transform.position, ()=> {
                            cannonIcon.transform.DOScale(1.5f, 0.2f);
                            cannonIcon.transform.DOScale(1f, 0.2f);
                        });
                        break;
                    }
            }
        }

        /// <summary>
        /// Moves the icon to endPos and shrinks it to zero over the same 0.5 s, since Insert at 0
        /// runs both together with OutCubic easing. It then calls afterFinish, removes the mask,
        /// holds for 1.5 s and resets the panel, so the whole run lasts 2 s on unscaled time. A
        /// null afterFinish is skipped.
        /// </summary>
        private void MovePos(Vector3 endPos, System.Action afterFinish)
        {
            DOTween
                .Sequence()
                .Append(iconTransform.DOMove(endPos, 0.5f).SetEase(Ease.OutCubic))
                .Insert(0, iconTransform.DOScale(0, 0.5f).SetEase(Ease.OutCubic))
                .AppendCallback(()=>
                {
                    if (afterFinish != null)
                    {
                        afterFinish();
                    }
                    mask.SetActive(false);
                })
                .AppendInterval(1.5f)
                .AppendCallback(()=>
                {
                    mapIcon.SetActive(false);
                    cannonIcon.SetActive(false);
                    statuContainer.gameObject.SetActive(false);
                    icon.enabled = true;
                    // Deactivating this object ends the effect; the next Init turns it back on.
                    gameObject.SetActive(false);
                })
                .SetUpdate(true)
                .SetAutoKill(true);
        }
    }
}
