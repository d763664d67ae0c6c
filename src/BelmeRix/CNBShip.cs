/*
 * A ship that sails across the scene forever. Launch places it and starts LoopAni. Each pass picks
 * a side and height and waits up to 10 s of real time. It then faces the travel direction, tweens
 * x to the mirror of its start over 50 to 60 s, and waits that same time.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeRix
{
    public class CNBShip : MonoBehaviour
    {
        private Transform _transform;
        private bool isLeft;
        private Vector2 nativePos = new Vector2(850, -100);
        private float posX = 850;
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
                nativePos.y = Random.Range(10, -210);
                isLeft = Random.Range(0,2) == 0;
                nativePos.x = isLeft ? posX : -posX;
                yield return new WaitForSecondsRealtime(Random.Range(0f, 10f));
                _transform.DOLocalRotate(isLeft ?Vector3.zero : Vector3.up * 180, 0);
                _transform.localPosition = nativePos;
                float time = Random.Range(50.0f, 60f);
                // The target is the negated start x, so a ship starting at 850 ends at -850, and
                // the reverse.
                _transform.DOLocalMoveX(-nativePos.x, time).SetUpdate(true);
                yield return new WaitForSecondsRealtime(time);
            }
        }

        private void OnDestroy()
        {
            StopCoroutine("LoopAni");
        }

    }
}
