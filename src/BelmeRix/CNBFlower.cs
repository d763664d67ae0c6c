/*
 * A spinning flower that drifts across the screen on a 2D rigidbody. Start sets its scale, turns
 * it one full circle every 8 s, sets gravity to zero and starts ResetConfig, which later turns
 * gravity on and keeps respawning the flower at a fixed x and random y.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
namespace BelmeRix
{
    public class CNBFlower : MonoBehaviour
    {
        private Rigidbody2D _rigidbody2D;
        [SerializeField]
        private float curSpeed;
        [SerializeField]
        private float curPosX;
        [SerializeField]
        private float curPosYMin;
        [SerializeField]
        private float curPosYMax;
        [SerializeField]
        private float curWaitTime;
        [SerializeField]
        private float curFlowerScale;
        private Vector2 pos = new Vector2(0, 1080);
        // Start is called before the first frame update
        void Start()
        {
            _rigidbody2D = GetComponent<Rigidbody2D>();
            transform.DORotate(Vector3.back * 360, 8f, RotateMode.LocalAxisAdd).SetLoops(-1);
            transform.localScale = Vector3.one * curFlowerScale;
            _rigidbody2D.gravityScale = 0;
            StartCoroutine("ResetConfig");
        }

        IEnumerator ResetConfig()
        {
            // Integer overload: the first appearance waits a whole 0 to 9 seconds.
            yield return new WaitForSeconds(Random.Range(0, 10));
            _rigidbody2D.gravityScale = 0.4f;
            while (true)
            {
                float speed = curSpeed;
                pos = new Vector2(curPosX, Random.Range(curPosYMin, curPosYMax));
                // Setting velocity replaces the fall speed gathered since the last respawn, so
                // each trip starts level at curSpeed before gravity bends it down.
                _rigidbody2D.velocity = Vector2.right * speed;
                this.transform.localPosition = pos;
                // The next respawn comes curWaitTime plus 3 to 8 s later.
                yield return new WaitForSeconds(curWaitTime + Random.Range(3f, 8f));
            }
        }

        private void OnDestroy()
        {
            StopCoroutine("ResetConfig");
        }
    }
}
