/*
 * Drives the full leaderboard screen. Start wires the back button and fetches the leaderboard
 * through CNBRankManager behind a loading widget. The reply updates the manager's CurUserRank and
 * saved nearby list, fills the top list that backs the scrolling LoopListView2, and may show a
 * pinned row for the user. Afterwards, Update shows that pinned row only while the user's own list
 * row sits below it, and OnGetItemByIndex fills list rows from the top list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CNBRoot;
using ZalleZa;
using DG.Tweening;
using Gift.Utils;
using GiftClient;
using GiftUnityNetwork;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using BelmeRix;
using FennoTro;
using CNBWindow;

namespace CNBRank
{
    public class CNBRankView : MonoBehaviour
    {
        [SerializeField]
        private Button _backBtn;
        [SerializeField]
        private LoopListView2 _loopListView;
        [SerializeField]
        private CNBRankViewItem _curUserRankItem;

        private LeaderBoardTopListInfo myInfo;
        private List<LeaderBoardTopListInfo> _topList = new List<LeaderBoardTopListInfo>();

        void Start()
        {
            _backBtn.onClick.AddListener(() =>
            {
                // The first callback restores the user package and coin display and closes this
                // view. The second reopens the home view's queued windows, but only when the home
                // view is open.
                MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
                {
                    Hashtable hashtable = new Hashtable();
                    hashtable.Add("isShow", true);
                    hashtable.Add("isShowCoin", true);

                    NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, hashtable);

                    Singleton<CNBNormalWindow>.Instance.CloseView("Rank/CNBRankView");
                }, () =>
                {
                    if (Singleton<CNBNormalWindow>.Instance.CheckView("HomeView/CNBHomeView"))
                    {
                        MonoSingleton<CNBMainViewWindowQueue>.Instance.OpenViewInQueue();
                    }
                });
            });

            var loading = Instantiate(AssetUtils.GetView("Animation/FennoTroLoadingWidget"), this.transform);
            Singleton<CNBRankManager>.Instance.FetchLeaderBoardInfo((onSuccess) =>
            {
                // The loading widget is destroyed once the request returns, on success or failure.
                Destroy(loading);
                // Setting CurUserRank saves it and raises OnUserRankChange before any rows are
                // built, so the items created below compare against the new rank.
                Singleton<CNBRankManager>.Instance.CurUserRank = onSuccess.user_rank;
                // An empty nearby list keeps the previously saved one instead of clearing it.
                if (onSuccess.nearby_list.Count > 0)
                {
                    Singleton<CNBRankManager>.Instance.ResultLeaderBoardNearbyList.Clear();
                    Singleton<CNBRankManager>.Instance.ResultLeaderBoardNearbyList.AddRange(onSuccess.nearby_list);
                    Singleton<CNBRankManager>.Instance.SaveResultLeaderBoardNearbyList();
                }
                    
                _topList.AddRange(onSuccess.top_list);

                // When the user ranks past the end of the top list, one extra slot is added.
                // Example: 50 top entries and rank 73 make 51 slots, and OnGetItemByIndex hides
                // slot 50 because it has no entry.
                if (onSuccess.user_rank > _topList.Count)
                {
                    _loopListView.InitListView(_topList.Count + 1, OnGetItemByIndex);
                }
                else
                {
                    _loopListView.InitListView(_topList.Count, OnGetItemByIndex);
                }

                // For ranks of 10 or more, the pinned item shows the nearby entry whose rank
                // equals the user's. If no entry matches, the pinned item keeps its prior state.
                if (onSuccess.user_rank >= 10)
                {
                    for (int i = 0; i < onSuccess.nearby_list.Count; i++)
                    {
                        if (onSuccess.user_rank == onSuccess.nearby_list[i].rank)
                        {
                            _curUserRankItem.gameObject.SetActive(true);
                            _curUserRankItem.RefreshUI(onSuccess.nearby_list[i]);
                            myInfo = onSuccess.nearby_list[i];
                        }
                    }
                }
            }, onFail =>
            {
                Destroy(loading);
            });
        }

        void Update()
        {
            // Ranks are 1-based and list indexes are 0-based, so rank 7 looks up item 6. A null
            // result means that row is not currently shown, and the pinned item keeps its last
            // state.
            LoopListViewItem2 loopListViewItem2 = _loopListView.GetShownItemByItemIndex(Singleton<CNBRankManager>.Instance.CurUserRank - 1);

            if (loopListViewItem2 != null)
            {
                // The pinned item is shown while the user's row lies lower on screen than the
                // pinned item. It is hidden once that row scrolls level with it or above it.
                _curUserRankItem.gameObject.SetActive(loopListViewItem2.transform.position.y < _curUserRankItem.transform.position.y);
            }
        }
        
        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            // Negative indexes get no item.
            if (index < 0)
            {
                return null;
            }

            LoopListViewItem2 item = listView.NewListViewItem("RankViewItem");
            var itemScript = item.GetComponent<CNBRankViewItem>();
            // Indexes past the top list, such as the extra slot added for an out-of-list rank, get
            // a hidden item.
            if (_topList.Count > index)
            {
                itemScript.RefreshUI(_topList[index]);
            }
            else
            {
                itemScript.HideItem();
            }

            return item;
        }
    }
}
