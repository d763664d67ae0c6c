/*
 * Draws one day tile of the daily reward strip. RefreshUI picks the icon base name and count text
 * from the reward type, adds a day tier digit for coins and diamonds, then hands the status to
 * UpdateStatu, which chooses sprite suffix, label, colors and sizes and applies them through
 * OnChangeStatu. rewardIconPath and curDay stay in fields so UpdateStatu can be called again on
 * its own, as CNBDailyRewardView does after a claim.
 */
namespace FennoTro
{
    using CNBData;
    using ZalleZa;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class CNBDailyRewardItem : MonoBehaviour
    {
        private const string BackgroundPath = "cnb_reward_bg";
        private const string SelectBgPath = "cnb_current_reward_bg";
        private const string FramePath = "cnb_reward_frame";
        private const string CurFramePath = "cnb_current_reward_frame";
        /// <summary>
        /// Public so CNBDailyRewardView can copy the current tile's icon and parent the click
        /// effect to it; assigned in Init.
        /// </summary>
        [HideInInspector]
        public Image rewardIcon;
        private Image background;
        private Image frame;
        private Text dayNum;
        [HideInInspector]
        public Text rewardCount;
        private GameObject star;
        private RectTransform container;
        private int rewardIconIndex;
        private int curDay = 1;
        /// <summary>
        /// Icon sprite name without the status suffix; UpdateStatu appends "_got" or "_cur" to it.
        /// </summary>
        private string rewardIconPath;
        private int rewardFontSize = 24;
        private int selectRewardFontSize = 30;
        /// <summary>
        /// The current tile is drawn larger: container 176 x 183 and icon 161 x 161 shifted 10
        /// down, against 145 x 145 for both on other tiles.
        /// </summary>
        private Vector2 currentRewardSize = new Vector2(176f, 183f);
        private Vector2 rewardSize = new Vector2(145f, 145f);
        private Vector2 curIconSize = new Vector2(161f, 161f);
        private Vector2 curIconPos = new Vector2(0f, -10f);
        private Vector2 textSelectSize = new Vector2(60f, 48f);
        private Vector2 textSize = new Vector2(50f, 48f);
        private Dictionary<string, GameObject> _allObjects;

        private void Init()
        {
            this._allObjects = GameUIUtils.CollectAllGameObjects(base.gameObject);
            this.rewardIcon = this._allObjects["RewardIcon"].GetComponent<Image>();
            this.background = this._allObjects["Background"].GetComponent<Image>();
            this.frame = this._allObjects["Frame"].GetComponent<Image>();
            this.rewardCount = this._allObjects["RewardCount"].GetComponent<Text>();
            this.dayNum = this._allObjects["DayNum"].GetComponent<Text>();
            this.star = this._allObjects["star"];
            this.container = this._allObjects["Container"].GetComponent<RectTransform>();
        }

        public void RefreshUI(CNBDailyRewardItemModel model, DailyRewardStatus status, int day)
        {
            this.Init();
            this.curDay = day;
            switch (model.Type)
            {
                case DailyRewardType.Coin:
                    this.rewardIconPath = "cnb_dr_reward_coins";
                    // Coin count comes from DailyRewardCoinCount applied to RewardCount, while the
                    // diamond count below is RewardCount truncated, so 12.9 shows 12.
                    this.rewardCount.text = Singleton<CNBDataMananger>.Instance.NumberFormat(MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardCoinCount(model.RewardCount), true);
                    break;

                case DailyRewardType.Diamond:
                    this.rewardIconPath = "cnb_dr_reward_diamonds";
                    this.rewardCount.text = Singleton<CNBDataMananger>.Instance.NumberFormat((int) model.RewardCount, true);
                    break;

                case DailyRewardType.Box:
                    this.rewardIconPath = "cnb_dr_reward_chest";
                    // Box tiles show a fixed label and get no tier digit below.
                    this.rewardCount.text = " chest ";
                    break;
            }
            // Tier digit from the day: 1 to 5 give 1, 6 to 10 give 2, above 10 gives 3, so a day 7
            // coin tile uses "cnb_dr_reward_coins2"; days of 0 or less also give 1.
            if (model.Type != DailyRewardType.Box)
            {
                if (this.curDay > 10)
                {
                    this.rewardIconIndex = 3;
                }
                else if (this.curDay > 5)
                {
                    this.rewardIconIndex = 2;
                }
                else
                {
                    this.rewardIconIndex = 1;
                }
                this.rewardIconPath = this.rewardIconPath + this.rewardIconIndex;
            }
            this.UpdateStatu(status);
        }

        /// <summary>
        /// The sprite loaded is rewardIconPath plus "_got", "_cur" or nothing; only HasGot hides
        /// the star, other statuses leave it as it is.
        /// </summary>
        public void UpdateStatu(DailyRewardStatus status)
        {
            switch (status)
            {
                case DailyRewardStatus.HasGot:
                    this.OnChangeStatu("Claimed", ColorUtil.HexToColor("#78c3fe"), CNBSpriteLoadHelper.LoadSprite("DailyReward", this.rewardIconPath + "_got"), CNBSpriteLoadHelper.LoadSprite("DailyReward", "cnb_reward_bg"), CNBSpriteLoadHelper.LoadSprite("DailyReward", "cnb_reward_frame"), this.rewardFontSize, this.rewardSize, Vector2.zero, this.rewardSize, ColorUtil.HexToColor("#6dbbf9ff"), this.textSize);
                    this.star.SetActive(false);
                    break;

                case DailyRewardStatus.CurReward:
                    // Today uses the selected background and frame, font size 30 instead of 24 and
                    // the larger sizes.
                    this.OnChangeStatu("Today", Color.white, CNBSpriteLoadHelper.LoadSprite("DailyReward", this.rewardIconPath + "_cur"), CNBSpriteLoadHelper.LoadSprite("DailyReward", "cnb_current_reward_bg"), CNBSpriteLoadHelper.LoadSprite("DailyReward", "cnb_current_reward_frame"), this.selectRewardFontSize, this.curIconSize, this.curIconPos, this.currentRewardSize, ColorUtil.HexToColor("#e89202ff"), this.textSelectSize);
                    break;

                case DailyRewardStatus.willGet:
                    this.OnChangeStatu("Day " + this.curDay, ColorUtil.HexToColor("#78c3fe"), CNBSpriteLoadHelper.LoadSprite("DailyReward", this.rewardIconPath), CNBSpriteLoadHelper.LoadSprite("DailyReward", "cnb_reward_bg"), CNBSpriteLoadHelper.LoadSprite("DailyReward", "cnb_reward_frame"), this.rewardFontSize, this.rewardSize, Vector2.zero, this.rewardSize, Color.white, this.textSize);
                    break;
            }
        }

        /// <summary>
        /// Applies one status style to every part of the tile; resizeTextMaxSize gets the same size
        /// so best-fit text never grows past it.
        /// </summary>
        private void OnChangeStatu(string day, Color dayNumColor, Sprite icon, Sprite bgSprite, Sprite frameSprite, int fontSize, Vector2 iconSize, Vector2 iconPos, Vector2 containerSize, Color fontColor, Vector2 textSize)
        {
            this.dayNum.text = day;
            this.dayNum.color = dayNumColor;
            this.rewardIcon.sprite = icon;
            this.background.sprite = bgSprite;
            this.rewardCount.fontSize = fontSize;
            this.rewardCount.resizeTextMaxSize = fontSize;
            this.rewardCount.color = fontColor;
            this.rewardCount.GetComponent<RectTransform>().sizeDelta = textSize;
            this.frame.sprite = frameSprite;
            this.rewardIcon.GetComponent<RectTransform>().sizeDelta = iconSize;
            // A Vector2 assigned to localPosition sets z to 0.
            this.rewardIcon.transform.localPosition = iconPos;
            this.container.sizeDelta = containerSize;
        }
    }
}
