/*
 * Rotates the object to EndRotation over RotateTime with a linear ease on unscaled time; with
 * IsLoop it swings back and forth forever, otherwise it plays once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    /// <summary>
    /// @Description: cnb游戏物体旋转(snow)
    /// @Date: 2024-09-09 11:50
    /// </summary>
    public class CNBChangeRotation : MonoBehaviour
    {
        public Vector3 EndRotation;
        public float RotateTime;
        public bool IsLoop;
        private Transform _transform;

        void Start()
        {
            _transform = this.transform;
            Sequence sequence = DOTween.Sequence();
            // With a single loop the Yoyo type has no effect.
            sequence.Append(_transform.DORotate(EndRotation, RotateTime)).SetEase(Ease.Linear)
                    .SetUpdate(true).SetAutoKill(true).SetLoops(IsLoop ? -1 : 1, LoopType.Yoyo);
        }
    }
}
