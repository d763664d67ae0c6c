using System;
using UnityEngine;

/// <summary>
/// Counts whole seconds down on unscaled time: OnCountDown gets the seconds left after each tick,
/// OnCountDownFinish runs once when none are left (and may start a new count).
/// </summary>
public class CountDownUtil : MonoBehaviour
{
    public Action OnCountDownFinish;
    public Action<long> OnCountDown;

    private long _remainTime;
    private float _elapsed;
    private bool _running;

    public void StartCountDown(long seconds)
    {
        _remainTime = seconds;
        _elapsed = 0f;
        _running = true;
    }

    public void StopCountDown()
    {
        _running = false;
    }

    public long GetRemainTime()
    {
        return _remainTime;
    }

    public void SetRemainTime(long seconds)
    {
        _remainTime = seconds;
    }

    private void Update()
    {
        if (!_running)
        {
            return;
        }
        _elapsed += Time.unscaledDeltaTime;
        while (_running && _elapsed >= 1f)
        {
            _elapsed -= 1f;
            _remainTime--;
            if (OnCountDown != null)
            {
                OnCountDown(_remainTime);
            }
            if (_remainTime <= 0)
            {
                _remainTime = 0;
                _running = false;
                if (OnCountDownFinish != null)
                {
                    OnCountDownFinish();
                }
            }
        }
    }
}
