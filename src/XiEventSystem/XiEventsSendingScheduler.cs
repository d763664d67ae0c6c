/*
 * Runs on a persistent GameObject that flushes the three event handlers, once at activation and
 * then every 30 seconds, half a second apart. When the app pauses, it makes each handler save and
 * send its events. On resume after a pause, it tracks a new session launch.
 */
using System.Collections;
using UnityEngine;

namespace XiEventSystem
{
    public class XiEventsSendingScheduler : MonoBehaviour
    {
        private const float Xi_Events_Send_Interval = 30f;

        public XiMonetizationEventHandler MonetizationEventHandler;
        public XiBehaviorEventHandler BehaviorEventHandler;
        public XiAdSDKInternalEventHandler AdSDKInternalEventHandler;
        private bool mEnterBackgroundBefore;

        void Awake()
        {
            // Keeps the scheduler and its coroutines alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                mEnterBackgroundBefore = true;
                if (MonetizationEventHandler != null)
                {
                    MonetizationEventHandler.AppEnterBackground();
                }
                if (BehaviorEventHandler != null)
                {
                    BehaviorEventHandler.AppEnterBackground();
                }
                if (AdSDKInternalEventHandler != null)
                {
                    AdSDKInternalEventHandler.AppEnterBackground();
                }
            }
            else if (mEnterBackgroundBefore)
            {
                // Runs only after at least one pause, so a resume before any pause tracks nothing.
                MonetizationEventHandler.TrackAppSessionLaunchEvent();
            }
        }

        public void Activate()
        {
            StartCoroutine(mSendEventByType(0.5f));
            StartCoroutine(TrackEventRequestTimeInterval());
        }

        private IEnumerator TrackEventRequestTimeInterval()
        {
            while (true)
            {
                yield return new WaitForSeconds(Xi_Events_Send_Interval);
                // Waiting on the nested coroutine makes one cycle about 30 s plus up to 1 s of
                // staggered waits.
                yield return mSendEventByType(0.5f);
            }
        }

        private IEnumerator mSendEventByType(float interval)
        {
            if (MonetizationEventHandler != null)
            {
                MonetizationEventHandler.SubmitRecords();
                yield return new WaitForSeconds(interval);
            }

            if (BehaviorEventHandler != null)
            {
                BehaviorEventHandler.SubmitRecords();
                yield return new WaitForSeconds(interval);
            }

            if (AdSDKInternalEventHandler != null)
            {
                AdSDKInternalEventHandler.SubmitRecords();
            }
        }
    }
}
