/*
 * Runs an endless fin-and-wave animation at random spots. Launch places the object and starts
 * LoopAni. Each pass picks a random scale, position and facing, then waits up to 1.5 s. It then
 * shows the fins and waves, slides and bobs the fins, sinks them while the waves fade, and hides
 * everything after 5 s. Waits use real time and the fin tweens use SetUpdate(true).
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace BelmeRix
{
    public class CNBFins : MonoBehaviour
    {
        [SerializeField]
        private Transform fins;
        [SerializeField]
        private Transform wave;
        [SerializeField]
        private Transform waveChild;
        private Transform _transform;
        private Vector2 nativePos = new Vector2(-800, 750);
        private Vector2 finsNative = new Vector2(165, -105);
        /// <summary>
        /// Upper bound of the random local y; Launch raises it from -240 to -30 for map skin 111,
        /// widening the range that ends at -323.
        /// </summary>
        private float heght = -240;
        public void Launch()
        {
            _transform = transform;
            _transform.localPosition = nativePos;
            StartCoroutine("LoopAni");
            if(Singleton<CNBData.CNBDataMananger>.Instance.CurrentMapSkinID == 111)
            {
                heght = -30;
            }
        }

        IEnumerator LoopAni()
        {
            while (true)
            {
                _transform.localScale = Vector3.one * Random.Range(0.7f,1f);
                nativePos.y = Random.Range(heght, -323);
                // Integer overload, so x is a whole number from -450 to 449.
                nativePos.x = Random.Range(-450, 450);
                yield return new WaitForSecondsRealtime(Random.Range(0, 1.5f));
                _transform.localPosition = nativePos;
                // Returns the fins to their start offset; the previous pass left them at x -160.
                fins.localPosition = finsNative;
                // A random 0 or 1 picks between no turn and a 180-degree turn about Y, which
                // mirrors the swim direction.
                _transform.DOLocalRotate(Random.Range(0, 2) == 0? Vector3.zero: Vector3.up * 180, 0);
                fins.gameObject.SetActive(true);
                wave.gameObject.SetActive(true);
                waveChild.gameObject.SetActive(true);
                wave.GetComponent<Image>().DOFade(1f, 0.4f);
                waveChild.GetComponent<Image>().DOFade(1f, 0.4f);
                fins.DOLocalMoveX(-160, 4.8f).SetUpdate(true).SetAutoKill().SetEase(Ease.Linear);
                // Ten 0.48 s steps make 4.8 s, matching the sideways move: the fins bob between
                // -10 and -20, then in the last step sink to -105 while both wave images fade out.
                DOTween.Sequence().Insert(0, fins.DOLocalMoveY(-10, 0.48f))
                    .Insert(0.48f, fins.DOLocalMoveY(-20, 0.48f))
                    .Insert(0.48f * 2, fins.DOLocalMoveY(-10, 0.48f))
                    .Insert(0.48f * 3, fins.DOLocalMoveY(-20, 0.48f))
                    .Insert(0.48f * 4, fins.DOLocalMoveY(-10, 0.48f))
                    .Insert(0.48f * 5, fins.DOLocalMoveY(-20, 0.48f))
                    .Insert(0.48f * 6, fins.DOLocalMoveY(-10, 0.48f))
                    .Insert(0.48f * 7, fins.DOLocalMoveY(-20, 0.48f))
                    .Insert(0.48f * 8, fins.DOLocalMoveY(-10, 0.48f))
                    .Insert(0.48f * 9, fins.DOLocalMoveY(-105, 0.48f))
                    .Insert(0.48f * 9, wave.GetComponent<Image>().DOFade(0, 0.48f))
                    .Insert(0.48f * 9, waveChild.GetComponent<Image>().DOFade(0f, 0.48f)).SetUpdate(true).SetAutoKill();

                // Five seconds outlasts the 4.8 s animation before the objects are hidden.
                yield return new WaitForSecondsRealtime(5);
                fins.gameObject.SetActive(false);
                wave.gameObject.SetActive(false);
                waveChild.gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            StopCoroutine("LoopAni");
        }
    }
}
