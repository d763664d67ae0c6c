/*
 * Keeps a particle system moving while the game is paused. Each frame it measures real elapsed
 * time, and when the time scale is about zero it advances the particles by that much time by hand
 * and keeps them playing.
 */
using UnityEngine;

namespace ZalleZa
{
    public class RealTimePartcle : MonoBehaviour
    {
        private ParticleSystem _particle = null;
        private float _deltaTime = 0;
        private float _timeAtLastFrame = 0;

        private void Awake()
        {
            _particle = GetComponent<ParticleSystem>();
        }

        private void Update()
        {
            if (_particle == null)
            {
                return;
            }
            _deltaTime = Time.realtimeSinceStartup - _timeAtLastFrame;
            _timeAtLastFrame = Time.realtimeSinceStartup;
            if(Mathf.Abs(Time.timeScale) < 0.000001f)
            {
                _particle.Simulate(_deltaTime, false, false);
                _particle.Play();
            }
        }
    }
}
