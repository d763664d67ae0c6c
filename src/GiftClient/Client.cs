/*
 * Every server call becomes a route plus a JSON body: Body adds the cached user's id to the given
 * pairs, and Post sends the body with BestHTTP, moves the answer onto the main thread through Loom
 * and maps it into the caller's output type. Login and UpdateCurrentUserVIPState also store the
 * returned user, and Login the remote config as well, before their own callers hear back. Because
 * Body reads GiftUserInfoCache's current user on every call, Login included, that cache must hold
 * a user object before the first request.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using GiftUnityNetwork;
using LitJson;
using UnityEngine;

namespace GiftClient
{
    /// <summary>
    /// Calls to the game server: one JSON POST per call to GAME_SERVER_URL (default
    /// http://127.0.0.1:8642/). Answers reach the callbacks on the main thread; no answer or an
    /// error status reaches onFail.
    /// </summary>
    public static class Client
    {
        private static string ServerUrl
        {
            // This is read on every request, so a change to the variable applies to the next call;
            // the default is the same one ServerLauncher uses.
            get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8642/"; }
        }

        /// <summary>
        /// Gets this device's user and the remote config, and caches both before onSuccess.
        /// </summary>
        public static void Login(RequestSuccess<LoginAPIOutput> onSuccess, RequestFail onFail)
        {
            Post<LoginAPIOutput>("login", Body("device_id", SystemInfo.deviceUniqueIdentifier), output =>
            {
                // The caches are filled before onSuccess, so the callback, and GameSetup's
                // IntoMainScene, read the new user and config.
                GiftUserInfoCache.Instance.CurrentUser = output.user;
                GiftConfigCache.Instance.ReloadConfig(output.remote_config);
                if (onSuccess != null) onSuccess(output);
            }, onFail);
        }

        public static void SyncTime(RequestSuccess<SyncTimeAPIOutput> onSuccess, RequestFail onFail)
        {
            Post("time", Body(), onSuccess, onFail);
        }

        public static void GetUserData(RequestSuccess<GetUserDataAPIOutput> onSuccess, RequestFail onFail, bool fromServer)
        {
            Post("user_data/get", Body(), onSuccess, onFail);
        }

        /// <summary>
        /// The server merges data's fields into the user's stored data and answers the result.
        /// </summary>
        public static void UploadUserData<T>(T data, RequestSuccess<GetUserDataAPIOutput> onSuccess, RequestFail onFail, bool fromServer)
        {
            // data goes into the JSON as a nested object under the "data" key.
            Post("user_data/upload", Body("data", data), onSuccess, onFail);
        }

        public static void UpdateCurrentUserVIPState(int vipUser, RequestSuccess<GiftUser> onSuccess, RequestFail onFail)
        {
            Post<GiftUser>("user/vip", Body("vip_user", vipUser), user =>
            {
                GiftUserInfoCache.Instance.CurrentUser = user;
                if (onSuccess != null) onSuccess(user);
            }, onFail);
        }

        /// <summary>
        /// A null country code keeps the stored one.
        /// </summary>
        public static void UpdateCurrentUserInfo(string userName, string countryCode, RequestSuccess<GiftUser> onSuccess)
        {
            // There is no failure callback, so a failed request ends without notice.
            Post("user/info", Body("user_name", userName, "country_code", countryCode), onSuccess, null);
        }

        public static void FetchLeaderBoardInfo(string eventId, RequestSuccess<LeaderBoardAPIOutput> onSuccess, RequestFail onFail)
        {
            Post("leaderboard/fetch", Body("event_id", eventId), onSuccess, onFail);
        }

        public static void UpdateUserScoreInGameEvent(string eventId, string scoreNumberPart, string scoreUnitPart, RequestSuccess<EventUpdateScoreAPIOutput> onSuccess, RequestFail onFail)
        {
            Post("leaderboard/score", Body("event_id", eventId, "score_number_part", scoreNumberPart, "score_unit_part", scoreUnitPart), onSuccess, onFail);
        }

        /// <summary>
        /// Asks the server whether an order is paid; only a paid order reaches onSuccess.
        /// </summary>
        public static void CheckOrder(string productId, string receipt, RequestSuccess<PurchaseOutput> onSuccess, RequestFail onFail)
        {
            Post("order/check", Body("product_id", productId, "receipt", receipt), onSuccess, onFail);
        }

        private static Dictionary<string, object> Body(params object[] pairs)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            // user_id is set first, so a pair named user_id would overwrite it.
            body["user_id"] = GiftUserInfoCache.Instance.CurrentUser.user_id;
            // Pairs alternate key and value, with keys cast to string; for example,
            // Body("event_id", "x") gives user_id plus event_id "x". An odd count reads past the
            // end and throws.
            for (int i = 0; i < pairs.Length; i += 2)
            {
                body[(string) pairs[i]] = pairs[i + 1];
            }
            return body;
        }

        private static void Post<T>(string route, Dictionary<string, object> body, RequestSuccess<T> onSuccess, RequestFail onFail)
        {
            Loom.Initialize();
            HTTPRequest request = new HTTPRequest(new Uri(new Uri(ServerUrl), route), HTTPMethods.Post, (req, response) =>
            {
                Loom.QueueOnMainThread(() =>
                {
                    // No response at all, and a response without success status, both go to
                    // onFail; code 0 marks the first case.
                    if (response != null && response.IsSuccess)
                    {
                        // Parsing runs inside the queued main-thread action, so a body that does
                        // not map to T throws there.
                        if (onSuccess != null) onSuccess(JsonMapper.ToObject<T>(response.DataAsText));
                    }
                    else if (onFail != null)
                    {
                        onFail(new NetworkError { code = response == null ? 0 : response.StatusCode });
                    }
                });
            });
            request.RawData = Encoding.UTF8.GetBytes(JsonMapper.ToJson(body));
            // Send returns at once; the callbacks run on a later frame.
            request.Send();
        }
    }
}
