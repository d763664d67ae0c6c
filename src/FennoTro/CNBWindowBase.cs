/*
 * Base popup behaviour: subclasses call OnAwake to cache the Image mask and OnStart to fade it in
 * and pop the container. Close and Dismiss run the container shrink and the mask fade at the same
 * time. Only Close destroys the object: through CloseMask when a mask exists, or through
 * CloseContainer when it does not. Dismiss leaves the object alive. Without OnAwake, mask stays
 * null, every mask method does nothing, and destruction falls to CloseContainer.
 */
using System;
using ValtaNo;
using BelmeRix;
using DG.Tweening;
using UnityEngine;

namespace FennoTro
{
    public class CNBWindowBase : MonoBehaviour
    {
        [SerializeField] Transform container;
        [HideInInspector]
        public Action AfterShowAnim;
        [HideInInspector]
        public Action AfterDismissAnim;
        [HideInInspector]
        public Action AfterMaskHideAnim;
        [HideInInspector]
        public Action AfterCloseAnim;

        /// <summary>
        /// Null when the object has no Image, or before OnAwake has run.
        /// </summary>
        private UnityEngine.UI.Image mask;
        protected void OnAwake()
        {
            mask = gameObject.GetComponent<UnityEngine.UI.Image>();
        }

        protected void OnStart()
        {
            ShowMask();
            ShowContainer();
        }

        public void ShowMask()
        {
            if (mask != null)
            {
                mask.DOFade(0.8f, 0.4f).SetUpdate(true);
            }
        }

        public void ShowContainer()
        {
            container.gameObject.SetActive(true);
            // The container pops 0 → BigScale → SmallScale → 1 over 0.1+0.08+0.08+0.08 = 0.34 s,
            // then AfterShowAnim fires.
            DOTween.Sequence()
                   .Append(container.DOScale(0, 0.1f).SetEase(Ease.OutCirc).From())
                   .Append(container.DOScale(BelmeRixDataSetting.BigScale, 0.08f).SetEase(Ease.OutCirc))
                   .Append(container.DOScale(BelmeRixDataSetting.SmallScale, 0.08f).SetEase(Ease.OutCirc))
                   .Append(container.DOScale(Vector3.one, 0.08f).SetEase(Ease.OutCirc))
                   .SetUpdate(true)
                   .AppendCallback(() =>
                   {
                       if (AfterShowAnim != null)
                       {
                           AfterShowAnim();
                       }
                   });
        }

        /// <summary>
        /// If the container is null or inactive, no tween, no callbacks and no destruction happen.
        /// </summary>
        public void CloseContainer(bool destroy = true)
        {
            if (container != null && container.gameObject.activeSelf)
            {
                DOTween.Sequence()
                       .Append(container.DOScale(BelmeRixDataSetting.SmallScale, 0.08f).SetEase(Ease.OutCirc))
                       .Append(container.DOScale(BelmeRixDataSetting.BigScale, 0.08f).SetEase(Ease.OutCirc))
                       .Append(container.DOScale(1f, 0.08f).SetEase(Ease.OutCirc))
                       .Append(container.DOScale(0, 0.10f).SetEase(Ease.OutCirc))
                       .SetUpdate(true)
                       .AppendCallback(() =>
                       {
                           // The finally block still runs the destroy step when AfterDismissAnim
                           // throws; the exception is then rethrown.
                           try
                           {
                               if (AfterDismissAnim != null)
                               {
                                   AfterDismissAnim();
                               }
                               container.gameObject.SetActive(false);
                           }
                           catch (Exception)
                           {
                               throw;
                           }
                           finally
                           {
                               // Only a window without a mask is destroyed here; with a mask,
                               // CloseMask does the destroying.
                               if (mask == null && destroy == true)
                               {
                                   DestroyAction();
                               }
                           }
                       });
            }
        }

        public void HideMask()
        {
            if (mask != null)
            {
                mask.DOFade(0f, 0.34f).SetUpdate(true).OnComplete(() =>
                {
                    if (AfterMaskHideAnim != null)
                    {
                        AfterMaskHideAnim();
                    }
                });
            }
        }

        /// <summary>
        /// The default duration matches HideMask's 0.34 s. Unlike HideMask, this method destroys
        /// the object once the fade completes.
        /// </summary>
        public void CloseMask(float time = 0.34f)
        {
            if (mask != null)
            {
                mask.DOFade(0f, time).SetUpdate(true).OnComplete(() =>
                {
                    try
                    {
                        if (AfterCloseAnim != null)
                        {
                            AfterCloseAnim();
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    finally
                    {
                        // Runs even if AfterCloseAnim throws, so the object is still removed.
                        DestroyAction();
                    }
                });
            }
        }

        /// <summary>
        /// Virtual, so subclasses can replace plain destruction.
        /// </summary>
        protected virtual void DestroyAction(){
            Destroy(gameObject);
        }

        public void Close()
        {
            CloseContainer();
            CloseMask();
        }

        /// <summary>
        /// Passing false and calling HideMask means neither path destroys the object; it only ends
        /// up hidden.
        /// </summary>
        public void Dismiss()
        {
            CloseContainer(false);
            HideMask();
        }
    }
}
