/*
 * Loops two pulse rings: each grows to Scale over Time and fades out during its second half. The
 * second ring starts half a Time later, so the pulses alternate evenly.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    /// <summary>
    /// @Description: cnb月亮太阳特效
    /// @Date: 2024-09-09
    /// </summary>
    public class CNBMoonSunExpand : MonoBehaviour
    {
        public Transform ExpandTran1;
        public Transform ExpandTran2;
        public float Scale;
        public float Time;

        void Start()
        {
            DOTween.Sequence().Append(ExpandTran1.DOScale(Scale, Time))
                   .Insert(Time / 2f, ExpandTran1.GetComponent<Image>().DOFade(0, Time / 2f))
                   .SetLoops(-1, LoopType.Restart).SetUpdate(true).SetAutoKill(true);
            // With the Time/2 offset a new pulse begins every half cycle; for example, Time 2
            // gives a pulse each second.
            this.StartCoroutine(ZalleZa.CNBCoroutineUtil.DelayAction(Time / 2, () =>
            {
                DOTween.Sequence().Append(ExpandTran2.DOScale(Scale, Time))
                       .Insert(Time / 2f, ExpandTran2.GetComponent<Image>().DOFade(0, Time / 2f))
                       .SetLoops(-1, LoopType.Restart).SetUpdate(true).SetAutoKill(true);
            }));
        }
    }
}
