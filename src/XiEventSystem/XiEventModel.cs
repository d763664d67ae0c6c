/*
 * Defines the ad-SDK event record and the behavior-event pipeline. XiBehaviorEventHandler stamps
 * each record and hands it to a XiEventsSendController, which batches the records and passes the
 * batch JSON to XiBehaviorEventSender. The sender strips empty fields from each event, encrypts
 * the result and POSTs it to the behavior route. It then reports success or failure back to the
 * controller.
 */
using System;
using UnityEngine;

namespace XiEventSystem
{
    /// <summary>
    /// The ad-SDK handler fills these fields according to the kind of event; any field an event
    /// does not set stays null or zero.
    /// </summary>
    [System.Serializable]
    public sealed class XiAdSDKInternalEventModel : XiEventModel
    {
        public string ad_format;
        public string ad_platform;
        public string placement_key;
        public string placement_id;
        public string error_code;
        public string error_message;
        public string place;
        public string top_ready_placement_id;
        public long ms_interval_since_sdk_launch;
        public string try_play_result;
        public int fillth_in_platform_since_launch;
        public int fillth_since_launch;
        public string ad_config;
    }

    [System.Serializable]
    public class XiBehaviorEventInput : XiEventApiInput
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
    public class XiBehaviorEventOperation : XiEventApiOperation
    {
        public XiBehaviorEventOperation()
        {
            method = XiEventNetworkConst.POST;
            route = "/in-app-behavior";
        }
    }

    [System.Serializable]
    public class XiBehaviorEventOutput
    {
        public int status;
        public string msg;
    }

    public class XiBehaviorEventHandler
    {
        /// <summary>
        /// Number of queued records that triggers an immediate send; the default is 4.
        /// </summary>
        private int Events_Sending_Trigger_Count = 4;

        private XiEventsSendController<XiBehaviorEventModel> mSenderController;

        public XiBehaviorEventHandler()
        {
            mSenderController = new XiEventsSendController<XiBehaviorEventModel>(new XiBehaviorEventSender());
            mSenderController.EventSendingTriggerCount = Events_Sending_Trigger_Count;
        }

        /// <summary>
        /// The value is used as a record count, not a time: it replaces the threshold that
        /// AddNewRecord compares against.
        /// </summary>
        public void ConfigSendingInterval(int interval)
        {
            Events_Sending_Trigger_Count = interval;
            mSenderController.EventSendingTriggerCount = interval;
        }

        public void AppEnterBackground()
        {
            mSenderController.HandleAppEnterBackground();
        }

        public void SubmitRecords()
        {
            mSenderController.SendCurrentEvents(false);
        }

        public void TrackBehaviorEvent(XiBehaviorEventModel model, string log_only_once_key = null)
        {
            // With a key, the event is recorded at most once across launches: the flag is kept in
            // PlayerPrefs and checked before anything is queued.
            if (log_only_once_key != null)
            {
                string logKey = "Xi_Behavior" + log_only_once_key;
                if (PlayerPrefs.GetInt(logKey) == 1)
                {
                    return;
                }
                PlayerPrefs.SetInt(logKey, 1);
                PlayerPrefs.Save();
            }
            
            var now = System.DateTime.UtcNow.ToUniversalTime();
            model.time = now.ToString(XiEventBaseData.xi_event_date_time_format);

            mAddNewRecord(model);
        }

        void mAddNewRecord(XiBehaviorEventModel record)
        {
            mSenderController.AddNewRecord(record);
        }

        public class XiBehaviorEventSender : XiEventsSendController<XiBehaviorEventModel>.XiEventsSender
        {
            public void SendEventsData(string eventsData, System.Action<bool> resultHandler)
            {
                // Empty data counts as success, so the controller does not requeue anything.
                if (string.IsNullOrEmpty(eventsData))
                {
                    if (resultHandler != null)
                        resultHandler(true);
                    return;
                }
                eventsData = trimAllEmptyFields(eventsData);
                
                var requester = new XiEventRequest<XiBehaviorEventOperation, XiBehaviorEventInput, XiBehaviorEventOutput>();
                requester.API.input.data = SimpleEncryption.EncryptString(eventsData);
                // Any response counts as success. Only the error callback reports false, which
                // makes the controller requeue the batch.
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

            private string trimAllEmptyFields(string eventsData)
            {
                var jsonData = LitJson.JsonMapper.ToObject<LitJson.JsonData>(eventsData);

                var eventsJsonData = jsonData["events"];
                for (int i = 0; i < eventsJsonData.Count; i++)
                {
                    eventsJsonData[i] = mTrimSingleEventEmptyField(eventsJsonData[i]);
                }

                jsonData["events"] = eventsJsonData;

                return LitJson.JsonMapper.ToJson(jsonData);
            }

            /// <summary>
            /// Keeps only true booleans, non-empty strings and non-zero numbers; false, zero, empty
            /// strings and nested objects or arrays are dropped. For example
            /// {"event_name":"tap","milisecs_in_session":0} becomes {"event_name":"tap"}.
            /// </summary>
            private LitJson.JsonData mTrimSingleEventEmptyField(LitJson.JsonData eventData)
            {
                LitJson.JsonData trimedEventData = new LitJson.JsonData();

                foreach (var key in eventData.Keys)
                {
                    var value = eventData[key];
                    
                    if (value.IsBoolean && (bool)value
                     ||(value.IsString && !string.IsNullOrEmpty((string)value))
                     ||(value.IsInt && (int)value != 0)
                     ||(value.IsLong && (long)value != 0)
                     ||(value.IsDouble && (double)value != 0))
                    {
                        trimedEventData[key] = value;
                    }
                }

                return trimedEventData;
            }
        }
    }
}
