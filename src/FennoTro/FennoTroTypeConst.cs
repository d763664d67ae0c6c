/*
 * Central table of path strings for views, view parts and animation prefabs; a value with a slash
 * prefix sits in a subfolder such as HomeView, StoreView or DailyReward. Because the members are
 * const, their values are compiled into every caller, so a change reaches other assemblies only
 * when those are rebuilt.
 */
using UnityEngine;

namespace FennoTro
{
    public class FennoTroTypeConst
    {
        /// <summary>
        /// CNBHomeView, CNBHomeViewBottom and CNBHomeViewTop all live under HomeView/, so moving
        /// that folder means changing all three.
        /// </summary>
        public const string CNBHomeView = "HomeView/CNBHomeView";

        public const string BelmeRixView = "BelmeRixView";

        public const string CNBCannonStoreView = "StoreView/CNBCannonStoreView";
        public const string CNBUserPackageView = "CNBUserPackageView";
        
        /// <summary>
        /// The name differs from the value: this constant points to CNBLevelUpView.
        /// </summary>
        public const string CNBCompleteLevelView = "CNBLevelUpView";
        public const string CNBOfflineCoinView = "CNBOfflineCoinView";
        
        /// <summary>
        /// Despite its name, this constant points to the map store view under StoreView.
        /// </summary>
        public const string CNBMapSkinView = "StoreView/CNBMapStoreView";

        public const string CNBContinueView = "CNBContinueView";
        
        /// <summary>
        /// Points to BelmeRixOverResultView, not to a name starting with CNB.
        /// </summary>
        public const string CNBResultView = "BelmeRixOverResultView";
        
        public const string CNBScoreView = "CNBScoreView";

        public const string CNBSettingView = "CNBSettingView";
        public const string CNBUnlockMapView = "CNBUnlockMapView";
        public const string CNBUnlockTipView = "CNBUnlockTipView";

        public const string CNBHomeViewBottom = "HomeView/CNBMainBottomContainer";

        public const string CNBHomeViewTop = "HomeView/TopContainer";

        /// <summary>
        /// The play-game guide uses the plain CNBGuideView path.
        /// </summary>
        public const string CNBPlayGameGuideView = "CNBGuideView";
        public const string CNBUpgradeGuideView = "CNBUpgradeGuideView";
        public const string CNBSpinGuideView = "CNBSpinGuideView";

        public const string BelmeRixResultBonusView = "BelmeRixResultBonusView";
        
        public const string CNBConfirmRewardView = "CNBConfirmRewardView";

        public const string CNBDoubleStatuView = "CNBDoubleStatuView";
		public const string CNBDiamondStoreView = "StoreView/CNBDiamondStoreView";

		public const string CNBInternetLoadingView = "CNBInternetLoadingView";

        public const string CNBDailyRewardView = "DailyReward/CNBDailyRewardView";

        public const string CNBDailyTasksView = "DailyTasks/CNBDailyTasksView";

        public const string CNBDailyTasksTip = "DailyTasks/CNBDailyTasksTip";

        public const string CNBDailyRewardBoxReward = "DailyReward/CNBDailyRewardBoxReward";
		
		public const string CNBMaskView = "CNBMaskView";
		
		public const string CNBStoreView = "StoreView/CNBStoreView";

		public const string CNBSubscribeVIPView = "VIP/CNBSubscribeVIPView";
		public const string CNBVIPRewardView = "VIP/CNBVIPRewardView";
		
        public const string CNBPauseView = "CNBPauseView";
       
		public const string CNBCannonGuideView = "CNBCannonGuideView";
		
        public const string CNBRankView = "Rank/CNBRankView";
        
        public const string CNBRankGuideView = "Rank/CNBRankGuideView";
        
        public const string CNBLeaveGameView = "CNBLeaveGameView";
        
        public const string CNBPlaneGuideView = "CNBPlaneGuideView";

        /// <summary>
        /// The value is ResultProcess/CNBResultProcess, without the Pre suffix that the constant's
        /// name carries.
        /// </summary>
        public const string CNBResultProcessPre = "ResultProcess/CNBResultProcess";
        /// <summary>
        /// This entry and those below sit under Animation/, apart from the view paths above.
        /// </summary>
        public const string CNBBtnFlashAnimation = "Animation/BtnFlashAnimation";
        public const string CNBBtnFlashNoScaleAnimation = "Animation/BtnFlashNoScaleAnimation";
        public const string CNBUpgradeTagFlash = "Animation/upgradeTagFlash";
        public const string CNBUpgradeTagPoint = "Animation/upgradeTagPoint";
        public const string FennoTroLoadingWidget = "Animation/FennoTroLoadingWidget";
    }
}
