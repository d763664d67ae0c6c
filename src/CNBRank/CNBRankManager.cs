/*
 * Keeps the leaderboard state for the rank screens. The user's last known rank and the last
 * fetched nearby list are persisted through CNBPrefsHelper, and the tournament settings come from
 * the remote config. InitRemoteConfig should run before the fetch and score calls, because until
 * then they read a default-constructed tournament config. FetchLeaderBoardInfo and UpdateUserScore
 * choose an event id and forward to Client. The rank views read CurUserRank, write it back from
 * fetch results and listen on OnUserRankChange. Scores travel as two parts, a count of 10,000,000
 * units and a remainder, which RankNumberFormat joins again for display.
 */
using System;
using System.Collections.Generic;
using CNBData;
using Gift.Utils;
using GiftClient;
using GiftUnityNetwork;
using LitJson;
using UnityEngine;

namespace CNBRank
{
    public class CNBRankManager : Singleton<CNBRankManager>
    {
        /// <summary>
        /// Prefix joined with a row's country_code to name its flag sprite in the Rank group. The
        /// row items fall back to CNBDefaultCountryIcon when that sprite does not load.
        /// </summary>
        public const string CNBCountryIcon = "cnb_country_icon_";
        public const string CNBDefaultCountryIcon = "cnb_country_icon_default";

        private const string UNITY_CNB_CURRENT_USER_RANK = "UNITY_CNB_CURRENT_USER_RANK";
        private const string UNITY_CNB_LAST_RESULT_LEADER_BOARD_NEARBY_LIST = "UNITY_CNB_LAST_RESULT_LEADER_BOARD_NEARBY_LIST";
        private const string UNITY_CNB_HAS_SHOW_RANK_GUIDE = "UNITY_CNB_HAS_SHOW_RANK_GUIDE";

        public List<LeaderBoardTopListInfo> AllUsersRankInfo;
        public LeaderBoardTopListInfo CurUserRankInfo;
        /// <summary>
        /// Event id for the configured event; it is read only when CanShowConfigRank returns true.
        /// </summary>
        public string CurEventId;
        
        private long _rankSettlementTime;
        private bool _hasInitRemoteConfig = false;

        /// <summary>
        /// Nearby entries from the last successful fetch. InitRemoteConfig restores them from prefs
        /// and SaveResultLeaderBoardNearbyList writes them back, so they survive restarts.
        /// </summary>
        public List<LeaderBoardTopListInfo> ResultLeaderBoardNearbyList = new List<LeaderBoardTopListInfo>();
        /// <summary>
        /// Built with empty sub-configs so that reads of permanent_config and effect_requirement
        /// below do not hit null before InitRemoteConfig replaces the whole config.
        /// </summary>
        private GiftMiscConfig.TournamentConfig _tournamentConfig = new GiftMiscConfig.TournamentConfig()
        {
            effect_requirement = new GiftMiscConfig.TournamentConfig.EffectRequirementRankConfig(),
            permanent_config = new GiftMiscConfig.TournamentConfig.PermanentConfig(),
        };

        public bool HasShowGuide
        {
            get { return GetValue(UNITY_CNB_HAS_SHOW_RANK_GUIDE, false); }
            set { SaveValue(UNITY_CNB_HAS_SHOW_RANK_GUIDE, value); }
        }
        /// <summary>
        /// Defaults to 0 when nothing is saved. The setter saves before raising OnUserRankChange,
        /// so listeners that read this property see the new value.
        /// </summary>
        public int CurUserRank
        {
            get { return GetValue(UNITY_CNB_CURRENT_USER_RANK, 0); }   
            set
            {
                SaveValue(UNITY_CNB_CURRENT_USER_RANK, value);
                OnUserRankChange?.Invoke();
            }
        }

        public Action OnUserRankChange;

        public void InitRemoteConfig()
        {
            // Only a non-null remote tournament config replaces the default; otherwise the field
            // initializer's config stays.
            if (GiftConfigCache.Instance.RemoteConfig.misc_config.tournament_config != null)
            {
                _hasInitRemoteConfig = true;
                _tournamentConfig = GiftConfigCache.Instance.RemoteConfig.misc_config.tournament_config;
            }

            // An empty stored string means no list was saved, so the in-memory list is left as it
            // is.
            if (GetValue(UNITY_CNB_LAST_RESULT_LEADER_BOARD_NEARBY_LIST, string.Empty) != string.Empty)
            {
                ResultLeaderBoardNearbyList = JsonMapper.ToObject<List<LeaderBoardTopListInfo>>(
                    GetValue(UNITY_CNB_LAST_RESULT_LEADER_BOARD_NEARBY_LIST, string.Empty));
            }
        }

        public void SaveResultLeaderBoardNearbyList()
        {
            SaveValue(UNITY_CNB_LAST_RESULT_LEADER_BOARD_NEARBY_LIST, JsonMapper.ToJson(ResultLeaderBoardNearbyList));
        }

        public bool CanShowRank()
        {
            // CanShowConfigRank returns false, so this result equals CanShowLifeTimeRank.
            return CanShowConfigRank() || CanShowLifeTimeRank();
        }

        private bool CanShowConfigRank()
        {
            return false;
        }

        private bool CanShowLifeTimeRank()
        {
            // Example: with effect_requirement.level 5, a GameLevel of 4 hides the rank. A
            // GameLevel of 5 or more shows it, provided permanent_config.enable is set.
            if (!_tournamentConfig.permanent_config.enable || _tournamentConfig.effect_requirement.level >
                MonoSingleton<BelmeRixData>.Instance.GameLevel)
                return false;
            
            return true;
        }

        public void FetchLeaderBoardInfo(RequestSuccess<LeaderBoardAPIOutput> onSuccess, RequestFail onFail)
        {
            // Because CanShowConfigRank is false, the permanent tournament event is the one
            // fetched.
            FetchOneLeaderBoardInfo(CanShowConfigRank() ? CurEventId : _tournamentConfig.permanent_config.event_id,
                onSuccess, onFail);
        }
        
        private void FetchOneLeaderBoardInfo(string eventID, RequestSuccess<LeaderBoardAPIOutput> onSuccess, RequestFail onFail)
        {
            Client.FetchLeaderBoardInfo(eventID, (success) =>
            {
                // A reply with exactly six nearby entries is cut to five by dropping the last one.
                // Other counts pass through unchanged before the caller's callback runs.
                if (success.nearby_list.Count == 6)
                {
                    success.nearby_list.RemoveAt(5);
                }
                onSuccess.Invoke(success);
            }, onFail);
        }

        public void UpdateUserScore(int score, RequestSuccess<EventUpdateScoreAPIOutput> onSuccess, RequestFail onFail)
        {
            // Splits the score into units of 10,000,000 and a remainder. Example: 123456789 gives
            // score_uint 12 and score_number 3456789, and both are sent as strings. C# integer /
            // and % truncate toward zero, so a negative score gives negative parts.
            int score_uint = (int) score / 10000000;
            double score_number = score % 10000000;
            
            // Skipped while CanShowConfigRank is false; the permanent event below is updated in
            // every case.
            if (CanShowConfigRank())
            {
                Client.UpdateUserScoreInGameEvent(CurEventId, score_number.ToString(), score_uint.ToString(), onSuccess, onFail);
            }

            Client.UpdateUserScoreInGameEvent(_tournamentConfig.permanent_config.event_id, score_number.ToString(), score_uint.ToString(), onSuccess, onFail);
        }

        private void SearchCurUserBestScore(LeaderBoardAPIOutput success)
        {
            // When user_rank is -1, nothing is compared. Otherwise the nearby entry whose rank
            // matches rebuilds its score as unit part × 10,000,000 plus number part. BestScore is
            // raised only when that score is higher. Both parts must convert with Convert.ToInt32.
            if (success.user_rank != -1)
            {
                foreach (var userInfo in success.nearby_list)
                {
                    int score = (int) (Convert.ToInt32(userInfo.score_unit_part) * 1e7 + Convert.ToInt32(userInfo.score_number_part));
                    if (userInfo.rank == success.user_rank && score > MonoSingleton<BelmeRixData>.Instance.BestScore)
                    {
                        MonoSingleton<BelmeRixData>.Instance.BestScore = score;
                    }
                }
            }
        }

        public string RankNumberFormat(int score_num, int score_unit)
        {
            double score = score_unit * 1e7 + score_num;
            // The "0,0" format pads to at least two digits, so single-digit scores go through
            // ToString instead; otherwise 5 would show as "05". Example: unit 12 and number
            // 3456789 give 123456789, shown with group separators such as 123,456,789.
            if (score > 9)
            {
                return string.Format("{0:0,0}", score);
            }
            else
            {
                return score.ToString();
            }
        }

        private void SaveValue<T>(string key, T value)
        {
            Singleton<CNBPrefsHelper>.Instance.SaveValue(key, value);
        }

        private T GetValue<T>(string key, T defaultValue)
        {
            return Singleton<CNBPrefsHelper>.Instance.GetValue(key, defaultValue);
        }

    }
}
