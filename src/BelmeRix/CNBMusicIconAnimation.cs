/*
 * Animates the Mouth and three notes. The Mouth pulses to 0.9 scale and back. Each note repeatedly
 * takes a random sprite and size, fades in, drifts linearly to MusicEndPosition and fades out near
 * the end. The notes start 0.3 and 0.6 of MoveTime after the first, so they stay staggered.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    /// <summary>
    /// @Description:音符动画
    /// @Date: 2024-09-23 20:39
    /// </summary>
    public class CNBMusicIconAnimation : MonoBehaviour
    {
        public  Image MusicIcon1;
        public  Image MusicIcon2;
        public  Image MusicIcon3;
        public  Sprite MusicIconSprite1;
        public  Sprite MusicIconSprite2;
        public  Transform Mouth;
        public  Vector2 MusicEndPosition;
        public  float MoveTime;

        void Start()
        {
            Mouth.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.8f).SetEase(Ease.Linear)
                 .SetUpdate(true).SetLoops(-1, LoopType.Yoyo);

            MusicIconAni(MusicIcon1);
            this.StartCoroutine(ZalleZa.CNBCoroutineUtil.DelayAction(MoveTime * 0.3f, () =>
            {
                MusicIconAni(MusicIcon2);
            }));

            this.StartCoroutine(ZalleZa.CNBCoroutineUtil.DelayAction(MoveTime * 0.6f, () =>
            {
                MusicIconAni(MusicIcon3);
            }));


        }

        /// <summary>
        /// Each restart reruns the callback, rolling a new sprite and scale before the move begins
        /// 0.1 s later. The fade-out runs from 0.8 to 0.9 of MoveTime, so the note is hidden before
        /// the move ends at MoveTime + 0.1 and Restart snaps it back.
        /// </summary>
        private void MusicIconAni(Image target)
        {
            DOTween.Sequence().AppendCallback(() =>
            {
                target.sprite = Random.Range(0, 2) == 0 ? MusicIconSprite1 : MusicIconSprite2;
                // A zero-duration tween sets the scale at once.
                target.transform.DOScale(Vector3.one * Random.Range(0.5f, 1f), 0f);
            }).AppendInterval(0.1f).Append(target.transform.DOLocalMove(MusicEndPosition, MoveTime).SetEase(Ease.Linear))
                   .Insert(0, target.DOFade(1, MoveTime * 0.1f))
                     .Insert(MoveTime * 0.8f, target.DOFade(0, MoveTime * 0.1f))
                     .SetAutoKill(true).SetUpdate(true).SetLoops(-1, LoopType.Restart);
        }
    }
}
