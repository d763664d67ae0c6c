/*
 * On start, fades four flame images in and out in endless loops. fireOut1 and fireOut2 share the
 * same 7.2 s cycle (0.5 + 3 + 0.2 + 3 + 0.5) and stay in step.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace BelmeRix
{
    public class CNBFireInOut : MonoBehaviour
    {

        [SerializeField]
        private Image fireOut1;
        [SerializeField]
        private Image fireOut2;
        [SerializeField]
        private Image fireIn1;
        [SerializeField]
        private Image fireIn2;
        private void Start()
        {
            DOTween.Sequence().SetEase(Ease.Linear).AppendInterval(0.5f)
                 .Append(fireOut1.DOFade(1, 3)).AppendInterval(0.2f)
                 .Append(fireOut1.DOFade(0, 3)).AppendInterval(0.5f).SetAutoKill().SetLoops(-1);

            DOTween.Sequence().SetEase(Ease.Linear).AppendInterval(0.5f)
                         .Append(fireOut2.DOFade(1, 3)).AppendInterval(0.2f)
                         .Append(fireOut2.DOFade(0, 3)).AppendInterval(0.5f).SetAutoKill().SetLoops(-1);

             // The inner flames have no leading pause: fireIn1 also cycles in 7.2 s, while fireIn2
             // cycles in 7 s and so drifts 0.2 s further out of phase each loop.
             DOTween.Sequence().SetEase(Ease.Linear)
                .Append(fireIn1.DOFade(1, 3)).AppendInterval(1.2f)
                .Append(fireIn1.DOFade(0, 3)).SetAutoKill().SetLoops(-1);

            DOTween.Sequence().SetEase(Ease.Linear)
                .Append(fireIn2.DOFade(1, 3)).AppendInterval(1)
                .Append(fireIn2.DOFade(0, 3)).SetAutoKill().SetLoops(-1);
        }
    }
}
