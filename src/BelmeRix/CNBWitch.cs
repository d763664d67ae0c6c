/*
 * A floating witch. Launch places it at (-156, 396) and starts LoopAni, which eases it to y 366,
 * then 426, then 366 and so on, 3 s per leg, by negating diffY after each real-time wait.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeRix
{
    public class CNBWitch : MonoBehaviour
    {
        private Transform _transform;
        private Vector2 nativePos = new Vector2(-156, 396);
        private int diffY = 30;
        public void Launch()
        {
            _transform = transform;
            _transform.localPosition = nativePos;
            StartCoroutine("LoopAni");
        }

        IEnumerator LoopAni()
        {
            while (true)
            {
                _transform.DOLocalMoveY(nativePos.y - diffY, 3).SetUpdate(true).SetEase(Ease.InOutCubic).SetAutoKill();
                yield return new WaitForSecondsRealtime(3);
                diffY = -diffY;
            }
        }

        private void OnDestroy()
        {
            StopCoroutine("LoopAni");
        }
    }
}
