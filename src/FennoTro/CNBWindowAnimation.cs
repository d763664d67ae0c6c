/*
 * Animates a popup with DOTween, using the Image on this object as a mask and a separate container
 * transform. Every tween uses SetUpdate(true), so it runs independent of Time.timeScale. Start
 * fades the mask in and pops the container open, then invokes FinishStartAnim. QuitWindowAni fades
 * the mask out, shrinks the container, hides it, and then runs the caller's action.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace FennoTro
{
    public class CNBWindowAnimation : MonoBehaviour
    {
        [SerializeField] Transform container;
        [HideInInspector]
        public Action FinishStartAnim;
        void Start()
        {
            //show mask
            gameObject.GetComponent<UnityEngine.UI.Image>().DOFade(0.7f, 0.5f).SetUpdate(true);
            //show container
            container.gameObject.SetActive(true);
            // From() makes the first tween run from scale 0 to the current scale. The overshoot
            // goes to 1.1, then 0.9, then settles at 1, over 0.1+0.1+0.1+0.2 = 0.5 s in total.
            DOTween.Sequence().Append(container.DOScale(0, 0.1f).SetEase(Ease.OutCirc).From()).Append(container.DOScale(new Vector3(1.1f, 1.1f, 1), 0.1f).SetEase(Ease.OutCirc)).Append(container.DOScale(new Vector3(0.9f, 0.9f, 1), 0.1f).SetEase(Ease.OutCirc)).Append(container.DOScale(Vector3.one, 0.20f).SetEase(Ease.OutCirc)).SetUpdate(true).AppendCallback(() =>
            {
                if (FinishStartAnim != null)
                {
                    FinishStartAnim();
                }
            });
        }
        /// <summary>
        /// If the container is already inactive, the action runs immediately instead of after the
        /// shrink. The mask fade is started without a callback, so the action never waits on it.
        /// </summary>
        public void QuitWindowAni(Action action = null, bool needHideMask = true)
        {
            HideMask(null, needHideMask);
            if (container.gameObject.activeSelf)
            {
                DOTween.Sequence()
                       .Append(container.DOScale(0.9f, 0.10f).SetEase(Ease.OutCirc))
                       .Append(container.DOScale(1.1f, 0.10f).SetEase(Ease.OutCirc))
                       .Append(container.DOScale(0f, 0.20f).SetEase(Ease.OutCirc))
                       .SetUpdate(true)
                       .AppendCallback(() =>
                       {
                           container.gameObject.SetActive(false);
                           if (action != null)
                           {
                               action();
                           }
                       });
            }
            else
            {
                if (action != null)
                {
                    action();
                }
            }
        }
        /// <summary>
        /// When needHideMask is false, nothing runs, including the action.
        /// </summary>
        public void HideMask(Action action = null, bool needHideMask = true)
        {
            if (needHideMask)
            {
                gameObject.GetComponent<UnityEngine.UI.Image>().DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() =>
                {
                    if (action != null)
                    {
                        action();
                    }
                });
            }
        }
    }
}
