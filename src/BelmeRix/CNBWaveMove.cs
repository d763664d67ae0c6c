/*
 * Scrolls two wave pieces right at speed units per second; when either gets within 1.5 of posX it
 * jumps back to childPos, whose x is -posX, so the pair leapfrog into an endless strip.
 */
using UnityEngine;

namespace BelmeRix
{
    public class CNBWaveMove : MonoBehaviour
    {
        [SerializeField]
        private Transform _childTransform;
        [SerializeField]
        private float posX = 427;
        [SerializeField]
        private Vector2 childPos = new Vector2(0, -44);
        [SerializeField]
        private float speed = 1;
        private Transform _transform;

        private void Start()
        {
            _transform = transform;
            // With posX 427, a piece wraps back to -427 once it passes 425.5.
            childPos.x = -posX;
            _childTransform.localPosition = childPos;
        }

        void Update()
        {
            if (_transform.localPosition.x > posX - 1.5f)
            {
                _transform.localPosition = childPos;
            }
            if (_childTransform.localPosition.x > posX - 1.5f)
            {
                _childTransform.localPosition = childPos;
            }
            _transform.Translate(Vector3.right * Time.deltaTime * speed);
            _childTransform.Translate(Vector3.right * Time.deltaTime * speed);
        }
    }
}
