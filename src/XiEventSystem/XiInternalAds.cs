/*
 * Tracks ad-SDK internal events: launch, ad events, fills, mediation steps, ready status and play
 * attempts. Each Track method builds a XiAdSDKInternalEventModel from the values it receives plus
 * the milliseconds since the SDK launch. It then queues the model in a XiEventsSendController,
 * which sends after six records by default. XiAdSDKInternalEventSender encrypts the whole batch
 * JSON and POSTs it to the ad route, reporting success or failure back to the controller.
 */
namespace XiEventSystem
{
    [System.Serializable]
    class XiAdSDKInternalEventInput : XiEventApiInput
    {
        public string data;

        /// <summary>
        /// Returns the encrypted batch text that the sender set.
        /// </summary>
        public override string ToString()
        {
            return data;
        }
    }

    [System.Serializable]
    class XiAdSDKInternalEventOperation : XiEventApiOperation
    {
        public XiAdSDKInternalEventOperation()
        {
            method = XiEventNetworkConst.POST;
            route = "/in-app-ad";
        }
    }

    [System.Serializable]
    class XiAdSDKInternalEventOutput
    {
        public int status;
        public string msg;
    }

    public class XiAdSDKInternalEventHandler
    {
        /// <summary>
        /// Number of records queued before an immediate send; ConfigSendingInterval replaces it.
        /// </summary>
        private int Events_Sending_Trigger_Count = 6;

        private XiEventsSendController<XiAdSDKInternalEventModel> mSenderController;
        /// <summary>
        /// Unscaled time of the last launch event. It is 0 before any launch, so earlier events
        /// measure from app start.
        /// </summary>
        private float mGameTimeWhenSDKLaunched;

        public XiAdSDKInternalEventHandler()
        {
            mSenderController = new XiEventsSendController<XiAdSDKInternalEventModel>(new XiAdSDKInternalEventSender());
            mSenderController.EventSendingTriggerCount = Events_Sending_Trigger_Count;
        }

        public void ConfigSendingInterval(int interval)
        {
            Events_Sending_Trigger_Count = interval;
            mSenderController.EventSendingTriggerCount = interval;
        }

        /// <summary>
        /// On background, the controller saves the events before sending them.
        /// </summary>
        public void AppEnterBackground()
        {
            mSenderController.HandleAppEnterBackground();
        }

        /// <summary>
        /// Called by the scheduler; sends without saving.
        /// </summary>
        public void SubmitRecords()
        {
            mSenderController.SendCurrentEvents(false);
        }

        /// <summary>
        /// Reports 0 ms for itself and resets the baseline, so a second launch call restarts every
        /// later interval.
        /// </summary>
        public void TrackAdSDKLaunchEvent(string ad_config)
        {
            var model = new XiAdSDKInternalEventModel();

            var now = System.DateTime.UtcNow.ToUniversalTime();
            model.time = now.ToString(XiEventBaseData.xi_event_date_time_format);
            model.ms_interval_since_sdk_launch = 0L;

            mGameTimeWhenSDKLaunched = UnityEngine.Time.unscaledTime;

            model.event_name = XiEventAdSDKInternalEventEnum.launch.ToString();
            model.ad_config = ad_config;

            mAddNewRecord(model);
        }

        public void TrackAdEvent(XiEventAdSDKInternalEventEnum adEvent, XiAdFormatNameEnum ad_format, XiEventAdPlatformEnum ad_platform, string placement_key, string placement_id, string msg = null)
        {
            var model = new XiAdSDKInternalEventModel();

            // Example: a launch at unscaled 3.2 s and this event at 5.45 s give (5.45 - 3.2) *
            // 1000 = 2250 ms, rounded to the nearest long.
            model.ms_interval_since_sdk_launch = System.Convert.ToInt64((UnityEngine.Time.unscaledTime - mGameTimeWhenSDKLaunched) * 1000);

            var now = System.DateTime.UtcNow.ToUniversalTime();
            model.time = now.ToString(XiEventBaseData.xi_event_date_time_format);

            model.event_name = adEvent.ToString();
            model.ad_format = ad_format.ToString();

            model.ad_platform = ad_platform.ToString();
            model.placement_key = placement_key;
            model.placement_id = placement_id;

            // The optional msg becomes error_message; error_code is left unset.
            model.error_message = msg;

            mAddNewRecord(model);
        }

        /// <summary>
        /// The counts come from the caller; this handler keeps no fill tally of its own.
        /// </summary>
        public void TrackAdFillEvent(XiAdFormatNameEnum ad_format, XiEventAdPlatformEnum ad_platform, string placement_key, string placement_id, int fillCountSinceLaunch, int fillCountInPlatformSinceLaunch)
        {
            var model = new XiAdSDKInternalEventModel();

            model.ms_interval_since_sdk_launch = System.Convert.ToInt64((UnityEngine.Time.unscaledTime - mGameTimeWhenSDKLaunched) * 1000);

            var now = System.DateTime.UtcNow.ToUniversalTime();
            model.time = now.ToString(XiEventBaseData.xi_event_date_time_format);

            model.event_name = XiEventAdSDKInternalEventEnum.fill.ToString();
            model.ad_format = ad_format.ToString();

            model.ad_platform = ad_platform.ToString();
            model.placement_key = placement_key;
            model.placement_id = placement_id;
            model.fillth_since_launch = fillCountSinceLaunch;
            model.fillth_in_platform_since_launch = fillCountInPlatformSinceLaunch;

            mAddNewRecord(model);
        }

        /// <summary>
        /// Carries only the event name, format and timing, with no platform or placement.
        /// </summary>
        public void TrackMediationEvent(XiEventAdSDKInternalEventEnum adEvent, XiAdFormatNameEnum ad_format)
        {
            var model = new XiAdSDKInternalEventModel();

            var now = System.DateTime.UtcNow.ToUniversalTime();
            model.time = now.ToString(XiEventBaseData.xi_event_date_time_format);

            model.ms_interval_since_sdk_launch = System.Convert.ToInt64((UnityEngine.Time.unscaledTime - mGameTimeWhenSDKLaunched) * 1000);

            model.event_name = adEvent.ToString();
            model.ad_format = ad_format.ToString();

            mAddNewRecord(model);
        }

        public void TrackAdSDKAdStatus(bool isReady, XiAdFormatNameEnum ad_format, string place, string top_ready_placement_id = null)
        {
            var model = new XiAdSDKInternalEventModel();

            var now = System.DateTime.UtcNow.ToUniversalTime();
            model.time = now.ToString(XiEventBaseData.xi_event_date_time_format);
            model.ms_interval_since_sdk_launch = System.Convert.ToInt64((UnityEngine.Time.unscaledTime - mGameTimeWhenSDKLaunched) * 1000);

            model.place = place;
            model.top_ready_placement_id = top_ready_placement_id;

            // The bool picks between the ready and not_ready event names.
            if (isReady)
                model.event_name = XiEventAdSDKInternalEventEnum.ready.ToString();
            else
                model.event_name = XiEventAdSDKInternalEventEnum.not_ready.ToString();

            model.ad_format = ad_format.ToString();
            mAddNewRecord(model);
        }

        public void TrackTryPlay(XiAdFormatNameEnum ad_format, string place, string result)
        {
            var model = new XiAdSDKInternalEventModel();

            var now = System.DateTime.UtcNow.ToUniversalTime();
            model.time = now.ToString(XiEventBaseData.xi_event_date_time_format);
            model.ms_interval_since_sdk_launch = System.Convert.ToInt64((UnityEngine.Time.unscaledTime - mGameTimeWhenSDKLaunched) * 1000);

            model.event_name = XiEventAdSDKInternalEventEnum.try_play.ToString();
            model.ad_format = ad_format.ToString();
            
            model.place = place;
            model.try_play_result = result;

            mAddNewRecord(model);
        }

        /// <summary>
        /// Every record passes through the controller, which stamps its id, time and session
        /// milliseconds, overwriting the time set above.
        /// </summary>
        void mAddNewRecord(XiAdSDKInternalEventModel record)
        {
            mSenderController.AddNewRecord(record);
        }

        /// <summary>
        /// Unlike the behavior sender, this sender does not trim empty fields before sending the
        /// batch.
        /// </summary>
        public class XiAdSDKInternalEventSender : XiEventsSendController<XiAdSDKInternalEventModel>.XiEventsSender
        {
            public void SendEventsData(string eventsData, System.Action<bool> resultHandler)
            {
                // Empty data counts as success, so the controller requeues nothing.
                if (string.IsNullOrEmpty(eventsData))
                {
                    if (resultHandler != null)
                        resultHandler(true);
                    return;
                }

                // A new request object is built for each batch; the encrypted string travels in
                // the input's data field.
                var requester = new XiEventRequest<XiAdSDKInternalEventOperation, XiAdSDKInternalEventInput, XiAdSDKInternalEventOutput>();
                requester.API.input.data = SimpleEncryption.EncryptString(eventsData);
                // Any response is success. Only the error callback reports false, which makes the
                // controller put the records back in its pending list.
                requester.Request((output) =>
                {
                    if (resultHandler != null)
                        resultHandler(true);
                }, (error) =>
                {
                    if(resultHandler != null)
                        resultHandler(false);
                });
            }
        }
    }
}
