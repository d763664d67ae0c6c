/*
 * Flies the object from nativePos to endPos over MoveTime while shrinking it to zero, both with an
 * OutCirc ease, repeating forever on unscaled time.
 */
using DG.Tweening;
using UnityEngine;

namespace BelmeRix
{
    /// <summary>
    /// @Description: 飞船类
    /// @Date: 2024-09-23 20:37
    /// </summary>
    public class CNBAirShip : MonoBehaviour
    {
        private Transform _transform;

        public Vector2 nativePos = new Vector2(-650, 750);
        public Vector2 endPos = new Vector2(-800, 750);
        public float MoveTime = 17f;

        public void Start()
        {
            //获取此脚本上的对象，修饰大小
            _transform = this.transform;
            _transform.localPosition = nativePos;
            Sequence sequence = DOTween.Sequence();
            // Insert at 0 runs the scale tween alongside the move rather than after it, and each
            // loop restarts both from the starting position and scale.
            sequence.Append(_transform.DOLocalMove(endPos, MoveTime).SetEase(Ease.OutCirc))
                    .Insert(0, _transform.DOScale(0, MoveTime).SetEase(Ease.OutCirc))
                    .SetUpdate(true).SetLoops(-1).SetAutoKill(true);
        }
    }
}
