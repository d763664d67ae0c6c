/*
 * Plays a short entry animation when the object is enabled, chosen by the serialized type, and
 * plays the same DOTween sequence in reverse to dismiss it. Awake builds one reusable sequence.
 * Show and Dismiss use isShow so that repeated calls do not restart playback. OnDestroy releases
 * the sequence.
 */
using UnityEngine;
using DG.Tweening;
using BelmeRix;

namespace ValtaNo
{
    public class CNBInOutAnim : MonoBehaviour
    {
        [SerializeField]
        private DALTALINAnimType type;

        private Sequence sequence;
        /// <summary>
        /// Local position captured before any tween moves the object.
        /// </summary>
        private Vector3 startPosition;

        /// <summary>
        /// True after a forward play starts. It is not reset when the object is disabled, so
        /// disabling without calling Dismiss means a later OnEnable does not replay the entry.
        /// </summary>
        private bool isShow;


        #region 初始动画设置

        void Awake()
        {
            startPosition = this.transform.localPosition;
            //初始化（各个动画设置）
            sequence = DOTween.Sequence();
            // Auto-kill is off so that the sequence survives completion and can be played forward
            // and backward many times. This makes the Kill in OnDestroy necessary.
            sequence.SetAutoKill(false);

            switch (type)
            {
                // After the From step, the later steps move to the absolute local X values 25, -10
                // and 0, so the object ends at X 0 wherever it started. Total time is 0.44 s.
                // SetUpdate(true) keeps the animation running while Time.timeScale is 0.
                case (DALTALINAnimType.Left):
                    {
                        //进入屏幕，由左到右
                        sequence
                        .Append(transform.DOLocalMoveX(startPosition.x, 0.11f).SetEase(Ease.InExpo).From())
                        .Append(transform.DOLocalMoveX(25f, 0.11f))
                        .Append(transform.DOLocalMoveX(-10, 0.183f))
                        .Append(transform.DOLocalMoveX(0f, 0.037f))
                        .SetUpdate(true);
                    }
                    break;
                case (DALTALINAnimType.Right):
                    {
                        //进入屏幕，由右到左
                        sequence
                        .Append(transform.DOLocalMoveX(startPosition.x, 0.11f).SetEase(Ease.InExpo).From())
                        .Append(transform.DOLocalMoveX(-25f, 0.11f))
                        .Append(transform.DOLocalMoveX(10, 0.183f))
                        .Append(transform.DOLocalMoveX(0f, 0.037f))
                        .SetUpdate(true);
                    }
                    break;
                case (DALTALINAnimType.Top):
                    {
                        //进入屏幕，由上到下
                        sequence
                        .Append(transform.DOLocalMoveY(startPosition.y, 0.11f).SetEase(Ease.InExpo).From())
                        .Append(transform.DOLocalMoveY(-25f, 0.11f))
                        .Append(transform.DOLocalMoveY(12.5f, 0.183f))
                        .Append(transform.DOLocalMoveY(0f, 0.037f))
                        .SetUpdate(true);
                    }
                    break;
                case (DALTALINAnimType.Bottom):
                    {
                        //进入屏幕，由下到上
                        sequence
                        .Append(transform.DOLocalMoveY(startPosition.y, 0.11f).SetEase(Ease.InExpo).From())
                        .Append(transform.DOLocalMoveY(25f, 0.11f))
                        .Append(transform.DOLocalMoveY(-12.5f, 0.183f))
                        .Append(transform.DOLocalMoveY(0f, 0.037f))
                        .SetUpdate(true);
                    }
                    break;
                // Scale starts at 0, overshoots to BigScale, settles through SmallScale and ends
                // at 1.
                case (DALTALINAnimType.Middle):
                    {
                        //从中间缩放进入
                        sequence
                        .Append(transform.DOScale(0, 0.11f).From())
                        .Append(transform.DOScale(BelmeRixDataSetting.BigScale, 0.11f))
                        .Append(transform.DOScale(BelmeRixDataSetting.SmallScale, 0.183f))
                        .Append(transform.DOScale(1f, 0.037f))
                        .SetUpdate(true);
                    }
                    break;
                // With no steps appended, Show and Dismiss only toggle isShow.
                default:
                    break;
            }        
        }

        #endregion


        #region 控制显示或隐藏


        private void OnEnable()
        {
            Show();
        }

        public void Show()
        {
            if (!isShow)
            {
                PlayForward();
            }
        }

        public void Dismiss()
        {
            if (isShow)
            {
                PlayBackwards();
            }
        }

        private void OnDestroy()
        {
            // Passing false stops the sequence without jumping it to its end state.
            sequence.Kill(false);
        }

        #endregion


        #region  进入、退出

        //正向播放动画
        public void PlayForward()
        {
            // Playback runs from the sequence's current position. A Dismiss that is interrupted by
            // Show turns back from mid-way rather than restarting.
            sequence.PlayForward();
            isShow = true;
        }

        //反向播放动画，从后往前
        public void PlayBackwards()
        {
            // Reverses toward the first step. The object stays active, so hiding it or disabling
            // it is left to the caller.
            sequence.PlayBackwards();
            isShow = false;
        }

        #endregion

    }
}
