/*
 * Keeps the in-game score panel in step with the game controller and level data through
 * NotificationCenter messages. Start registers this object for seven notifications, then calls
 * four handlers once so the score, progress bar, level labels and score color show current values
 * before any message arrives; OnDestroy removes the same seven. Progress updates resize the bar
 * with a tween and, when it is full, play an animation that lights the next-level badge;
 * OnCompleteLevel then resets the bar and badge for the new level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CNBData;

namespace FennoTro
{
    public class CNBScoreView : MonoBehaviour
    {

        #region UI

        [SerializeField] private Text score;
        [SerializeField] private Text curLevel;
        [SerializeField] private Text nextLevel;
        [SerializeField] private Image nextLevelImg;
        [SerializeField] private RectTransform process;
        [SerializeField] private RectTransform lines;
        [SerializeField] private Image flash;

        #endregion

        /// <summary>
        /// Sprite names from the "MainView" set: the lit badge shown once the bar fills, and the
        /// dimmed badge put back on each new level.
        /// </summary>
        public const string CNB_Score_Process_Icon = "cnb_process_icon";
        public const string CNB_Score_Process_Icon_Unable = "cnb_process_icon_unable";
        private const string CompleteLevelTextColor = "#FFFFE9FF";
        private const string CompleteLevelTextOutLineColor = "#D85C00FF";
        private const string NotCompleteLevelTextOutLineColor = "#5B5A5AFF";

        #region Data

        /// <summary>
        /// The bar's width is the progress fraction times processSizeX; its height stays
        /// processSizeY.
        /// </summary>
        private float processSizeX = 630.0f;
        private float processSizeY = 36.0f;
        private Transform _transform;

        #endregion

        #region LifeCycle


        public const string CNBShowScoreView = "CNBShowScoreView";

        // Use this for initialization
        void Start()
        {
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRix.BelmeRixNotificationConst.OnGameOver);
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRix.BelmeRixNotificationConst.OnGamingScoreChange);
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRix.BelmeRixNotificationConst.OnUpGradeProcessChange);
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRix.BelmeRixNotificationConst.OnGameContinue);
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRix.BelmeRixNotificationConst.OnCompleteLevel);
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRix.BelmeRixNotificationConst.OnCannonSkinChange);

            NotificationCenter.DefaultCenter.AddObserver(this, "OnRankScoreStatuChange");

            // Sets the labels and bar from stored state before the first notification arrives.
            OnGamingScoreChange();
            OnUpGradeProcessChange();
            OnCompleteLevel();
            OnCannonSkinChange();

            _transform = this.transform;
        }

        private void OnDestroy()
        {
            // Mirrors each registration in Start so the notification center stops calling this
            // object once it is destroyed.
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRix.BelmeRixNotificationConst.OnGameOver);
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRix.BelmeRixNotificationConst.OnGamingScoreChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRix.BelmeRixNotificationConst.OnUpGradeProcessChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRix.BelmeRixNotificationConst.OnGameContinue);
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRix.BelmeRixNotificationConst.OnCompleteLevel);
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRix.BelmeRixNotificationConst.OnCannonSkinChange);

            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnRankScoreStatuChange");
        }

        #endregion

        #region Action

        public void OnGameOver()
        {
            WindowManager.ShowView("BelmeRixOverResultView", WindowManager.NormalWindowDistance);
        }

        public void OnGameContinue(NotificationCenter.Notification notification)
        {
            var go = WindowManager.ShowView("CNBContinueView", WindowManager.NormalWindowDistance);
            var view = go.GetComponent<CNBContinueView>();

            System.Collections.Hashtable data = notification.data;

            if(data != null)
            {
                // If both keys are present, only the revival count is used; the VIP window opens
                // only when the count is absent.
                if(data.ContainsKey("CNBRevivalTimes"))
                {
                    view.SetViewUI(System.Convert.ToInt32(data["CNBRevivalTimes"]));
                }
                else if(data.ContainsKey("CNBShowVipWindowInDead"))
                {
                    view.ShowVipWindow();
                }
            }
        }

        public void OnGamingScoreChange()
        {
            score.text = System.Convert.ToInt32(MonoSingleton<BelmeRix.BelmeRixController>.Instance.CurScore).ToString();
        }

        public void OnUpGradeProcessChange()
        {
            var p = MonoSingleton<BelmeRix.BelmeRixController>.Instance.CurUpGradeProcess;
            // Tweens the bar width over 0.2 s; for example p = 0.5 gives 0.5 * 630 = 315, and p =
            // 1 gives the full 630.
            process.DOSizeDelta(new Vector2(p * processSizeX, processSizeY), 0.2f);

            // Any value within 0.01 of 1 counts as full, so floating-point drift still starts the
            // level-up animation.
            if(System.Math.Abs(1f - p) < 0.01f)
            {
                DoLevelUpIconAnimation();
            }
        }

        public void OnCompleteLevel()
        {
            curLevel.text = MonoSingleton<CNBData.BelmeRixData>.Instance.GameLevel.ToString();
            nextLevel.text = (MonoSingleton<CNBData.BelmeRixData>.Instance.GameLevel + 1).ToString();
            // Snaps the bar to zero width with no tween, and restores the dimmed badge, white
            // label and grey outline that DoLevelUpIconAnimation replaced.
            process.sizeDelta = new Vector2(0.0f, processSizeY);

            nextLevelImg.sprite = ZalleZa.CNBSpriteLoadHelper.LoadSprite("MainView", CNB_Score_Process_Icon_Unable);
            nextLevel.color = Color.white;
            nextLevel.GetComponent<Outline>().effectColor = ColorUtil.HexToColor(NotCompleteLevelTextOutLineColor);
        }

        private void DoLevelUpIconAnimation()
        {
            // Timeline: the lines slide to x = 100 over 0.55 s. At 0.23 s the flash fades up to
            // 0.9 and the badge switches to its lit look. From 0.36 s the flash fades out, ending
            // at 0.66 s. The appended zero-length move then snaps the lines back to x = -115.
            var seq = DOTween.Sequence();
            seq.Append(lines.DOLocalMoveX(100, 0.55f));
            seq.Insert(0.23f, flash.DOFade(0.9f, 0.1f));
            seq.Insert(0.36f, flash.DOFade(0.0f, 0.3f));
            seq.InsertCallback(0.23f, () => {
                nextLevelImg.sprite = ZalleZa.CNBSpriteLoadHelper.LoadSprite("MainView", CNB_Score_Process_Icon);
                nextLevel.color = ColorUtil.HexToColor(CompleteLevelTextColor);
                nextLevel.GetComponent<Outline>().effectColor = ColorUtil.HexToColor(CompleteLevelTextOutLineColor);
            });
            seq.Append(lines.DOLocalMoveX(-115, 0));
            seq.SetAutoKill(true);
            // Runs on unscaled time, so it still plays when Time.timeScale is zero.
            seq.SetUpdate(true);
            seq.SetEase(Ease.Linear);
        }

        #endregion

        public void OnCannonSkinChange()
        {
            // White score text on a black map background, dark grey otherwise, so the score stays
            // readable.
            if (Singleton<CNBSkinManager>.Instance.BGIsBlack(Singleton<CNBData.CNBDataMananger>.Instance.CurrentMapSkinID))
            {
                score.color = Color.white;
            }
            else
            {
                score.color = ColorUtil.HexToColor("#444444FF");
            }
        }

        public void OnRankScoreStatuChange(NotificationCenter.Notification notification)
        {
            Hashtable data = notification.data;
            if (data == null)
            {
                return;
            }
            if (data.ContainsKey(CNBShowScoreView))
            {
                bool show = (bool)data[CNBShowScoreView];
                // Slides to local y 0 to show and 300 to hide over 0.3 s, on unscaled time;
                // _transform is set in Start.
                _transform.DOLocalMoveY(show ? 0 : 300, 0.3f).SetAutoKill(true).SetUpdate(true);
            }
        }
    }
}
