/*
 * Loops a shine effect on a button. A line sweeps to local x 180 over 0.55 s while two line images
 * fade in and out and a flash image pulses, and the transform two levels up bounces in scale. The
 * last scale step ends at 0.57 + 0.2 = 0.77 s, and the 2 s interval follows, so each loop lasts
 * 2.77 s. SetUpdate(true) runs it on unscaled time, so it still plays when the time scale is zero.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBBtnFlashAnimation : MonoBehaviour
    {
        [SerializeField]
        Transform line;
        [SerializeField]
        Image flash;
        [SerializeField]
        Image line1, line2;

        Transform parent;

        Image mask;

        Sequence _sequence;
        float posX = 180;

        void Start()
        {
            // The scaled target is the grandparent, so this object needs at least two ancestors.
            parent = transform.parent.parent;

            _sequence = DOTween.Sequence();
            _sequence.Append(
            line.DOLocalMoveX(posX, 0.55f))
              .Insert(0, line1.DOFade(1, 0.3f))
                 .Insert(0, line2.DOFade(1, 0.3f))
              .Insert(0.36f, line1.DOFade(0, 0.1f))
                 .Insert(0.36f, line2.DOFade(0, 0.1f))
              .Insert(0.23f, flash.DOFade(0.9f, 0.1f))
              .Insert(0.36f, flash.DOFade(0.0f, 0.3f))
              .Insert(0.15f, parent.DOScale(0.9f, 0.1f))
               .Insert(0.25f, parent.DOScale(1.1f, 0.15f))
               .Insert(0.4f, parent.DOScale(0.95f, 0.17f))
               .Insert(0.57f, parent.DOScale(Vector3.one, 0.2f))
              .AppendInterval(2).SetLoops(-1).SetEase(Ease.Linear).SetUpdate(true);


        }

        public void StopFlashAnimation()
        {
            gameObject.SetActive(false);
            // Pausing instead of killing leaves the sequence for the Kill in OnDestroy.
            _sequence.Pause();
            transform.localScale = Vector3.one;
        }



        void OnDestroy()
        {
            _sequence.Kill(false);
        }


    }

}
