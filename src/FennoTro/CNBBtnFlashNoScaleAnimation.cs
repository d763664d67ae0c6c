/*
 * Plays the same looping line sweep and flash fades as the scaling variant but changes no scale.
 * The last fade ends at 0.36 + 0.3 = 0.66 s, and the 2 s interval follows, so each loop lasts 2.66
 * s on unscaled time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBBtnFlashNoScaleAnimation : MonoBehaviour
    {
        [SerializeField]
        Transform line;
        [SerializeField]
        Image flash;
        [SerializeField]
        Image line1, line2;

        Image mask;

        Sequence _sequence;
        float posX = 180;

        void Start()
        {
            _sequence = DOTween.Sequence();
            _sequence.Append(
            line.DOLocalMoveX(posX, 0.55f))
              .Insert(0, line1.DOFade(1, 0.3f))
                 .Insert(0, line2.DOFade(1, 0.3f))
              .Insert(0.36f, line1.DOFade(0, 0.1f))
                 .Insert(0.36f, line2.DOFade(0, 0.1f))
              .Insert(0.23f, flash.DOFade(0.9f, 0.1f))
              .Insert(0.36f, flash.DOFade(0.0f, 0.3f))
              .AppendInterval(2).SetLoops(-1).SetEase(Ease.Linear).SetUpdate(true);
        }

        void OnDestroy()
        {
            // Kill(false) stops the loop without jumping the images to their end values.
            _sequence.Kill(false);
        }


    }

}
