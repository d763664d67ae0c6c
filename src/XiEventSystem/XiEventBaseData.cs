/*
 * Holds the device, app and user fields that every event batch shares, plus the timestamp format
 * used across the event system. PopulateData copies these fields from the tracker's common data
 * into a batch just before the batch is serialized. The advertising-ID helpers decide when the
 * tracker may record the session launch events.
 */
using UnityEngine;

namespace XiEventSystem
{
    [System.Serializable]
    public class XiEventBaseData
    {
        /// <summary>
        /// Callers format UTC times with this pattern, so the literal Z is accurate; the output has
        /// millisecond precision.
        /// </summary>
        public const string xi_event_date_time_format = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'";

        public string ad_sdk_version;
        public string country;
        public string bundle_id;
        public string app_name;
        public string platform;
        public string app_version;
        public string os_version;
        public bool wifi;
        public string country_code;
        public string user_id;
        public string customer_user_id;
        public string user_group;
        public string device_type;
        public string idfv;
        public string idfa;
        public string android_id;
        public string gaid;
        public string session;
        public string init_time;
        public string time;

        /// <summary>
        /// A null source leaves this object unchanged. time is not copied, and country is filled
        /// from country_code rather than from country.
        /// </summary>
        public virtual void PopulateData(XiEventBaseData data)
        {
            if (data == null)
                return;

            this.session = data.session;
            this.init_time = data.init_time;
            this.user_group = data.user_group;
            // A null platform keeps the current value instead of being lowercased.
            if (data.platform != null)
                this.platform = data.platform.ToLower();
            this.bundle_id = data.bundle_id;
            this.app_name = data.app_name;
            this.app_version = data.app_version;
            this.os_version = data.os_version;
            this.country_code = data.country_code;
            this.user_id = data.user_id;
            this.wifi = data.wifi;
            this.customer_user_id = data.customer_user_id;

            this.idfv = data.idfv;
            this.idfa = data.idfa;
            this.android_id = data.android_id;
            this.gaid = data.gaid;
            this.device_type = data.device_type;
            this.ad_sdk_version = data.ad_sdk_version;
            this.country = data.country_code;
        }

        public bool IsAdvertiseIDConfiged()
        {
            return !string.IsNullOrEmpty(this.gaid);
        }

        public void SetAdvertiseId(string advertiseId)
        {
            gaid = advertiseId;
        }
    }
}
