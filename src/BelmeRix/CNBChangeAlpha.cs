/*
 * Pulses the Image alpha between its starting value and Alpha forever, yoyo style, on unscaled
 * time. Each object picks its own half-cycle length between AniTimeMin and AniTimeMax once, so
 * neighbours drift out of step.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    /// <summary>
    /// @Description:控制指定物体按照中心对称变化透明度
    ///  //配合BG_StarList物体使用
    /// @Date: 2024-10-11 16:07
    /// </summary>
    public class CNBChangeAlpha : MonoBehaviour
    {
        private Image _target;
        public float Alpha = 0.2f;
        public float AniTimeMin = 1f;
        public float AniTimeMax = 2f;

        void Start()
        {
            _target = GetComponent<Image>();
            float wait = Random.Range(AniTimeMin, AniTimeMax);
            _target.DOFade(Alpha, wait).SetAutoKill(true).SetUpdate(true).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
