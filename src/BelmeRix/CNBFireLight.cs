/*
 * On start, loops this Image's alpha down to 0 and back to 1 over 3 s each with 0.5 s holds, and
 * kills that sequence when the object is destroyed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace BelmeRix
{
    public class CNBFireLight : MonoBehaviour
    {
        private Sequence seq;
        private float time = 1f;
        private void Start()
        {
            seq = DOTween.Sequence();
            seq.Append(GetComponent<Image>().DOFade(0, 3)).AppendInterval(time / 2)
                .Append(GetComponent<Image>().DOFade(1, 3)).AppendInterval(time / 2).SetLoops(-1);
        }

        private void OnDestroy()
        {
            seq.Kill();
        }
    }
}
