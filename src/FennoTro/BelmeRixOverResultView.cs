/*
 * Drives the screen shown after a failed level, from the entrance animation to the return home.
 * Start logs the failure, counts it, spawns the level-progress widget, wires the continue button
 * and fills in either a plain score panel or a leaderboard panel. The leaderboard path uploads a
 * new best score, fetches the board and compares it with the nearby list and rank cached from the
 * previous result to animate the player's climb. Tapping continue may first open a bonus view,
 * then shows an ad and goes home. OnDestroy reports the coins and diamonds gathered and posts a
 * notification, so those reports go out whichever way the view is closed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using BelmeRix;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ZalleZa;
using CNBData;
using CNBRoot;
using CNBRank;
using CNBEventLgger;
using GiftUnityNetwork;
using GiftClient;

namespace FennoTro
{
    /// <summary>
    /// Each field below is wired in the Inspector. The private fields after them hold the state
    /// that the continue-button flow and the rank animation share.
    /// </summary>
    public class BelmeRixOverResultView : MonoBehaviour
    {
        [SerializeField]
        Button continueBtn;
        [SerializeField]
        Text curScore;
        [SerializeField]
        Text bestScore;
        [SerializeField]
        Image mask;
        [SerializeField]
        GameObject contaner;
        [SerializeField]
        GameObject titleBG;
        [SerializeField]
        GameObject levelBG;
        [SerializeField]
        GameObject bottomBG;
        [SerializeField]
        GameObject shadeL;
        [SerializeField]
        GameObject shadeR;
        [SerializeField]
        Text Tip;
        [SerializeField]
        GameObject Content;

        [SerializeField]
        GameObject normalScoreUI;
        [SerializeField]
        GameObject rankScoreUI;
        [SerializeField]
        Transform rankItemContent;
        [SerializeField]
        Transform rankBg;
        [SerializeField]
        GameObject rankItemPrefab;
        [SerializeField]
        ScrollRect rankScrollRect;
        [SerializeField]
        ParticleSystem rankUpParticle;
        [Header("RankScoreBoard")]
        [SerializeField]
        Image rankScoreBoard;
        [SerializeField]
        Transform rankScoreBoardTran;
        [SerializeField]
        Text rankScoreDes;
        [SerializeField]
        Text rankScore;
        [Header("RankUILines")]
        [SerializeField]
        GameObject rankLinesObj;
        [SerializeField]
        GameObject[] rankLines;

        /// <summary>
        /// Coins (x) and diamonds (y) reported by the bonus view when it quits. They stay zero if
        /// the bonus view never calls back, and TrackXiCustomGameOverEvent reads them on destroy.
        /// </summary>
        Vector2 _afterGameCollections = Vector2.zero;

        /// <summary>
        /// Set once the bonus view has been opened, so a later tap closes it or leaves the screen
        /// instead of opening it again.
        /// </summary>
        bool _hasShowBonus = false;
        bool _hasCloseBonus = false;
        /// <summary>
        /// Guards AfterClickContinue against taps arriving while a bonus view, ad or transition is
        /// in progress; each branch sets it before starting asynchronous work.
        /// </summary>
        bool _isQuiting = false;
        bool _hasClickContinue = false;
        BelmeRixResultBonusView gameResultBonusView;
        /// <summary>
        /// The real leaderboard row for the player. It is hidden during the rank-up animation while
        /// a separate copy moves over the list.
        /// </summary>
        GameObject curUserItemObj;
        /// <summary>
        /// Multicast delegate built up while rows are created, one handler per overtaken player.
        /// MoveContentAndItem invokes it on every update of its sequence.
        /// </summary>
        Action OnRankAnimation;

        void Start()
        {
            rankLinesObj.SetActive(false);
            // Both side shades take the shadow colour of the currently selected map skin. That
            // lookup needs CurrentMapSkinID to be a key in MapConditionDic.
            shadeL.GetComponent<Image>().color = ColorUtil.HexToColor(CNBSkinManager.Instance.MapConditionDic[CNBDataMananger.Instance.CurrentMapSkinID].ShadowColor);
            shadeR.GetComponent<Image>().color = ColorUtil.HexToColor(CNBSkinManager.Instance.MapConditionDic[CNBDataMananger.Instance.CurrentMapSkinID].ShadowColor);
            //Analytics
            Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "level", BelmeRixData.Instance.GameLevel.ToString());
            // Progress is logged as a whole percent, truncated: a CurUpGradeProcess of 0.375
            // becomes "37".
            Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "progress", ((int)(BelmeRixController.Instance.CurUpGradeProcess * 100f)).ToString());

            Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action", "show");
            Singleton<EventLogger>.Instance.LogEvent("play_game", "action", "fail");
            Singleton<EventLogger>.Instance.OnFailGameLevel("cnb_level_" + BelmeRixData.Instance.GameLevel);
            Singleton<EventLogger>.Instance.calEvent("score", "level", BelmeRixData.Instance.GameLevel.ToString(), (int)BelmeRixController.Instance.CurScore);

            // Counted here, in Start, so each time this view is created it adds one failure for
            // the current level.
            BelmeRixData.Instance.CurLevelPlayGameFailTimes++;
            // Tip is hidden first and then switched back on by CheckSpinShow. AfterClickContinue
            // only acts while Tip is active.
            Tip.gameObject.SetActive(false);

            CheckSpinShow();

            // The level-progress widget is instantiated inside levelBG and told to show its
            // game-over state before the entrance tweens start.
            GameObject levelControllerGo = GameObject.Instantiate(AssetUtils.GetView("ResultProcess/CNBResultProcess"), this.levelBG.transform);
            CNBResultProcess resultProcess = levelControllerGo.GetComponent<CNBResultProcess>();
            resultProcess.GameOverResult();

            this.continueBtn.onClick.AddListener(() =>
                {
                    AfterClickContinue();
                });
            // RefreshUI runs before the sequence below is built, so the score or rank panel is
            // already filled in when the container slides in.
            RefreshUI();
            // When the rank panel is used, every step of the entrance is pushed back 0.2 s,
            // leaving room for the score board tween started in ReadyToShowRank.
            float rankAnimationDelayTime = Singleton<CNBRankManager>.Instance.CanShowRank()?0.2f:0f;
            DG.Tweening.Sequence s = DOTween.Sequence();
            // With no rank delay, the container drops in from local y 1920 between 0.1 and 0.6 s,
            // and the title bobs 25 units up and back by 0.9 s. Level and bottom pieces are
            // inserted at fixed offsets, with a 1-degree wobble on the title and level pieces.
            // SetUpdate(true) makes the sequence run on unscaled time, so it still plays if
            // Time.timeScale is 0.
            s.AppendInterval(rankAnimationDelayTime+0.1f).Append(contaner.transform.DOLocalMoveY(1920f, 0.5f).SetEase(Ease.InQuart).From()).Append(titleBG.transform.DOLocalMoveY(titleBG.transform.localPosition.y + 25f, 0.15f).SetEase(Ease.OutQuart)).Append(titleBG.transform.DOLocalMoveY(titleBG.transform.localPosition.y, 0.15f).SetEase(Ease.InQuart)).Insert(rankAnimationDelayTime+0.6f, titleBG.transform.DOLocalRotate((new Vector3(0, 0, 1)), 0.15f).SetEase(Ease.OutQuart)).Insert(rankAnimationDelayTime+0.75f, titleBG.transform.DOLocalRotate((new Vector3(0, 0, 0)), 0.15f).SetEase(Ease.InQuart)).Insert(rankAnimationDelayTime+0.5f, levelBG.transform.DOLocalMoveY(levelBG.transform.localPosition.y + 25f, 0.15f).SetEase(Ease.OutQuart)).Insert(rankAnimationDelayTime+0.65f, levelBG.transform.DOLocalMoveY(levelBG.transform.localPosition.y, 0.15f).SetEase(Ease.InQuart)).Insert(rankAnimationDelayTime+0.5f, levelBG.transform.DOLocalRotate((new Vector3(0, 0, 1)), 0.15f).SetEase(Ease.OutQuart)).Insert(rankAnimationDelayTime+0.65f, levelBG.transform.DOLocalRotate((new Vector3(0, 0, 0)), 0.15f).SetEase(Ease.InQuart)).Insert(rankAnimationDelayTime+0.55f, bottomBG.transform.DOLocalMoveY(bottomBG.transform.localPosition.y - 70f, 0.05f)).SetUpdate(true).AppendCallback(() =>
                {
                    // Once the entrance ends, Content slides in from local x 250 and settles with
                    // a small overshoot to 25, then -10, then 0, over 0.44 s in total.
                    DG.Tweening.Sequence m_s = DOTween.Sequence();
                    m_s.Append(Content.transform.DOLocalMoveX(250f, 0.11f).From().SetEase(Ease.InExpo)).Append(Content.transform.DOLocalMoveX(25f, 0.11f))
                .Append(Content.transform.DOLocalMoveX(-10f, 0.183f)).Append(Content.transform.DOLocalMoveX(0f, 0.037f)).SetUpdate(true);
                });
        }

        /// <summary>
        /// Activates Tip unconditionally, which is what lets AfterClickContinue react to taps.
        /// </summary>
        void CheckSpinShow()
        {
            {
                Tip.gameObject.SetActive(true);
            }
        }

        void RefreshUI()
        {
            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even value,
            // so a CurScore of 12.5 gives 12 and 13.5 gives 14.
            int  score = Convert.ToInt32(BelmeRixController.Instance.CurScore);
            // CanShowRank picks the leaderboard panel. Even then, ReadyToShowRank falls back to
            // the plain panel until the rank guide has been shown.
            if (Singleton<CNBRankManager>.Instance.CanShowRank())
            {
                ReadyToShowRank(score);
               
            }
            else
            {
                ShowNoRankUI(score);
            }
            
            //add score-daily
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyScore += score;
        }

        /// <summary>
        /// Handles continue taps as a small state machine over Tip, _hasShowBonus and whether the
        /// bonus window is open. The first eligible tap opens the bonus, a tap while it is open
        /// closes it, and otherwise the tap logs, shows an ad and goes home.
        /// </summary>
        void AfterClickContinue()
        {
            if (_isQuiting)
            {
                return;
            }

            // Any Canvas on the player's leaderboard row is removed before the screen reacts to
            // the tap.
            if (curUserItemObj != null && curUserItemObj.GetComponent<Canvas>() != null)
            {
                UnityEngine.Object.Destroy(curUserItemObj.GetComponent<Canvas>());
            }

            if (Tip.gameObject.activeSelf)
            {
                // All four conditions must hold for the bonus to open: no bonus window already
                // open, the controller allows it, it has not been shown yet, and continue has not
                // been recorded.
                if (!WindowManager.GetView("BelmeRixResultBonusView") && BelmeRixController.Instance.CanShowGameResultBonus() && !_hasShowBonus && !_hasClickContinue)
                {
                    Tip.gameObject.SetActive(false);
                    _hasShowBonus = true;
                    _isQuiting = true;
                    mask.gameObject.SetActive(true);
                    mask.DOFade(0.8f, 0.34f).SetUpdate(true);
                    // The bonus window is opened through WindowManager, and its component is kept
                    // so a later tap can close it in the branch below.
                    GameObject go = WindowManager.ShowView("BelmeRixResultBonusView", WindowManager.NormalWindowDistance) as GameObject;
                    gameResultBonusView = go.GetComponent<BelmeRixResultBonusView>();
                    gameResultBonusView.SetBonusFrom(BelmeRixResultBonusView.BonusFromType.GameOver);
                    // Callback from the bonus view with what was collected. On collect, the mask
                    // is cleared and Tip re-enabled, so the next tap reaches the ad-and-home
                    // branch because _hasShowBonus is now true. Without a collect, it goes
                    // straight to the ad and home.
                    gameResultBonusView.AfterQuit = (bool hasCollect, Vector2 afterGameCollections) =>
                    {
                        _afterGameCollections = afterGameCollections;
                        if (hasCollect)
                        {
                            // The null checks on mask and Tip use Unity's destroyed-object
                            // comparison, so the callback does nothing to them if this view is
                            // already gone.
                            if (mask != null)
                            {
                                mask.DOFade(0f, 0).SetUpdate(true);
                                mask.gameObject.SetActive(false);
                            }
                            if (Tip != null)
                            {
                                Tip.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            CNBADShowManager.Instance.CheckResultAd(() =>
                            {
                                _isQuiting = false;
                                GotoHome();
                            });
                        }
                    };
                    // Cleared as soon as the bonus is opened, so taps are accepted again while it
                    // is on screen and can reach the close branch.
                    _isQuiting = false;
                }
                else if (_hasShowBonus && WindowManager.GetView("BelmeRixResultBonusView"))
                {
                    // The bonus is open, so this tap closes it and fades the mask out over 0.34 s;
                    // the mask is deactivated only when the fade finishes.
                    _isQuiting = true;
                    gameResultBonusView.Close();
                    mask.DOFade(0f, 0.34f).SetUpdate(true).OnComplete(() =>
                    {
                        mask.gameObject.SetActive(false);
                    });
                }
                else
                {
                    // Left set until the ad callback runs, so repeated taps cannot start a second
                    // ad or transition.
                    _isQuiting = true;
                    Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action", "continue");
                    CNBADShowManager.Instance.CheckResultAd(() =>
                    {
                        _isQuiting = false;
                        GotoHome();
                    });
                }
            }
        }

        /// <summary>
        /// Builds the fail-level tracking record, pairing the coins and diamonds earned in the
        /// round with those reported by the bonus view, and progress as a truncated percent.
        /// </summary>
        void TrackXiCustomGameOverEvent()
        {
            int inGameCoin = BelmeRixController.Instance.CurCoin;
            int inGameDiamond = BelmeRixController.Instance.CurDiamond;
            CNBGainCollectionModel model = new CNBGainCollectionModel() {
                in_game_coins = inGameCoin.ToString(),
                in_game_diamonds = inGameDiamond.ToString(),
                after_game_coins = ((int)_afterGameCollections.x).ToString(),
                after_game_diamonds = ((int)_afterGameCollections.y).ToString(),
                progress = ((int)(BelmeRixController.Instance.CurUpGradeProcess * 100f)).ToString()
            };
            CNBXiCustionTrackHelper.Instance.TrackFailLevel(BelmeRixType.normal, model);
        }

        void FinishQuitAnim()
        {
            GotoHome();
        }

        /// <summary>
        /// Everything after the transition runs inside its callback. The game is reset and the
        /// plane guide queued before this view and the score view are closed and the home view
        /// opened.
        /// </summary>
        void GotoHome()
        {
            CNBTransitionMask.Instance.PlayOnce(() =>
            {
                BelmeRixController.Instance.ResetGame();
                // The plane guide is queued only when it is enabled and not cancelled, so the home
                // view can show it from its window queue.
                if (!CNBDataMananger.Instance.CancelPlaneGuide && CNBDataMananger.Instance.ShowPlaneGuide) {
                    CNBMainViewWindowQueue.Instance.EnQueue(WindowType.PlaneGuide);
                }
                WindowManager.CloseView("CNBScoreView");
                WindowManager.CloseView("BelmeRixOverResultView");
                WindowManager.ShowView("HomeView/CNBHomeView", WindowManager.NormalWindowDistance);
            }, null); 
        }
        /// <summary>
        /// Tracking runs here, not in GotoHome, so it also fires however else this view gets
        /// destroyed, using whatever _afterGameCollections holds at that moment.
        /// </summary>
        private void OnDestroy()
        {
            TrackXiCustomGameOverEvent();

            Hashtable data = new Hashtable();
            data.Add("isShow", true);
            // Posts isShow = true on the user-package state notification once this view goes away.
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, data);
        }

        #region rank

        /// <summary>
        /// Only a strictly higher score counts as a record and is saved; an equal score shows "Best
        /// Score: " followed by the stored value.
        /// </summary>
        void ShowNoRankUI(int currentScore)
        {
            curScore.text = currentScore.ToString();
            if (currentScore > BelmeRixData.Instance.BestScore)
            {
                BelmeRixData.Instance.BestScore = Convert.ToInt32(currentScore);
                bestScore.text = "New Record!";
            }
            else
            {
                bestScore.text = "Best Score: " + BelmeRixData.Instance.BestScore;
            }
        }

        /// <summary>
        /// Leaderboard path. It shows the score board, spawns a loading widget under rankBg, and
        /// then either uploads a new best and animates the rank change, or just fetches and lists
        /// the board. The widget is destroyed only in the success callbacks; the failure handlers
        /// are empty, so on failure it stays and no rows appear.
        /// </summary>
        void ReadyToShowRank(int currentScore)
        {
            if (!Singleton<CNBRankManager>.Instance.HasShowGuide)
            {
                ShowNoRankUI(currentScore);
                return;
            }
            normalScoreUI.SetActive(false);
            rankScoreUI.SetActive(true);
            // NumberFormat gives the display form of the score here, while the plain panel uses
            // ToString.
            rankScore.text = Singleton<CNBDataMananger>.Instance.NumberFormat(currentScore);

            // very important! no rank score board will left blank!.
            rankScoreBoard.gameObject.SetActive(true);
            Hashtable data = new Hashtable() { {"CNBShowScoreView", false } };
            // Tells listeners, with CNBShowScoreView = false, that the rank score board is now
            // shown.
            NotificationCenter.DefaultCenter.PostNotification(this, "OnRankScoreStatuChange", data);
            RankScoreBoardAnimation(0.3f);
            var loading = GameObject.Instantiate(AssetUtils.GetView("Animation/FennoTroLoadingWidget"), this.rankBg);

            // A score equal to the stored best also goes through the upload path and shows the
            // best-score board.
            if (currentScore >= BelmeRixData.Instance.BestScore)
            {
                RankScoreBoardStatu(true);
                Singleton<CNBRankManager>.Instance.UpdateUserScore(currentScore, (onSuccess) =>
                {
                    // The best score is stored locally only after the server accepts the upload.
                    BelmeRixData.Instance.BestScore = Convert.ToInt32(currentScore);
                    Singleton<CNBRankManager>.Instance.FetchLeaderBoardInfo((success) =>
                    {
                        UnityEngine.Object.Destroy(loading);
                        // last is the rank cached from the previous result and cur is the new
                        // rank; a lower number is better. Example: last 10 and cur 7 is a climb of
                        // three places.
                        int last = Singleton<CNBRankManager>.Instance.CurUserRank;
                        int cur = success.user_rank;

                        // With no climb, or no cached nearby list to animate from, the board is
                        // simply listed and the particle plays after 0.2 s.
                        if (cur >= last || Singleton<CNBRankManager>.Instance.ResultLeaderBoardNearbyList.Count == 0)
                        {
                            OnLeaderBoardRankNotUp(success);
                            this.StartCoroutine(CNBCoroutineUtil.DelayAction(0.2f, () =>
                            {
                                rankUpParticle.Play();
                            }));

                            return;
                        }

                        // memory counts rows added to rankItemContent, so the two index variables
                        // record child positions of the player's new and old rows.
                        int userCurRankIndex = -1;
                        int userLastRankIndex = -1;
                        int memory = 0;
                        Dictionary<int, LeaderBoardTopListInfo> nearbyListDic = new Dictionary<int, LeaderBoardTopListInfo>();
                        string curUserId = string.Empty;
                        // The moving copy of the player's row is parented to the scroll rect
                        // rather than to the content, so it stays put while the list scrolls
                        // underneath it.
                        GameObject curUserAniItem = GameObject.Instantiate(rankItemPrefab, rankScrollRect.transform);
                        foreach (var item in success.nearby_list)
                        {
                            // Unity reports a destroyed Transform as null, so if the view is
                            // closed before the response arrives, row building stops here.
                            if (rankItemContent == null)
                            {
                                return;
                            }
                            // A row is overtaken when its rank lies in (cur, last]. With cur 7 and
                            // last 10, that is ranks 8, 9 and 10.
                            bool increaseRank = item.rank > cur && item.rank <= last;
                            CNBResultRankItem rankItem = GameObject.Instantiate(rankItemPrefab, rankItemContent).GetComponent<CNBResultRankItem>();
                            rankItem.Init(item, cur == item.rank, increaseRank);

                            if (increaseRank)
                            {
                                // An overtaken row first shows its rank minus one, the place it
                                // held before being pushed down. Its animation callback later
                                // relabels the moving copy with that same value.
                                rankItem.RefreshUserRankUI(item.rank -1);
                                OnRankAnimation += () =>
                                {
                                    rankItem.OtherUserItemAnimationListener(curUserAniItem.transform.position.y, () =>
                                    {
                                        curUserAniItem.GetComponent<CNBResultRankItem>().RefreshUserRankUI(rankItem.userInfo.rank -1);
                                    });
                                };
                            }
                            // Rank keys must be unique within nearby_list, or Dictionary.Add
                            // throws.
                            nearbyListDic.Add(item.rank, item);
                            if (cur == item.rank)
                            {
                                curUserId = item.user_id;
                                curUserItemObj = rankItem.gameObject;
                                // The real row is hidden, and the moving copy starts out labelled
                                // with the old rank, last.
                                userCurRankIndex = memory;
                                //真是用户信息预制体
                                rankItem.HideItem();
                                curUserAniItem.GetComponent<CNBResultRankItem>().Init(item, cur == item.rank, increaseRank);
                                curUserAniItem.GetComponent<CNBResultRankItem>().RefreshUserRankUI(last);
                            }
                            if (item.rank == last)
                            {
                                // The old position is the row currently holding rank last.
                                userLastRankIndex = memory;
                            }
                            memory += 1;
                        }
                        // Players from the cached previous list who are missing from the new one
                        // are appended below, so the moving copy has rows to pass. These rows use
                        // their cached rank without subtracting one.
                        foreach (var item in Singleton<CNBRankManager>.Instance.ResultLeaderBoardNearbyList)
                        {
                            if (rankItemContent == null)
                            {
                                return;
                            }
                            if (!nearbyListDic.ContainsKey(item.rank) && curUserId != item.user_id)
                            {
                                bool increaseRank = item.rank > cur && item.rank <= last;
                                CNBResultRankItem rankItem = GameObject.Instantiate(rankItemPrefab, rankItemContent).GetComponent<CNBResultRankItem>();
                                rankItem.Init(item, cur == item.rank, increaseRank);
                                // When no new row holds rank last, the first appended cached row
                                // with rank last - 1 stands in as the old position.
                                if (item.rank == last - 1 && userLastRankIndex == -1)
                                {
                                    userLastRankIndex = memory;
                                }
                                if (increaseRank)
                                {
                                    OnRankAnimation += () =>
                                    {
                                        rankItem.OtherUserItemAnimationListener(curUserAniItem.transform.position.y, () =>
                                        {
                                            curUserAniItem.GetComponent<CNBResultRankItem>().RefreshUserRankUI(rankItem.userInfo.rank);
                                        });
                                    };
                                }
                                memory += 1;
                            }
                        }
                        rankLinesObj.SetActive(true);
                        // userCurRankIndex is -1 if the player is absent from nearby_list, in
                        // which case RankLinesUI changes nothing.
                        RankLinesUI(userCurRankIndex);

                        // Layout is rebuilt first so that setting verticalNormalizedPosition to 0
                        // lands on the real bottom of the newly filled content.
                        Canvas.ForceUpdateCanvases();
                        rankScrollRect.verticalNormalizedPosition = 0f;
                        MoveContentAndItem(curUserAniItem, userCurRankIndex, userLastRankIndex, cur);
                        // The new nearby list and rank replace the cache and are saved, becoming
                        // the baseline for the next result screen.
                        Singleton<CNBRankManager>.Instance.ResultLeaderBoardNearbyList.Clear();
                        Singleton<CNBRankManager>.Instance.ResultLeaderBoardNearbyList.AddRange(success.nearby_list);
                        Singleton<CNBRankManager>.Instance.SaveResultLeaderBoardNearbyList();
                        Singleton<CNBRankManager>.Instance.CurUserRank = cur;
                    }, (onFail) =>
                    {
                    });
                }, (onFail) =>
                {
                });
            }
            else
            {
                RankScoreBoardStatu(false);
                Singleton<CNBRankManager>.Instance.FetchLeaderBoardInfo((onSuccess) =>
                {
                    OnLeaderBoardRankNotUp(onSuccess);
                    UnityEngine.Object.Destroy(loading);
                }, (onFail) =>
                {
                });
            }
        }

        /// <summary>
        /// Builds one sequence: a 0.8 s pause, an optional rise of the moving copy, a scroll of the
        /// list from bottom to top, an optional final rise, then the particle. OnUpdate fires
        /// OnRankAnimation on every frame of the whole sequence, not only during the pause.
        /// </summary>
        void MoveContentAndItem(GameObject curUserAniItem, int userCurRankIndex, int userLastRankIndex, int curUserRank)
        {
            Sequence s = DOTween.Sequence();
            s.AppendInterval(0.8f).OnUpdate(() =>
            {
                if (OnRankAnimation != null)
                {
                    OnRankAnimation();
                }
            });
            // Scroll length in rows. With old index 5 and new index 2 that is 3 rows, scrolled
            // over 1.2 s; if the old index is not below the new one, a fixed 4 is used.
            int count = userLastRankIndex > userCurRankIndex ? userLastRankIndex - userCurRankIndex : 4;
            // Number of rows below the player's old row. The child count includes rows from both
            // loops of ReadyToShowRank.
            int upRankAnimationIndex = rankItemContent.childCount - 1 - userLastRankIndex;
            if (upRankAnimationIndex < 2 && upRankAnimationIndex >= 0)
            {
                // With 0 or 1 rows below, the copy starts under y 1.63 in steps of 0.52: y 0.59
                // for 0 rows and 1.11 for 1 row. Short lists then override this start point.
                curUserAniItem.transform.position = new Vector2(0, 1.63f - 0.52f * (2 - upRankAnimationIndex));
                
                // if rankList`s count < 4, then fix current user item`s poss 
                if (rankItemContent.childCount == 4)
                {
                    // position = position.x, 1.63f -0.52f
                    curUserAniItem.transform.position = new Vector2(0, 1.11f);
                }
                else if (rankItemContent.childCount <= 3)
                {
                    // position = position.x, 1.63f
                    curUserAniItem.transform.position = new Vector2(0, 1.63f);
                }

                // The rise to y 1.63 takes 0.4 s per step, so 0.8 s from 0 rows below and 0.4 s
                // from 1 row below.
                s.Append(curUserAniItem.transform.DOMoveY(1.63f, 0.4f * (2 - upRankAnimationIndex)).SetEase(Ease.Linear));
            }
            else if (userLastRankIndex < 2 && userLastRankIndex >= 0 && curUserRank < 3)
            {
                // When the old row is among the first two and the new rank is below 3, the copy
                // starts above 1.63 instead: y 2.67 for index 0 and 2.15 for index 1.
                curUserAniItem.transform.position = new Vector2(0, 1.63f + 0.52f * (2 - userLastRankIndex));
            }

            // verticalNormalizedPosition goes from 0 (bottom) to 1 (top) at 0.4 s per counted row,
            // on unscaled time.
            s.Append(DOTween.To(() => rankScrollRect.verticalNormalizedPosition, (v) => rankScrollRect.verticalNormalizedPosition = v, 1, 0.4f * count).SetEase(Ease.Linear)).SetEase(Ease.Linear).SetUpdate(true).SetAutoKill(true);

            if (userCurRankIndex < 2 && userCurRankIndex >= 0 && curUserRank < 3)
            {
                // After the scroll, a player now in the first two rows with rank below 3 rises to
                // that row's height, again at 0.4 s per step.
                s.Append(curUserAniItem.transform.DOMoveY(1.63f + 0.52f * (2 - userCurRankIndex), 0.4f * (2 - userCurRankIndex)).SetEase(Ease.Linear));
            }

            s.AppendInterval(0.3f).AppendCallback(() =>
            {
                rankUpParticle.Play();
            });

        }

        void RankScoreBoardAnimation(float delay = 0f)
        {
            // Slides the score board to local y 0 over 0.4 s after the given delay, on unscaled
            // time. The ease is set on the sequence as a whole.
            DOTween.Sequence().AppendInterval(delay).Append(rankScoreBoardTran.DOLocalMoveY(0f, 0.4f)).SetEase(Ease.InOutQuart).SetAutoKill(true).SetUpdate(true);
        }
        /// <summary>
        /// true为最佳分数,false为当前分数
        /// </summary>
        /// <param name="isBestScore"></param>
        void RankScoreBoardStatu(bool isBestScore)
        {
            // The best-score style also re-anchors both texts at the board's centre column. The
            // current-score branch leaves the anchors as they are and only swaps the sprite, label
            // and colours.
            if (isBestScore)
            {
                rankScoreBoard.sprite = CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_best_score_bg");
                rankScoreDes.text = "Best Score";
                rankScoreDes.color = ColorUtil.HexToColor("#fcfed2");
                rankScore.color = Color.white;
                RectTransform desRect = rankScoreDes.GetComponent<RectTransform>();
                desRect.anchorMin = new Vector2(0.5f, 0.438f);
                desRect.anchorMax = new Vector2(0.5f, 0.438f);
                desRect.anchoredPosition = Vector2.zero;

                RectTransform scoreRect = rankScore.GetComponent<RectTransform>();
                scoreRect.anchorMin = new Vector2(0.5f, 0.22f);
                scoreRect.anchorMax = new Vector2(0.5f, 0.22f);
                scoreRect.anchoredPosition = Vector2.zero;
            }
            else
            {
                rankScoreBoard.sprite = CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_score_bg");
                rankScoreDes.text = "Current Score";
                rankScoreDes.color = ColorUtil.HexToColor("#9233b2");
                rankScore.color = ColorUtil.HexToColor("#9233b2");
            }
        }
        
        /// <summary>
        /// Lists the board without a climb animation and refreshes the cached nearby list and rank
        /// used by the next result screen. userCurRankIndex defaults to 2, the row used for a
        /// player outside the top ranks.
        /// </summary>
        void OnLeaderBoardRankNotUp(LeaderBoardAPIOutput onSuccess)
        {
            Singleton<CNBRankManager>.Instance.ResultLeaderBoardNearbyList.Clear();
            int userCurRankIndex = 2;
            // A rank below 3 lists up to five entries from top_list and records the player's row
            // index among them.
            if (onSuccess.user_rank < 3)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (i + 1 > onSuccess.top_list.Count || rankItemContent == null)
                    {
                        break;
                    }
                    var item = onSuccess.top_list[i];
                    CNBResultRankItem rankItem = GameObject.Instantiate(rankItemPrefab, rankItemContent).GetComponent<CNBResultRankItem>();
                    rankItem.Init(item, onSuccess.user_rank == item.rank, false);
                    if (onSuccess.user_rank == item.rank)
                    {
                        userCurRankIndex = i;
                    }
                    // In this branch the cache gets the top entries, and only when the response
                    // also carries a nearby list.
                    if (onSuccess.nearby_list.Count > 0)
                    {
                        Singleton<CNBRankManager>.Instance.ResultLeaderBoardNearbyList.Add(item);
                    }
                }
            }
            else
            {
                // Otherwise every entry of nearby_list is listed and cached as is.
                foreach (var item in onSuccess.nearby_list)
                {
                    if (rankItemContent == null)
                    {
                        return; 
                    }
                    CNBResultRankItem rankItem = GameObject.Instantiate(rankItemPrefab, rankItemContent).GetComponent<CNBResultRankItem>();
                    rankItem.Init(item, onSuccess.user_rank == item.rank, false);
                }
                if (onSuccess.nearby_list.Count > 0)
                {
                    Singleton<CNBRankManager>.Instance.ResultLeaderBoardNearbyList.AddRange(onSuccess.nearby_list);
                }
            }
            rankLinesObj.SetActive(true);
            RankLinesUI(userCurRankIndex);

            Singleton<CNBRankManager>.Instance.SaveResultLeaderBoardNearbyList();
            Singleton<CNBRankManager>.Instance.CurUserRank = onSuccess.user_rank;
        }

        /// <summary>
        /// Chooses which of the first four rankLines objects are visible for the player's row index
        /// 0, 1 or 2; any other index leaves them unchanged. rankLines needs at least four elements
        /// for these cases.
        /// </summary>
        void RankLinesUI(int userCurRankIndex)
        {
            switch (userCurRankIndex)
            {
                case 0:
                    rankLines[0].SetActive(false);
                    rankLines[1].SetActive(true);
                    rankLines[2].SetActive(true);
                    rankLines[3].SetActive(true);
                    break;
                case 1:
                    rankLines[0].SetActive(false);
                    rankLines[1].SetActive(false);
                    rankLines[2].SetActive(true);
                    rankLines[3].SetActive(true);
                    break;
                case 2:
                    rankLines[0].SetActive(true);
                    rankLines[1].SetActive(false);
                    rankLines[2].SetActive(false);
                    rankLines[3].SetActive(true);
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
