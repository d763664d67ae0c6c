/*
 * Drives a full-screen mask used as a scene transition. PlayOnce grows the mask and runs the
 * caller's work while the screen is covered, then expands the mask past the screen, hides it and
 * runs the closing action. InView and OutView are plain scale tweens to 0 and 1.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using System;
using CNBData;

namespace CNBRoot
{
    public class CNBTransitionMask : MonoSingleton<CNBTransitionMask>
    {
        [SerializeField] private Image mask;

        public void InView()
        {
            mask.rectTransform.DOScale(0, 0.3f);
        }

        public void OutView()
        {
            mask.rectTransform.DOScale(1, 0.3f);
        }
        /// <summary>
        /// Timeline: scale to 1 over 0.15s, apply the CNBMask material, wait 0.05s, then save
        /// prefs, force a GC and run inViewAction. Next wait 0.05s, clear the material, scale to 25
        /// over 0.1s, deactivate, wait 0.05s and run outViewAction, about 0.4s in all.
        /// SetUpdate(true) runs it on unscaled time, so it still plays when Time.timeScale is 0.
        /// </summary>
        public void PlayOnce(Action inViewAction = null, Action outViewAction = null)
        {
            if (mask != null)
            {
                mask.gameObject.SetActive(true);
                DOTween.Sequence().Append(mask.rectTransform.DOScale(1, 0.15f))
                    .AppendCallback(() =>
                    {
                        mask.material = AssetUtils.GetMaterial("CNBMask");
                    })
                    .AppendInterval(0.05f)
                    .AppendCallback(() =>
                    {
                        CNBPrefsHelper.Instance.SaveToDisk();
                        System.GC.Collect();
                        if (inViewAction != null)
                        {
                            inViewAction();
                        }
                    })
                    .AppendInterval(0.05f)
                    .AppendCallback(() =>
                    {

                        mask.material = null;
                    })
                    .Append(mask.rectTransform.DOScale(25, 0.1f))
                    .AppendCallback(() =>
                    {
                        mask.gameObject.SetActive(false);
                    })
                    .AppendInterval(0.05f)
                    .AppendCallback(() =>
                    {

                        if (outViewAction != null)
                        {
                            outViewAction();
                        }
                    }
                    )
                    .SetAutoKill()
                    .SetUpdate(true);
            }
            else
            {
                // Without a mask, both actions run at once and in order.
                if (inViewAction != null)
                {
                    inViewAction();
                }
                if (outViewAction != null)
                {
                    outViewAction();
                }
            }
        }
    }


}
