/*
 * Puts a clock at a given local position and spins its hour and minute hands about the centre
 * point every frame.
 */
using DG.Tweening;
using UnityEngine;
namespace BelmeRix
{
    public class CNBClouck : MonoBehaviour
    {
        [SerializeField]
        private Transform hour;
        [SerializeField]
        private Transform min;
        [SerializeField]
        private Transform center;
        public void Launch(Vector2 pos) {
            this.transform.localPosition = pos;
        }

        private void Update()
        {
            // Rates are 3 and 15 degrees per second about the same axis, so the minute hand turns
            // five times as fast as the hour hand.
            hour.RotateAround(center.position,Vector3.back, Time.deltaTime * 3);
            min.RotateAround(center.position, Vector3.back, Time.deltaTime * 15);
        }
        
    }
}
