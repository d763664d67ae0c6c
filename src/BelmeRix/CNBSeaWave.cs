/*
 * Scrolls the object right 5 local units every frame. Past x 1564 it wraps to -2529 plus the
 * overshoot, so 1566 becomes -2527 and the strip moves on without a jump.
 */
using DG.Tweening;
using UnityEngine;

namespace BelmeRix
{
    /// <summary>
    /// @Description: cnb海浪
    /// @Date: 2024-09-09 11:50
    /// </summary>
    public class CNBSeaWave : MonoBehaviour
    {
        void Update()
        {
            if (transform.localPosition.x >= 1564)
            {
                float x = transform.localPosition.x - 1564;
                transform.localPosition = new Vector2(-2529 + x, transform.localPosition.y);
            }
            transform.localPosition = new Vector2(transform.localPosition.x + 5, transform.localPosition.y);
        }
    }
}
