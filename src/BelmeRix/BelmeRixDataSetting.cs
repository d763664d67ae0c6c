/*
 * Holds the game's fixed tuning values and the level-dependent tables that drive scoring, coin and
 * gem drops, brick launch chances and end-of-game reward multiples, all as shared static state.
 * Init must run first: it sizes the screen border, loads every config table through the
 * resource-path adjuster and then calls PreLoadDataStartLevel. That method reads the current level
 * and fail count to build the per-level subsets and difficulty values that the query methods rely
 * on. The query methods combine those tables with the player's fire speed, fire power, coin
 * property and random draws to return scores, drop counts, launch decisions and multiples.
 */
using System;
using System.Collections.Generic;
using CNBData;
using ZennoMex;
using FennoTro;
using UnityEngine;
using ZalleZa;

namespace BelmeRix
{
    /// <summary>
    /// 游戏参数设置.
    /// 时间为s
    /// 坐标和距离以cm为单位
    /// </summary>
    public static class BelmeRixDataSetting
    {
        /// <summary>
        /// 子弹向上初始运动速度
        /// </summary>
        public static readonly float BulletMoveUpSpeed = 80f;
        /// <summary>
        /// 子弹初始射速
        /// </summary>
        public static readonly float BaseBulletFireSpeed = 1;
        /// <summary>
        /// 子弹初始攻速
        /// </summary>
        public static readonly float BaseBulletFirePower = 1;
        /// <summary>
        /// 子弹飞行线路分割速度
        /// </summary>
        public static readonly float BulletLaunchSplitLinesFireSpeed = 20;
        /// <summary>
        /// 自定义帧时间
        /// </summary>
        public static readonly float BulletLaunchFixedFrameBaseTime = 0.0173f;
        /// <summary>
        /// 砖块变小比例
        /// </summary>
        public static readonly float SmallScale = 0.97f;
        /// <summary>
        /// 砖块变大比例
        /// </summary>
        public static readonly float BigScale = 1.03f;
        /// <summary>
        /// 砖块初始发射速度
        /// </summary>
        public static readonly Vector2 BrickInitialLaunchSpeed = new Vector2(8, 0);
        /// <summary>
        /// 砖块分裂时的初始角度
        /// </summary>
        public static readonly List<float> BrickSplitInitialAngle = new List<float>() { 60f, 70f, 72f };
        /// <summary>
        /// 小砖块在整个生命周期内，角速度的变化
        /// </summary>
        public static readonly float BrickAllLifeAngleVelocity = 28f;
        /// <summary>
        /// 砖块分裂时的初始速度 
        /// 速度=（砖块尺寸+间距）/水平上升时间
        /// </summary>
        public static readonly List<float> BrickSplitInitialSpeed = new List<float>()
    {
      16.877178f,
      20.376781f,
      21.670230f
    };
        /// <summary>
        ///砖块反弹速度
        /// </summary>
        public static readonly List<Vector2> BrickBouncingSpeed = new List<Vector2>()
    {
      new Vector2(8.15f,21f),
      new Vector2(8.15f,24f),
      new Vector2(8.15f,27f),
      new Vector2(8.15f,30f)
    };
        /// <summary>
        /// 砖块重力
        /// </summary>
        public static readonly List<float> BrickFallDownGravityScale = new List<float>()
    {
      4.913611f,
      5.3039484f,
      5.640625f,
      5.933596f
    };

        /// <summary>
        /// 小砖块水平初始运动时长
        /// 运动时长=（最大尺寸+间距）/砖块水平初始速度
        /// </summary>
        public static readonly List<float> BrickInitialTranslationTime = new List<float>()
    {
      0.42f,
      0.9f,
      1.32f,
      1.8f
    };
        /// <summary>
        /// 砖块碰撞砖块变化时间
        /// </summary>
        public static readonly float HitBrickChangeSizeTime = 0.03f;
        /// <summary>
        /// 砖块碰撞砖块变化大小
        /// </summary>
        public static readonly float HitBrickChangeSize = 1.05f;
        /// <summary>
        /// <para>计算砖块高度相关参数集合</para>
        /// <para>Item0:砖块运动高度1， Item1：砖块运动高度2</para>
        /// </summary>
        public static readonly List<float> BrickLaunchHeightList = new List<float>() { 0.6f, 0.8f };
        /// <summary>
        /// 砖块尺寸集合
        /// </summary>
        public static readonly List<float> BrickSizeList = new List<float>() { 130f, 200f, 300f, 400f };

        /// <summary>
        /// Default wait, in seconds, used until PreLoadDataStartLevel finds a fail-count row
        /// covering the current fail count; that row's value then replaces it and stays until
        /// another matching row is applied.
        /// </summary>
        public static float BrickLaunchWaitForSecondsForLast = 3;

        /// <summary>
        /// Same rule as the field above: this default is overwritten by the matching fail-count
        /// difficulty row and is not reset when no row matches.
        /// </summary>
        public static float BrickLaunchWaitForSecondsForLastBrickCrash = 2;

        /// <summary>
        /// 硬币初始生成速度
        /// </summary>
        public static readonly Vector2 CoinCollectionInitialLaunchSpeed = new Vector2(13f, 40 / Mathf.Tan(Mathf.PI / 3));
        /// <summary>
        /// 硬币反弹速度
        /// </summary>
        public static readonly List<Vector2> CoinCollectionBouncingSpeed = new List<Vector2>()
    {
      new Vector2(20f,30),
      new Vector2(10f,20)
    };

        /// <summary>
        /// 金币反弹速度百分比X
        /// </summary>
        public static readonly List<float> CoinCollectionBouncingSpeedPercentX = new List<float>()
    {
     0.9f,
     0.8f,
     0.7f,
     0.6f,
     0.5f
    };

        /// <summary>
        /// 金币反弹速度百分比Y
        /// </summary>
        public static readonly List<float> CoinCollectionBouncingSpeedPercentY = new List<float>()
    {
      0.4f,
      0.5f,
      0.5f,
      0.2f,
      0.2f
    };

        /// <summary>
        /// 最大碰撞次数
        /// </summary>
        public static readonly int CoinCollectionMaxBouncingTimes = 5;
        /// <summary>
        /// 退出时间浮动判断
        /// </summary>
        public static readonly float CoinCollectionExitTime = 5;
        /// <summary>
        /// 硬币初始化重力
        /// </summary>
        public static readonly float CoinCollectionFallDownGravityScale = 8f;



        /// <summary>
        /// 对弹道上有子弹数量进行阶段划分
        /// </summary>
        private static List<DALTALINSingleBrickScoreStageCountModel> SingleBrickScoreStageCountConfig;

        /// <summary>
        /// 单块砖块得分，其与关卡挂钩，并随逻辑优化调整
        /// 等级1区间为[0,2]，等级2区间为[3,7]，等级3区间为[8,15],等级4区间为[16,+无穷]
        /// </summary>
        private static Dictionary<int, DALTALINSingleBrickScoreLevelParameterModel> SingleBrickScoreStageLevelParameterCountConfig;

        /// <summary>
        /// 当前关卡下Stage区间参数
        /// </summary>
        private static DALTALINSingleBrickScoreLevelParameterModel CurLevelSingleBrickScoreStageLevelParameterCountConfig;

        /// <summary>
        /// 当前阶段等级难度系数
        /// </summary>
        public static float CurLevelDegreeOfDifficulty = 1;

        /// <summary>
        /// 砖块发射时机阶段配置
        /// </summary>
        private static List<CNBBrickLaunchOpportunityStageCountModel> BrickLaunchOpportunityStageCountConfig;

        /// <summary>
        /// 砖块分解后每颗小砖块砖块压死砖块的概率配置 <关卡数<=100>
        /// </summary>
        private static Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel> BrickLaunchOpportunityAfterCrashBrickAppearDensityConfig;

        /// <summary>
        /// 砖块分解后每颗小砖块砖块压死砖块的概率配置 <关卡数>100>
        /// </summary>
        private static Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel> BrickLaunchOpportunityAfterCrashBrickAppearDensityAfter100Config;

        /// <summary>
        /// 砖块分解后每颗小砖块砖块未压死砖块倒计时继续的概率配置  <关卡数<=100>
        /// </summary>
        private static Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel> BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig;

        /// <summary>
        /// 砖块分解后每颗小砖块砖块未压死砖块倒计时继续的概率配置  <关卡数>100>
        /// </summary>
        private static Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel> BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityAfter100Config;

        /// <summary>
        /// 对砖块分解后出现硬币阶段划分
        /// </summary>
        private static List<CNBBrickSplitDropCoinStageDensityModel> DropCoinStageDensityConfig;

        /// <summary>
        /// Per-stage gem drop probability rows loaded in Init, matched by percent range in
        /// GetBrickSplitDropGemByPercent.
        /// </summary>
        private static List<DALTALINBrickSplitDropGemStageProbabilityModel> DropGemStageProbabilityConfig;

        /// <summary>
        /// Every drop type row, coins and gems together, keyed by ID; the source the two filtered
        /// dictionaries below are built from.
        /// </summary>
        private static Dictionary<int, CNBBrickSplitDropCoinTypeModel> DropCoinTypeConfig;

        /// <summary>
        /// Coin rows unlocked at the current level, rebuilt in place by FilterRequirementDropType;
        /// their IDs select a density column in GetDropCoinTypeCurStageDensity.
        /// </summary>
        private static Dictionary<int, CNBBrickSplitDropCoinTypeModel> MeetRequirementsDropCoinTypeModels;

        /// <summary>
        /// Gem rows unlocked at the current level, rebuilt the same way; their IDs (101 to 104)
        /// select a probability column.
        /// </summary>
        private static Dictionary<int, CNBBrickSplitDropCoinTypeModel> MeetRequirementsDropGemTypeModels;

        /// <summary>
        /// Extra gem chance added per coin level, so coin level 50 adds 50 × 0.0001 = 0.005 to
        /// every gem type's probability.
        /// </summary>
        private static readonly float DropGemsAddstionProbability = 0.0001f;

        /// <summary>
        /// Difficulty rows keyed by a fail-count range; PreLoadDataStartLevel copies wait times and
        /// the difficulty factor from the row whose range holds the current fail count.
        /// </summary>
        private static List<DALTALINCurFailTimesLevelDifficultyDynamicChangeModel> CurFailTimesLevelDifficultyDynamicChangeConfig;

        /// <summary>
        /// Reward multiple rows keyed by level range; FilterRequirementGameResultMultiple picks one
        /// into the field below.
        /// </summary>
        private static List<BelmeRixResultRewardMultipleTypeModel> GameResultRewardMultipleTypeConfig;

        /// <summary>
        /// Row chosen for the current level; stays null until a row matches, and keeps its previous
        /// value if a later filter finds no match.
        /// </summary>
        private static BelmeRixResultRewardMultipleTypeModel MeetRequirementsGameResultRewardMultipleType;

        /// <summary>
        /// 复活次数
        /// </summary>
        public static readonly int MaxGameRevivalTimes = 1;

        /// <summary>
        /// 复活后炮车无敌状态区时长
        /// </summary>
        public static readonly float AfterGameRevivalGunCarriageInvincibleTime = 4f;

        /// <summary>
        /// 炮车碰撞砖块后的颜色变化区间时长
        /// </summary>
        public static readonly float AfterBrickHitGunCarriageColorTwinkleTime = 1.8f;

        /// <summary>
        /// 炮车碰撞砖块后变回前的颜色
        /// </summary>
        public static readonly Color AfterBrickHitGunCarriageNormalColor = Color.white;

        /// <summary>
        /// 炮车碰撞砖块后颜色变更为
        /// </summary>
        public static readonly Color AfterBrickHitGunCarriageChangeColor = ColorUtil.HexToColor("#D73C41E1");

        /// <summary>
        /// 炮车引导次数限制
        /// </summary>
        public static readonly int GuideLimitTimes = 2;

        /// <summary>
        /// 炮车引导触发探测距离
        /// </summary>
        public static readonly float GuideBrickGunCarriageTriggerDistance = 150;

        public static readonly float ResultBonusTriggerPercent = 0.2f;

        /// <summary>
        /// Screen size in design units, set once in Init.
        /// </summary>
        public static Vector2 ScreenBorderSize;

        /// <summary>
        /// Per-level brick count rows loaded in Init from the adjusted resource path.
        /// </summary>
        public static Dictionary<int, DALTALINLevelBrickCountControllModel> LevelBrickCountControllDic;

        /// <summary>
        /// Loads all tables and must run before any query method, since they index these fields
        /// without null checks except the score stage list.
        /// </summary>
        public static void Init()
        {
            // Ratio of real screen height to design height, used to express the screen width in
            // design units.
            var screenScale = Screen.height / WindowManager.GetDesignResolution().y;
            // Height is kept at the design height and width is divided by the same ratio, so the
            // border keeps the device's aspect ratio.
            ScreenBorderSize = new Vector2(Screen.width / screenScale, WindowManager.GetDesignResolution().y);
            // Every table is loaded through AdjustResourcePath, so the path passed in is rewritten
            // by the group manager before loading.
            LevelBrickCountControllDic = DALTALINLevelBrickCountControllModel.GetLevelBrickCountControllModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBLevelBricksConfig"));

            // Stage rows splitting brick progress into percent ranges for scoring.
            SingleBrickScoreStageCountConfig = DALTALINSingleBrickScoreStageCountModel.GetSingleBrickScoreStageCountConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBSingleBrickScoreStageCountConfig"));
            // Score parameters keyed by level; PreLoadDataStartLevel takes the current level's
            // entry.
            SingleBrickScoreStageLevelParameterCountConfig = DALTALINSingleBrickScoreLevelParameterModel.GetSingleBrickScoreLevelParameterConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBSingleBrickScoreLevelParameterConfig"));

            // Coin density rows per progress stage.
            DropCoinStageDensityConfig = CNBBrickSplitDropCoinStageDensityModel.GetBrickSplitDropCoinStageDensityConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBBrickSplitDropCoinStageDensityConfig"));
            // Gem probability rows per progress stage.
            DropGemStageProbabilityConfig = DALTALINBrickSplitDropGemStageProbabilityModel.GetBrickSplitDropGemStageProbabilityConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBBrickSplitDropGemStageProbabilityConfig"));
            // Drop type rows must be loaded before PreLoadDataStartLevel filters them.
            DropCoinTypeConfig = CNBBrickSplitDropCoinTypeModel.GetBrickSplitDropCoinTypeConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBBrickSplitDropCoinTypeConfig"));

            // Launch chances after small bricks crash, used for levels up to 100.
            BrickLaunchOpportunityAfterCrashBrickAppearDensityConfig = BrickLaunchOpportunityAfterCrashBrickAppearDensityModel.GetBrickLaunchOpportunityAfterCrashBrickAppearDensityConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBBrickLaunchOpportunityAfterCrashBrickAppearDensityConfig"));
            // Same table shape for levels above 100.
            BrickLaunchOpportunityAfterCrashBrickAppearDensityAfter100Config = BrickLaunchOpportunityAfterCrashBrickAppearDensityModel.GetBrickLaunchOpportunityAfterCrashBrickAppearDensityConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBBrickLaunchOpportunityAfterCrashBrickAppearDensityAfter100Config"));
            // Chance rows for the case where small bricks did not crash in time, used for levels
            // up to 100.
            BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig = BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel.GetBrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBBrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig"));
            // Same table shape for levels above 100.
            BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityAfter100Config = BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel.GetBrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBBrickLaunchOpportunityNotCrashBrickInTimeAppearDensityAfter100Config"));
            // Stage rows that map a progress percent to a stage ID for the crash-launch chance.
            BrickLaunchOpportunityStageCountConfig = CNBBrickLaunchOpportunityStageCountModel.GetBrickLaunchOpportunityStageCountConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBBrickLaunchOpportunityStageCountConfig"));

            // Loaded before PreLoadDataStartLevel, which walks it.
            CurFailTimesLevelDifficultyDynamicChangeConfig = DALTALINCurFailTimesLevelDifficultyDynamicChangeModel.GetCurFailTimesLevelDifficultyDynamicChangeConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBCurFailTimesLevelDifficultyDynamicChangeConfig"));

            // Reward multiple rows must be present before the filter below runs.
            GameResultRewardMultipleTypeConfig = BelmeRixResultRewardMultipleTypeModel.GetGameResultRewardMultipleTypeConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("BelmeRixResultRewardMultipleTypeConfig"));
            // Runs last because it reads the tables loaded above.
            PreLoadDataStartLevel();
        }

        /// <summary>
        /// 预加载基准等级数据.
        /// </summary>
        public static void PreLoadDataStartLevel()
        {
            // Rebuilds the unlocked coin subset for the current level, reusing the existing
            // dictionary if there is one.
            FilterRequirementDropType(ref MeetRequirementsDropCoinTypeModels, BelmeRixCoinCollectionLauncher.DropType.Coin);
            // Rebuilds the unlocked gem subset the same way.
            FilterRequirementDropType(ref MeetRequirementsDropGemTypeModels, BelmeRixCoinCollectionLauncher.DropType.Gem);
            // Picks the reward multiple row for the current level.
            FilterRequirementGameResultMultiple();
            // Indexes by the current level directly, so the score parameter table must contain
            // that level or the dictionary indexer throws KeyNotFoundException.
            CurLevelSingleBrickScoreStageLevelParameterCountConfig = SingleBrickScoreStageLevelParameterCountConfig[BelmeRixData.Instance.GameLevel];

            // Every row is checked and each match overwrites the previous, so with overlapping
            // ranges the last matching row wins; with none, earlier values remain.
            CurFailTimesLevelDifficultyDynamicChangeConfig.ForEach((difficultyModel) =>
            {
                // Read inside the loop, so the fail count at call time decides the row.
                var curFailTimes = BelmeRixData.Instance.CurLevelPlayGameFailTimes;
                // Both bounds are inclusive: a row with MinFailTimes 2 and MaxFailTimes 4 matches
                // fail counts 2, 3 and 4.
                if (curFailTimes >= difficultyModel.MinFailTimes && curFailTimes <= difficultyModel.MaxFailTimes)
                {
                    // These three values feed the launch timing and the score multiplier used by
                    // GetSingleBrickScoreByPercent.
                    BrickLaunchWaitForSecondsForLast = difficultyModel.BrickLaunchWaitForSecondsForLast;
                    BrickLaunchWaitForSecondsForLastBrickCrash = difficultyModel.BrickLaunchWaitForSecondsForLastBrickCrash;
                    CurLevelDegreeOfDifficulty = difficultyModel.DegreeOfDifficulty;
                }
            });
        }

        /// <summary>
        /// Chooses the reward multiple row whose inclusive level range contains the current level;
        /// as with the difficulty rows, the last match wins and nothing is cleared when none
        /// matches.
        /// </summary>
        private static void FilterRequirementGameResultMultiple()
        {
            GameResultRewardMultipleTypeConfig.ForEach((model) =>
            {
                var curLevel = BelmeRixData.Instance.GameLevel;
                // Inclusive range: a row for levels 10 to 20 matches level 10 and level 20.
                if (curLevel >= model.LevelMin && curLevel <= model.LevelMax)
                {
                    MeetRequirementsGameResultRewardMultipleType = model;
                }
            });
        }

        /// <summary>
        /// 过滤满足当前等级要求的掉落类型，返回金币或宝石.
        /// </summary>
        /// <param name="requirementModels">Requirement models.</param>
        /// <param name="type">Type.</param>
        private static void FilterRequirementDropType(ref Dictionary<int, CNBBrickSplitDropCoinTypeModel> requirementModels, BelmeRixCoinCollectionLauncher.DropType type)
        {
            // The dictionary is passed by ref so it can be created on first call and reused
            // afterwards.
            if (requirementModels == null)
            {
                requirementModels = new Dictionary<int, CNBBrickSplitDropCoinTypeModel>();
            }
            else
            {
                // Clearing before refilling drops rows unlocked under a previous level setting.
                requirementModels.Clear();
            }
            // Reads the full drop table, so Init must have loaded it.
            foreach (var item in DropCoinTypeConfig)
            {
                var model = item.Value;
                // A row qualifies when its type matches and its unlock level is at or below the
                // current level; at level 5 a row with EffectiveCondition 5 is included and one
                // with 6 is not.
                if (model.DropType == type && model.EffectiveCondition <= BelmeRixData.Instance.GameLevel)
                {
                    // Keyed by the row's own ID; Dictionary.Add throws if two qualifying rows
                    // share an ID.
                    requirementModels.Add(model.ID, model);
                }
            }
        }

        /// <summary>
        /// 通过当前砖块数量与最大砖块数量的比率，获取单块砖块的得分.
        /// </summary>
        /// <returns>The single brick score by percent.</returns>
        /// <param name="curBrickCount">Current brick count.</param>
        /// <param name="maxBrickCount">Max brick count.</param>
        public static float GetSingleBrickScoreByPercent(int curBrickCount, int maxBrickCount)
        {
            // The first brick skips the tables and scores the level number, at least 1; this also
            // keeps maxBrickCount 1 from reaching the division below as 0/0.
            if (curBrickCount == 1)
            {
                // Level 0 gives 1, level 7 gives 7.
                return Mathf.Max(BelmeRixData.Instance.GameLevel, 1);
            }

            // The only table here reloaded on demand when Init has not filled it; the per-level
            // parameters used below are not reloaded.
            if (SingleBrickScoreStageCountConfig == null)
            {
                SingleBrickScoreStageCountConfig = DALTALINSingleBrickScoreStageCountModel.GetSingleBrickScoreStageCountConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBSingleBrickScoreStageCountConfig"));
            }

            // Stays 0 if no stage range contains the percent.
            float score = 0;
            //- 1与-1是考虑到最后一块砖块的Count也等于 maxBrickCount
            float percent = (float)(curBrickCount - 1) / (maxBrickCount - 1);

            // Logs the inputs and the derived percent for tuning.
            Debug.Log($"[GameDataSetting] GetSingleBrickScoreByPercent : curBrickCount -> {curBrickCount}; maxBrickCount ->{maxBrickCount}; percent -> {percent}");

            // Each stage whose range holds the percent overwrites the score, so with overlapping
            // ranges the last one counts.
            SingleBrickScoreStageCountConfig.ForEach((model) =>
            {
                // Ranges are open at the start and closed at the end: with stages (0, 0.5] and
                // (0.5, 1], a percent of exactly 0.5 falls in the first.
                if (percent > model.StartPercent && percent <= model.EndPercent)
                {
                    // Unpacks the stage's two score factors and the level parameter packed as x, y
                    // and z.
                    var densitys = GetSingleBrickScoreLevelParameterCurStageDensity(model.ID);
                    var scoreRoot = densitys.x;
                    var scoreExtend = densitys.y;
                    var desityAdpoInit = densitys.z;

                    // Logs the three unpacked parameters.
                    Debug.Log($"[GameDataSetting] GetSingleBrickScoreByPercent : Parameter1 -> {scoreRoot}; Parameter2 -> {scoreExtend}; Parameter2 -> {desityAdpoInit}");

                    // Lower bound scales with fire speed and fire power: speed 2, power 3, root 1,
                    // level parameter 1.5 gives 2 × 3 × 1 × 1.5 = 9.
                    var min = BelmeRixData.Instance.CurFireSpeed * BelmeRixData.Instance.CurFirePower * scoreRoot * desityAdpoInit;
                    // Upper bound uses the second factor: with extend 2 the same inputs give 18.
                    var max = BelmeRixData.Instance.CurFireSpeed * BelmeRixData.Instance.CurFirePower * scoreExtend * desityAdpoInit;

                    // Logs the bounds before the random draw.
                    Debug.Log($"[GameDataSetting] GetSingleBrickScoreByPercent : min -> {min}; max -> {max}");

                    // Draws between min and max, scales by the fail-count difficulty factor and
                    // floors at the level number (at least 1); a draw of 12 with factor 0.8 at
                    // level 5 gives max(5, 9.6) = 9.6.
                    score = Mathf.Max(Mathf.Max(BelmeRixData.Instance.GameLevel, 1), CurLevelDegreeOfDifficulty * UnityEngine.Random.Range(min, max));
                }
            });

            // Logs the final score, including a 0 when no stage matched.
            Debug.Log("[GameDataSetting] GetSingleBrickScoreByPercent : score -> " + score);

            return score;
        }

        /// <summary>
        /// 获取当前单块砖块的最小值和最大值
        /// </summary>
        /// <returns>The min and max single brick score at current level.</returns>
        public static Vector2 GetMinAndMaxSingleBrickScoreAtCurLevel()
        {
            // The minimum is the raw level number, without the floor of 1 used when scoring.
            float minScore = BelmeRixData.Instance.GameLevel;
            // Starts the maximum at the level so it is never below the minimum.
            var maxScore = minScore;

            // Uses the per-level parameters prepared by PreLoadDataStartLevel, so that method must
            // have run.
            SingleBrickScoreStageCountConfig.ForEach((model) =>
            {
                // Only the second factor and the level parameter are needed for the upper bound.
                var desitys = GetSingleBrickScoreLevelParameterCurStageDensity(model.ID);
                var scoreExtend = desitys.y;
                var desityAdpoInit = desitys.z;

                // Same upper bound formula as the scoring method, but without the difficulty
                // factor.
                var currentMax = BelmeRixData.Instance.CurFireSpeed * BelmeRixData.Instance.CurFirePower * scoreExtend * desityAdpoInit;
                // Floors each stage's bound at the level number.
                var realMax = Mathf.Max(BelmeRixData.Instance.GameLevel, currentMax);

                // Keeps the largest bound over all stages.
                if (realMax > maxScore)
                {
                    maxScore = realMax;
                }
            });

            // x is the minimum and y the maximum.
            return new Vector2(minScore, maxScore);
        }

        /// <summary>
        /// 每块砖块碎裂后出现硬币总数.
        /// </summary>
        /// <returns>The brick split drop coins.</returns>
        /// <param name="percent">Percent.</param>
        public static int GetBrickSplitDropCoinTotalValueByPercent(float percent)
        {
            // Coin property boosted by the current cannon's Coins percentage: property 10 with
            // Coins 20 gives 10 × (1 + 0.2) = 12.
            var curCoinPropertyValue = Singleton<CNBUpgradeManager>.Instance.CurCoinProperty() * (1 + Singleton<CNBSkinManager>.Instance.CannonConditionDic[Singleton<CNBDataMananger>.Instance.CurrentCannonIDIndex].Coins * 0.01f);
            // Stays 0 when no stage matches or no type is picked.
            float coins = 0;
            // Every matching stage reassigns the result, so with overlaps the last one counts.
            for (int i = 0; i < DropCoinStageDensityConfig.Count; i++)
            {
                var model = DropCoinStageDensityConfig[i];
                // Same open-start, closed-end range rule as the scoring stages.
                if (model.StartPercent < percent && percent <= model.EndPercent)
                {
                    // Sums the density of every unlocked coin type in this stage to form the total
                    // for a weighted pick.
                    int curLevelTotalDropCoinDesity = 0;
                    foreach (var item in MeetRequirementsDropCoinTypeModels)
                    {
                        var requirementModel = item.Value;
                        // Types whose ID has no mapped column add 0.
                        curLevelTotalDropCoinDesity += GetDropCoinTypeCurStageDensity(requirementModel.ID, model);
                    }
                    // Logs the density total before the draw.
                    Debug.Log("[GameDataSetting] BrickSplitDropCoins : curLevelTotalDropCoinDesity -> " + curLevelTotalDropCoinDesity);
                    //生成随机数
                    System.Random random = new System.Random();
                    // System.Random.Next excludes the upper bound, so the value lies in [0,
                    // total); with a total of 0 it returns 0 and no type is picked below.
                    int value = random.Next(0, curLevelTotalDropCoinDesity);
                    // Running sum used to find which type's slice holds the drawn value.
                    int _desitySum = 0;
                    // Walks the same dictionary as the summing loop, so the running sum ends at
                    // the same total.
                    foreach (var item in MeetRequirementsDropCoinTypeModels)
                    {
                        var requirementModel = item.Value;
                        // Takes the smaller of the min and max formulas: base 5 + 12 × 0.5 = 11
                        // against base 8 + 12 × 1 = 20 gives 11.
                        var value1 = Mathf.Min(requirementModel.DropCountMinBase + curCoinPropertyValue * requirementModel.DropCountMinMagnification, requirementModel.DropCountMaxBase + curCoinPropertyValue * requirementModel.DropCountMaxMagnification);
                        var density = GetDropCoinTypeCurStageDensity(requirementModel.ID, model);
                        // With densities 5, 3 and 2 the running sum goes 5, 8, 10; a drawn value
                        // of 6 first falls below 8, picking the second type.
                        _desitySum += density;
                        if (value < _desitySum)
                        {
                            // The count is fixed by the formula and not randomised within a range.
                            coins = value1;
                            // Stops at the first slice that holds the value.
                            break;
                        }
                    }
                }
            }
            // Logs the chosen count before truncation.
            Debug.Log("[GameDataSetting] BrickSplitDropCoins : coins -> " + coins);
            // Truncates toward zero, so 11.7 becomes 11.
            return (int)coins;
        }

        /// <summary>
        /// 按砖块数量和比率来计算是否发射下一颗砖块.
        /// </summary>
        /// <returns><c>true</c> if this instance can launch next brick by brick count percent the specified smallBrickCount percent; otherwise, <c>false</c>.</returns>
        /// <param name="smallBrickCount">Small brick count.</param>
        /// <param name="percent">Percent.</param>
        public static bool CanLaunchBrickAfterBrickSmallBrick(int smallBrickCount, float percent)
        {
            // Decides whether the next brick may launch based on how many small bricks remain and
            // the progress percent.
            bool canLaunch = false;
            // With no small bricks left the launch is always allowed.
            if (smallBrickCount > 0)
            {
                // Each stage holding the percent makes its own draw and overwrites the result, so
                // the last matching stage decides; with none, the result stays false.
                BrickLaunchOpportunityStageCountConfig.ForEach((stageCountModel) =>
                {
                    // Open at the start and closed at the end, like the other stage ranges.
                    if (percent > stageCountModel.StartPercent && percent <= stageCountModel.EndPercent)
                    {
                        var probability = 0f;
                        // Levels up to and including 100 use the first table; level 101 onward use
                        // the after-100 table.
                        if (BelmeRixData.Instance.GameLevel <= 100)
                        {
                            // Indexed by the small brick count, so the table needs an entry for
                            // every count passed in or the indexer throws KeyNotFoundException.
                            probability = GetBrickLaunchOpportunityAfterCrashBrickAppearCurStageDensity(stageCountModel.ID, BrickLaunchOpportunityAfterCrashBrickAppearDensityConfig[smallBrickCount]);
                        }
                        else
                        {
                            probability = GetBrickLaunchOpportunityAfterCrashBrickAppearCurStageDensity(stageCountModel.ID, BrickLaunchOpportunityAfterCrashBrickAppearDensityAfter100Config[smallBrickCount]);
                        }
                        // Unity's float Random.Range includes both ends, so a probability of 1
                        // always passes and 0.3 passes about three draws in ten.
                        canLaunch = UnityEngine.Random.Range(0, 1f) <= probability;
                    }
                });
            }
            else
            {
                // Zero or a negative count skips the tables entirely.
                canLaunch = true;
            }
            // Also false when a positive count finds no matching stage.
            return canLaunch;
        }

        /// <summary>
        /// 按砖块数量倒计时是否发射下一颗砖块.
        /// </summary>
        /// <returns><c>true</c> if this instance can launch brick not crash brick in time the specified smallBrickCount; otherwise, <c>false</c>.</returns>
        /// <param name="smallBrickCount">Small brick count.</param>
        public static bool CanLaunchBrickNotCrashBrickInTime(int smallBrickCount)
        {
            // Same decision as above but with one probability per small brick count and no stage
            // lookup.
            var canLaunch = false;
            if (smallBrickCount > 0)
            {
                float probability = 0;
                // The level 100 split matches CanLaunchBrickAfterBrickSmallBrick.
                if (BelmeRixData.Instance.GameLevel <= 100)
                {
                    // The count must be a key in the table or the indexer throws
                    // KeyNotFoundException.
                    probability = BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig[smallBrickCount].Density;
                }
                else
                {
                    probability = BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityAfter100Config[smallBrickCount].Density;
                }
                // Inclusive draw in [0, 1] compared against the row's density.
                canLaunch = UnityEngine.Random.Range(0, 1f) <= probability;
            }
            else
            {
                // No remaining small bricks always allows a launch.
                canLaunch = true;
            }

            return canLaunch;
        }

        /// <summary>
        /// 获取查看视频时的乘法.
        /// </summary>
        /// <returns>The game result reward multiple by percent.</returns>
        /// <param name="hasLevelUp">If set to <c>true</c> has level up.</param>
        public static Vector2 GetGameResultRewardMultipleByPercent(bool hasLevelUp)
        {
            // Default video multiple, kept when no level row was chosen.
            var videoMultiple = 2f;
            // Default diamond multiple, kept when no level row was chosen.
            var diamondMultiple = 4f;

            // With the game-over switch off, a result without level-up returns the defaults before
            // any table is read.
            if (!Singleton<CNBGlobalFunctionSwitchManager>.Instance.GameOverMultipleRewardSwotch && !hasLevelUp)
            {
                return new Vector2(2, 4);
            }

            // With the level-up switch off, a level-up result also gets the defaults.
            if (!Singleton<CNBGlobalFunctionSwitchManager>.Instance.LevelUpMultipleRewardSwotch && hasLevelUp)
            {
                return new Vector2(2, 4);
            }

            // Row picked by FilterRequirementGameResultMultiple; null when no level range matched,
            // which keeps the defaults.
            var gameResultRewardMultipleTypeModel = MeetRequirementsGameResultRewardMultipleType;
            if (gameResultRewardMultipleTypeModel != null)
            {
                // A level-up uses fixed multiples from the row, with no random pick.
                if (hasLevelUp)
                {
                    videoMultiple = gameResultRewardMultipleTypeModel.LevelUpVideoMultiple;
                    diamondMultiple = gameResultRewardMultipleTypeModel.LevelUpDiamondMultiple;
                }
                else
                {
                    //整理化概率权重字典
                    var ObjWeights = new Dictionary<string, float>();
                    // Builds a log string of the weights only.
                    string weightInfo = string.Empty;
                    // Keys are the list positions as strings, so the picked key converts straight
                    // back to an index.
                    for (var i = 0; i < gameResultRewardMultipleTypeModel.Weight.Count; i++)
                    {
                        var weight = gameResultRewardMultipleTypeModel.Weight[i];
                        // The Weight list's positions must line up with the two FailLevelUp lists
                        // read below.
                        ObjWeights.Add(i.ToString(), weight);
                        weightInfo += weight + "-";
                    }
                    // Logs the weights joined with dashes.
                    Debug.Log("[GameDataSetting] GameResultRewardMultiple : weight -> " + weightInfo);

                    // Weighted pick over the keys, with "0" passed as the fallback key.
                    string grabID = ZalleZa.CNBHitTarggetByWeightUtil.Grab(ObjWeights, "0");
                    Debug.Log("[GameDataSetting] GameResultRewardMultiple : grab -> " + grabID);

                    // The key is always a position string built above or the "0" fallback, so
                    // parsing gives an index into the multiple lists.
                    int index = int.Parse(grabID);
                    // The FailLevelUp lists need at least as many entries as Weight, or this
                    // indexer throws.
                    videoMultiple = gameResultRewardMultipleTypeModel.FailLevelUpVideoMultiple[index];
                    diamondMultiple = gameResultRewardMultipleTypeModel.FailLevelUpDiamondMultiple[index];
                }
            }

            // x is the video multiple and y the diamond multiple.
            Vector2 multipleValue = new Vector2(videoMultiple, diamondMultiple);
            // Logs the chosen pair before returning it.
            Debug.Log("[GameDataSetting] GameResultRewardMultiple : multiple value  -> " + multipleValue);
            return multipleValue;
        }

        /// <summary>
        /// 每块砖块碎裂后出现宝石.
        /// </summary>
        /// <returns>The brick split drop coins.</returns>
        /// <param name="percent">Percent.</param>
        public static List<float> GetBrickSplitDropGemByPercent(float percent)
        {
            // Same boosted coin property as the coin method, used to size each gem drop.
            var curCoinPropertyValue = Singleton<CNBUpgradeManager>.Instance.CurCoinProperty() * (1 + Singleton<CNBSkinManager>.Instance.CannonConditionDic[Singleton<CNBDataMananger>.Instance.CurrentCannonIDIndex].Coins * 0.01f);
            // One entry per gem type that passes its roll; empty when none do or no stage matches.
            List<float> gmes = new List<float>();
            string logStr = string.Empty;
            // Unlike coins, several gem types can drop at once because each type is rolled on its
            // own.
            DropGemStageProbabilityConfig.ForEach((dropGemStageProbabilityModel) =>
            {
                // Open-start, closed-end range match as in the other stages.
                if (dropGemStageProbabilityModel.StartPercent < percent && percent <= dropGemStageProbabilityModel.EndPercent)
                {
                    foreach (var item in MeetRequirementsDropGemTypeModels)
                    {
                        var model = item.Value;

                        // Stage probability plus the coin-level bonus: 0.02 at coin level 30
                        // becomes 0.02 + 0.003 = 0.023.
                        var probability = GetDropGemTypeCurStageProbability(model.ID, dropGemStageProbabilityModel) + BelmeRixData.Instance.CurCoinLevel * DropGemsAddstionProbability;
                        // Independent yes-or-no roll for this gem type.
                        var grab = ZalleZa.CNBHitTarggetByWeightUtil.Grab(probability);
                        // Logs the type, its probability and the roll result.
                        Debug.Log($"[GameDataSetting] BrickSplitDropGems : gem type -> {model.ID}; probability -> {probability}; grab -> {grab}");
                        if (grab)
                        {
                            // Smaller of the min and max formulas, as for coins; kept as a float.
                            var value1 = Mathf.Min(model.DropCountMinBase + curCoinPropertyValue * model.DropCountMinMagnification, model.DropCountMaxBase + curCoinPropertyValue * model.DropCountMaxMagnification);
                            gmes.Add(value1);
                            logStr += value1 + "-";
                        }
                    }
                }
            });

            // Logs the gem amounts joined with dashes.
            Debug.Log("[GameDataSetting] BrickSplitDropGems : gems  -> " + logStr);
            return gmes;
        }

        /// <summary>
        /// 获取当前特定掉落的宝石概率.
        /// </summary>
        /// <returns>The drop gem type current stage probability.</returns>
        /// <param name="id">Identifier.</param>
        /// <param name="model">Model.</param>
        private static float GetDropGemTypeCurStageProbability(int id, DALTALINBrickSplitDropGemStageProbabilityModel model)
        {
            // Maps a gem type ID to its probability column in the stage row; any ID other than 101
            // to 104 gives 0.
            float probability = 0;
            if (id == 101)
            {
                probability = model.DropGemType1;
            }
            else if (id == 102)
            {
                probability = model.DropGemType2;
            }
            else if (id == 103)
            {
                probability = model.DropGemType3;
            }
            else if (id == 104)
            {
                probability = model.DropGemType4;
            }

            return probability;
        }

        /// <summary>
        /// 获取当前特定掉落的硬币密度.
        /// </summary>
        /// <returns>The drop coin type current stage density.</returns>
        /// <param name="id">Identifier.</param>
        /// <param name="model">Model.</param>
        private static int GetDropCoinTypeCurStageDensity(int id, CNBBrickSplitDropCoinStageDensityModel model)
        {
            // Maps a coin type ID to its density column; IDs outside 1 to 7 give 0, which leaves
            // that type out of the weighted pick.
            int density = 0;
            if (id == 1)
            {
                density = model.DropCoinType1;
            }
            else if (id == 2)
            {
                density = model.DropCoinType2;
            }
            else if (id == 3)
            {
                density = model.DropCoinType3;
            }
            else if (id == 4)
            {
                density = model.DropCoinType4;
            }
            else if (id == 5)
            {
                density = model.DropCoinType5;
            }
            else if (id == 6)
            {
                density = model.DropCoinType6;
            }
            else if (id == 7)
            {
                density = model.DropCoinType7;
            }
            return density;
        }

        /// <summary>
        /// 获取当前阶段单块砖块难度系数.
        /// </summary>
        /// <returns>The single brick score level parameter cur stage density.</returns>
        /// <param name="id">Identifier.</param>
        private static Vector3 GetSingleBrickScoreLevelParameterCurStageDensity(int id)
        {
            // Reads the row chosen for the current level, so PreLoadDataStartLevel must have run
            // first.
            var model = CurLevelSingleBrickScoreStageLevelParameterCountConfig;
            // Stage IDs outside 1 to 4 leave both factors at 0, which makes that stage's score
            // bounds 0.
            float scoreRoot = 0;
            float scoreExtend = 0;
            if (id == 1)
            {
                scoreRoot = model.S1_P1;
                scoreExtend = model.S1_P2;
            }
            else if (id == 2)
            {
                scoreRoot = model.S2_P1;
                scoreExtend = model.S2_P2;
            }
            else if (id == 3)
            {
                scoreRoot = model.S3_P1;
                scoreExtend = model.S3_P2;
            }
            else if (id == 4)
            {
                scoreRoot = model.S4_P1;
                scoreExtend = model.S4_P2;
            }

            // Packs the two factors and the level parameter as x, y and z for the callers to
            // unpack.
            return new Vector3(scoreRoot, scoreExtend, model.LevelParameter);
        }

        /// <summary>
        /// 获取当前砖块变小后大于0的情况下再发射砖块的概率.
        /// </summary>
        /// <returns>The brick launch opportunity after crash brick appear cur stage density.</returns>
        /// <param name="id">Identifier.</param>
        /// <param name="model">Model.</param>
        private static float GetBrickLaunchOpportunityAfterCrashBrickAppearCurStageDensity(int id, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel model)
        {
            // Maps a stage ID to its launch chance column; IDs outside 1 to 4 give 0, which allows
            // a launch only when the draw is exactly 0.
            float density = 0;
            if (id == 1)
            {
                density = model.S1_Density;
            }
            else if (id == 2)
            {
                density = model.S2_Density;
            }
            else if (id == 3)
            {
                density = model.S3_Density;
            }
            else if (id == 4)
            {
                density = model.S4_Density;
            }
            return density;
        }
    }
}
