/*
 * Moves the object to EndLocalPosition over MoveTime, then holds for Delay. With IsLoop the
 * sequence restarts from the starting position forever; otherwise it runs once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    /// <summary>
    /// @Description: cnb游戏物体移动(mount)
    /// @Date: 2024-09-09 11:50
    /// </summary>
    public class CNBMovePosition : MonoBehaviour
    {
        public Vector2 EndLocalPosition;
        public float Delay;
        public float MoveTime;
        public bool IsLoop;
        private Transform _transform;

        void Start()
        {
            _transform = this.transform;
            Sequence sequence = DOTween.Sequence();
            // The linear ease applies to the whole sequence, so the move runs at constant speed.
            sequence.Append(_transform.DOLocalMove(EndLocalPosition, MoveTime)).AppendInterval(Delay).SetEase(Ease.Linear)
                    .SetUpdate(true).SetAutoKill(true).SetLoops(IsLoop ? -1 : 1, LoopType.Restart);
        }
    }
}
