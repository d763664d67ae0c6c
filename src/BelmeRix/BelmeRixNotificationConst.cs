/*
 * Holds the event-name strings that game systems use to announce state changes, such as game start
 * and end, score, skin and level changes, remote config and daily rewards.
 */
namespace BelmeRix
{
    /// <summary>
    /// Most names are static readonly and are read at run time. A few are const, which makes them
    /// compile-time constants: they can serve as switch case labels or attribute arguments, and
    /// their values are copied into any code that refers to them.
    /// </summary>
    public class BelmeRixNotificationConst
    {
        public static readonly string OnGameOver = "OnGameOver";

        public static readonly string OnGameStart = "OnGameStart";

        public static readonly string OnGameContinue = "OnGameContinue";

        public static readonly string OnGamingScoreChange = "OnGamingScoreChange";

        public static readonly string OnUpGradeProcessChange = "OnUpGradeProcessChange";

        public static readonly string OnCannonSkinChange = "OnCannonSkinChange";

        public static readonly string OnMapSkinChange = "OnMapSkinChange";

        public static readonly string OnLevelUpGrade = "OnLevelUpGrade";

        public const string OnCannonPropertyUpgrade = "OnCannonPropertyUpgrade";

        public static readonly string OnCompleteLevel = "OnCompleteLevel";

        public static readonly string RefreshUIAfterNewMap = "RefreshUIAfterNewMap";

        public static readonly string OnBackToMainUI = "OnBackToMainUI";

        public const string OnGetRemoteConfig = "OnGetRemoteConfig";

        public static readonly string OnUnlockNewCannon = "OnUnlockNewCannon";

        public const string ShowDailyReward = "ShowDailyReward";

        public const string ShowDailyTasks = "ShowDailyTasks";

        public const string OnLoadingProgressChange = "OnLoadingProgressChange";

        public static readonly string OnBulletSkinChange = "OnBulletSkinChange";

        public static readonly string OnUserPackageShowStateChange = "OnUserPackageShowStateChange";

        public static readonly string OnUserPackageColorChange = "OnUserPackageColorChange";

        public const string OnRankScoreStatuChange = "OnRankScoreStatuChange";

        public const string OnEnterCannonStore = "OnEnterCannonStore";
    }
}
