/*
 * Tilts this object slightly toward the mouse pointer each frame. The pointer's offset from screen
 * centre is normalised to -1..1 on each axis and eased into mRot, which then scales the range in
 * degrees to form a rotation applied on top of the rotation recorded in Start.
 */
using UnityEngine;

namespace BelmeRix
{
    /// <summary>
    /// 倾斜窗口
    /// </summary>
    public class TiltWindow : MonoBehaviour
    {
        /// <summary>
        /// Transform
        /// </summary>
        private Transform mTrans;

        /// <summary>
        /// 倾斜量
        /// </summary>
        private Vector2 mRot = Vector2.zero;

        /// <summary>
        /// 起始偏转
        /// </summary>
        private Quaternion mStart;

        /// <summary>
        /// 偏转范围
        /// </summary>
        public Vector2 range = new Vector2(5f, 3f);

        void Start()
        {
            mTrans = transform;
            // Tilts are applied relative to this starting rotation, so later frames never add up.
            mStart = mTrans.localRotation;
        }

        void Update()
        {
            Vector3 pos = Input.mousePosition;

            float halfWidth = Screen.width * 0.5f;
            float halfHeight = Screen.height * 0.5f;

            // Example: on a 1920-wide screen halfWidth is 960, and a pointer at x 1440 gives 0.5.
            // A pointer outside the screen stays clamped at ±1.
            float x = Mathf.Clamp((pos.x - halfWidth) / halfWidth, -1f, 1f);
            float y = Mathf.Clamp((pos.y - halfHeight) / halfHeight, -1f, 1f);
            // At 60 fps the factor is about 0.083, so mRot closes roughly 8% of the remaining gap
            // each frame.
            mRot = Vector2.Lerp(mRot, new Vector2(x, y), Time.deltaTime * 5f);

            // Pointer Y turns the object around X (negated) and pointer X turns it around Y, by at
            // most 3 and 5 degrees with the default range.
            mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * range.y, mRot.x * range.x, 0f);
        }
    }
}
