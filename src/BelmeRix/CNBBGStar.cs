/*
 * Runs one twinkling background star. After a random start delay it repeatedly picks a size and a
 * spot within the inspector X and Y ranges, then waits. It fades and grows in, holds, then fades
 * and shrinks out. All coroutine waits use real time.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    /// <summary>
    /// @Description: cnb底板繁星特效
    /// @Date: 2024-09-09 11:50
    /// </summary>
    public class CNBBGStar : MonoBehaviour
    {
        private Transform _transform;
        private Image _image;
        public float _yRangeMin;
        public float _yRangeMax;
        public float _xRangeMin;
        public float _xRangeMax;
        private Vector2 nativePos = new Vector2(-800, 750);

        public void Start()
        {
            //获取此脚本上的对象，修饰大小
            _transform = this.transform;
            _image = GetComponent<Image>();
            // The integer overload excludes the upper bound, so the tilt is -45 to 44 degrees.
            _transform.Rotate(Vector3.forward, Random.Range(-45, 45));
            //协程播放材料运动
            this.StartCoroutine("LoopAni");
        }

        private IEnumerator LoopAni()
        {
            int time = Random.Range(0, 12);
            // time is 0 to 11, and the first delay lies between two thirds of it and it; for
            // example, time 9 gives 6 to 9 seconds, which staggers stars that start together.
            yield return new WaitForSecondsRealtime(Random.Range(time * 2 / 3f, time));
            while (true)
            {
                yield return new WaitForSecondsRealtime(1.2f);
                float scale = Random.Range(0.3f, 0.8f);
                _transform.localScale = Vector3.one * scale;
                // nativePos serves only as a scratch vector; its initial value is overwritten here
                // before it is ever applied.
                nativePos.y = Random.Range(_yRangeMin, _yRangeMax);
                nativePos.x = Random.Range(_xRangeMin, _xRangeMax);
                yield return new WaitForSecondsRealtime(Random.Range(0f, 4f));
                // The star moves to its new spot only after the random wait, just before it fades
                // in.
                _transform.localPosition = nativePos;
                _image.DOFade(0.4f, 0.2f).SetAutoKill(true);
                _transform.DOScale(scale, 0.2f).SetAutoKill(true);
                yield return new WaitForSecondsRealtime(Random.Range(0.1f, 3f));
                // The shrink takes 0.4 s, twice the fade, and the next 1.2 s wait outlasts both
                // before the star is moved again.
                _image.DOFade(0, 0.2f).SetAutoKill(true);
                _transform.DOScale(0, 0.4f).SetAutoKill(true);
            }
        }

        /// <summary>
        /// Stops the coroutine by its name string, matching how Start launched it.
        /// </summary>
        void OnDestroy()
        {
            this.StopCoroutine("LoopAni");
        }
    }
}
