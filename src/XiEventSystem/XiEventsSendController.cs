/*
 * Queues event records of one model type, batches them with the shared common data and hands the
 * JSON to a sender. A PlayerPrefs copy lets the records survive when the app is backgrounded.
 * Records move from the pending list to an in-flight list when sent; the sender's callback removes
 * them from flight and, on failure, puts them back in the pending list. A send starts when the
 * pending count reaches EventSendingTriggerCount, when the scheduler calls SendCurrentEvents, or,
 * with saving, when the app goes to background.
 */
using UnityEngine;
using System.Collections.Generic;

namespace XiEventSystem
{
    [System.Serializable]
    public class XiEventModel
    {
        public string event_name;
        public string time;
        public int custom_local_event_id;
        public long milisecs_in_session;
    }

    /// <summary>
    /// Serializes as the common fields plus an events array, all in one JSON object.
    /// </summary>
    public class XiEventBatchedEventsModel<T> : XiEventBaseData
    {
        public List<T> events;
    }

    public class XiEventsSendController<T> where T : XiEventModel
    {
        public interface XiEventsSender
        {
            void SendEventsData(string batchedEvents, System.Action<bool> resultHandler);
        }

        private List<string> mRecordsIDInSending = new List<string>();
        /// <summary>
        /// Records that were sent but not yet answered; kept so that a save can include them.
        /// </summary>
        private List<T> mEventsInSending = new List<T>();
        private string mLocalSavedEventsKey;
        private int mLastCustomLocalEventId;
        private XiEventBatchedEventsModel<T> mBatchedEventsModel;
        public int EventSendingTriggerCount;
        private XiEventsSender mEventsSender;

        public XiEventsSendController(XiEventsSender eventsSender)
        {
            // One storage key per model type, so each controller keeps its own saved batch.
            mLocalSavedEventsKey = typeof(T).ToString() + "_Local_Saved_Events_Key_V2";
            mEventsSender = eventsSender;
            mLoadLocalSavedEvents();
        }

        /// <summary>
        /// Each read increments the counter, so ids run 1, 2, 3 within a controller's lifetime.
        /// </summary>
        int mCustomLocalEventID
        {
            get
            {
                mLastCustomLocalEventId += 1;
                return mLastCustomLocalEventId;
            }
        }

        bool mISCountEnoughForSending()
        {
            return mBatchedEventsModel.events.Count >= EventSendingTriggerCount;
        }

        public void AddNewRecord(T record)
        {
            record.custom_local_event_id = mCustomLocalEventID;

            var now = System.DateTime.UtcNow.ToUniversalTime();
            record.time = now.ToString(XiEventBaseData.xi_event_date_time_format);
            record.milisecs_in_session = XiEventTracker.MiliSecondsSinceSession;

            mBatchedEventsModel.events.Add(record);
            if (mISCountEnoughForSending())
            {
                SendCurrentEvents();
            }
        }

        /// <summary>
        /// The batch is copied before the list is cleared, because the callback needs the sent
        /// records to match them and, on failure, to requeue them.
        /// </summary>
        public void SendCurrentEvents(bool saveBeforeSending = false)
        {
            if (mBatchedEventsModel.events.Count > 0)
            {
                if (saveBeforeSending)
                    mSaveCurrentEvents();

                // When the tracker has no common data, PopulateData leaves the batch fields as
                // they were.
                mBatchedEventsModel.PopulateData(XiEventTracker.Instance.CommonData);
                mBatchedEventsModel.time = System.DateTime.UtcNow.ToUniversalTime().ToString(XiEventBaseData.xi_event_date_time_format);

                var eventsToSending = new List<T>(mBatchedEventsModel.events);
                mEventsInSending.AddRange(eventsToSending);

                string eventsData = JsonUtility.ToJson(mBatchedEventsModel);
                mBatchedEventsModel.events.Clear();

                mEventsSender.SendEventsData(eventsData, (success) =>
                {
                    mDidCompleteSendingRecords(eventsToSending, success, saveBeforeSending);
                });
            }
        }

        /// <summary>
        /// Matches records by id. Failed records are appended after any records queued meanwhile.
        /// On success of a send that saved, the stored copy is rewritten with the records still
        /// pending or in flight, or deleted if none remain.
        /// </summary>
        void mDidCompleteSendingRecords(List<T> events, bool success, bool savedBeforeSending)
        {
            var idsSent = events.ConvertAll(model => model.custom_local_event_id);
            mEventsInSending.RemoveAll(model => idsSent.Contains(model.custom_local_event_id));

            if (!success)
            {
                mBatchedEventsModel.events.AddRange(events);
            }
            else
            {
                if (savedBeforeSending)
                {
                    if (mEventsInSending.Count > 0 || mBatchedEventsModel.events.Count > 0)
                    {
                        mSaveCurrentEvents();
                    }
                    else
                    {
                        PlayerPrefs.DeleteKey(mLocalSavedEventsKey);
                        PlayerPrefs.Save();
                    }
                }
            }
        }

        void mLoadLocalSavedEvents()
        {
            string eventsData = PlayerPrefs.GetString(mLocalSavedEventsKey, string.Empty);
            if (!string.IsNullOrEmpty(eventsData))
            {
                mBatchedEventsModel = JsonUtility.FromJson<XiEventBatchedEventsModel<T>>(eventsData);
            }

            if (mBatchedEventsModel == null)
            {
                mBatchedEventsModel = new XiEventBatchedEventsModel<T>();
            }
            if (mBatchedEventsModel.events == null)
            {
                mBatchedEventsModel.events = new List<T>();
            }

            // The stored copy is blanked once loaded, so the records live only in memory until the
            // next save.
            PlayerPrefs.SetString(mLocalSavedEventsKey, string.Empty);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Writes the in-flight records followed by the pending ones: the combined list is swapped
        /// in for serialization and then the pending list is restored. For example, 2 in flight and
        /// 3 pending store 5 records.
        /// </summary>
        void mSaveCurrentEvents()
        {
            var pendingEvents = mBatchedEventsModel.events;
            var savedEvents = new List<T>(mEventsInSending);
            savedEvents.AddRange(pendingEvents);
            mBatchedEventsModel.events = savedEvents;
            string eventsData = JsonUtility.ToJson(mBatchedEventsModel);
            mBatchedEventsModel.events = pendingEvents;
            PlayerPrefs.SetString(mLocalSavedEventsKey, eventsData);
            PlayerPrefs.Save();
        }

        public void HandleAppEnterBackground()
        {
            // Saving first means the batch is stored even if the send never completes.
            SendCurrentEvents(true);
        }
    }
}
