/*
 * The shapes that JsonMapper fills from server answers, plus the success and failure delegates
 * that each Client call takes.
 */
using System.Collections.Generic;

namespace GiftClient
{
    public delegate void RequestSuccess<T>(T output);

    /// <summary>
    /// Client.Post passes the HTTP status code here, or 0 when no response came back.
    /// </summary>
    public delegate void RequestFail(GiftUnityNetwork.NetworkError error);

    public class LoginAPIOutput
    {
        public GiftUser user;
        public GiftRemoteConfig remote_config;
    }

    public class SyncTimeAPIOutput
    {
        /// <summary>
        /// Milliseconds since the Unix epoch.
        /// </summary>
        public long utc_time;
    }

    public class GetUserDataAPIOutput
    {
        /// <summary>
        /// Both fields are filled from the stored user data that the get and upload routes return.
        /// </summary>
        public int store_ui_param_index;
        public bool is_Purchase_NoAds;
    }

    public class LeaderBoardAPIOutput
    {
        /// <summary>
        /// -1 when the user has no score on this board.
        /// </summary>
        public int user_rank;
        public List<LeaderBoardTopListInfo> top_list;
        public List<LeaderBoardTopListInfo> nearby_list;
    }

    public class LeaderBoardTopListInfo
    {
        public int rank;
        public string country_code;
        public string user_name;
        public string user_id;
        public int vip_user;
        /// <summary>
        /// A score travels as two strings, a number part and a unit part, just as
        /// UpdateUserScoreInGameEvent sends them.
        /// </summary>
        public string score_number_part;
        public string score_unit_part;
    }

    /// <summary>
    /// These have no fields, so for these calls only whether onSuccess or onFail is reached carries
    /// meaning.
    /// </summary>
    public class EventUpdateScoreAPIOutput
    {
    }

    public class PurchaseOutput
    {
    }
}
