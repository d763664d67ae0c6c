/*
 * Sends a cloud across the view repeatedly. After Delay seconds it jumps to x -1000 at a random
 * height between LimitYMin and LimitYMax and takes a random scale. It then slides linearly to x
 * 1000 over 30 to 40 seconds. The coroutine waits out the slide plus 2 seconds and a further
 * random pause before the next pass.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace BelmeRix
{
    /// <summary>
    /// @Description: cnb星空云彩
    /// @Date: 2024-09-09 11:50
    /// </summary>
    public class CNBCloud : MonoBehaviour
    {
        private Transform _transform;

        private Vector2 nativePos = new Vector2(-1000, 750);

        public float LimitYMax = 1000;
        public float LimitYMin = 329;
        public float Delay = 10;

        public void Start()
        {
            //获取此脚本上的对象，修饰大小
            _transform = this.transform;
            _transform.localPosition = nativePos;
            //协程播放星空运动
            this.StartCoroutine("LoopAni");
        }

        private IEnumerator LoopAni()
        {
            yield return new WaitForSecondsRealtime(Delay);
            while (true)
            {
                nativePos.y = Random.Range(LimitYMin, LimitYMax);
                _transform.localPosition = nativePos;
                float scale = Random.Range(0.7f, 1.1f);
                _transform.localScale = Vector3.one * scale;
                float time = Random.Range(30f, 40f);
                // Only X is tweened, so the height picked above holds for the whole pass.
                _transform.DOLocalMoveX(1000, time).SetUpdate(true).SetAutoKill(true).SetEase(Ease.Linear);
                yield return new WaitForSecondsRealtime(time + 2);
                // The integer overload makes the pause 0 to 14 whole seconds.
                yield return new WaitForSecondsRealtime(Random.Range(0, 15));
            }
        }

        void OnDestroy()
        {
            this.StopCoroutine("LoopAni");
        }
    }
}
