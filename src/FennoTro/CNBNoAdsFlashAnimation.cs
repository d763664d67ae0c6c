/*
 * Loops a shine effect while a 3 s pause separates repeats: a line slides to local X 110, two line
 * images fade in and out, a flash image blinks, and the object's scale pulses 0.9, 1.1, 0.95, then
 * back to 1. SetUpdate(true) runs it on unscaled time, so it keeps playing while Time.timeScale is
 * 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace FennoTro
{
    public class CNBNoAdsFlashAnimation : MonoBehaviour
    {
        [SerializeField]
        private Transform line;
        [SerializeField]
        private Image flash;
        [SerializeField]
        private Image line1;
        [SerializeField]
        private Image line2;
        
        private Transform _transform;
        private float posX = 110f;

        private Sequence _sequence;

        void Start()
        {
            _transform = transform;
            _sequence = DOTween.Sequence();
            // The tweens end by 0.77 s (the last scale step starts at 0.57 s and lasts 0.2 s), so
            // with the appended 3 s interval each loop lasts 3.77 s; the fades started inside the
            // callbacks are separate tweens and do not add to this length.
            _sequence.Append(line.DOLocalMoveX(posX,0.325f))
            .InsertCallback(0f, () =>
            {
                line1.DOFade(1,0.15f).SetUpdate(true).SetEase(Ease.Linear);
                line2.DOFade(1,0.15f).SetUpdate(true).SetEase(Ease.Linear);
            })
            .InsertCallback(0.25f, () =>
            {
                line1.DOFade(0,0.15f).SetUpdate(true).SetEase(Ease.Linear);
                line2.DOFade(0,0.15f).SetUpdate(true).SetEase(Ease.Linear);
                flash.DOFade(0,0.15f).SetUpdate(true).SetEase(Ease.Linear);
            })
            .Insert(0.16f,flash.DOFade(1,0.08f))
            .Insert(0.15f,_transform.DOScale(0.9f,0.1f))
			.Insert(0.25f, _transform.DOScale(1.1f, 0.15f))
			.Insert(0.4f, _transform.DOScale(0.95f, 0.17f))
			.Insert(0.57f, _transform.DOScale(Vector3.one, 0.2f))
			.AppendInterval(3f).SetLoops(-1).SetEase(Ease.Linear).SetUpdate(true);
        }

        void OnDestroy()
        {
            _sequence.Kill();
        }
    }
}
