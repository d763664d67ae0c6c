/*
 * Draws the level progress bar on the result screen for the current block of 15 levels. It labels
 * the block's first level and its trophy levels at positions 5, 10 and 15, and shows each trophy's
 * diamond reward. GameOverResult sets the bar and the lit trophies in one step. OnLevelUp sets the
 * bar one level back and must be followed by MoveProcessWhenLevelUp, which animates the last step
 * and, on a trophy level, grants its diamonds when the animation ends.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalleZa;
using CNBData;
using CNBWindow;
namespace FennoTro
{
    public class CNBResultProcess : MonoBehaviour
    {
        /// <summary>
        /// 当前的d奖杯背景图片高亮起来
        /// </summary>
        const string CNB_Result_Process_Bg = "cnb_result_process_select";

        #region 初始化UI控件
        [SerializeField]
        Text level1;

        [SerializeField]
        Text level2;

        [SerializeField]
        Text level3;

        [SerializeField]
        Text level4;

        [SerializeField]
        Text reward2;

        [SerializeField]
        Text reward3;

        [SerializeField]
        Text reward4;

        [SerializeField]
        Image rewardBg2;

        [SerializeField]
        Image rewardBg3;

        [SerializeField]
        Image rewardBg4;

        [SerializeField]
        RectTransform process;
        /// <summary>
        /// 当前的d奖杯背景图片高亮
        /// </summary>
        private Sprite HasGotRewardBg;
        #endregion
        /// <summary>
        /// 记录游戏死亡回调时候的等级
        /// </summary>
        private int curLevel;
        /// <summary>
        /// Full bar width for 15 levels; each level adds 688/15, about 45.9 units.
        /// </summary>
        float processSize = 688f;
        float processSizeHeight = 40f;
        private Vector2 curProcessSize;
        private Vector2 endProcessSize;
        /// <summary>
        /// Set only by OnLevelUp; until then MoveProcessWhenLevelUp does nothing.
        /// </summary>
        bool isLevelUpAnimation;
        void Init(int curLevelMutiple)
        {
            // Block b covers levels 15b+1 to 15b+15, so for b = 1 the trophies sit at levels 20,
            // 25 and 30.
            int level2Index = curLevelMutiple * 15 + 5;
            int level3Index = curLevelMutiple * 15 + 10;
            int level4Index = curLevelMutiple * 15 + 15;

            level1.text = LevelUIFormat(curLevelMutiple * 15 + 1);
            level2.text = LevelUIFormat(curLevelMutiple * 15 + 5);
            level3.text = LevelUIFormat(curLevelMutiple * 15 + 10);
            level4.text = LevelUIFormat(curLevelMutiple * 15 + 15);

            // Reward is min(floor(sqrt(L)) * 3, L / 5 * 3), with integer division. For block 0,
            // level 5 gives min(6, 3) = 3, level 10 gives min(9, 6) = 6, and level 15 gives min(9,
            // 9) = 9.
            reward2.text = Mathf.Min(Mathf.Floor(Mathf.Sqrt(level2Index)) * 3, level2Index / 5 * 3).ToString();
            reward3.text = Mathf.Min(Mathf.Floor(Mathf.Sqrt(level3Index)) * 3, level3Index / 5 * 3).ToString();
            reward4.text = Mathf.Min(Mathf.Floor(Mathf.Sqrt(level4Index)) * 3, level4Index / 5 * 3).ToString();
            //加载不同的背景图片
            HasGotRewardBg = CNBSpriteLoadHelper.LoadSprite("MainView", CNB_Result_Process_Bg);
        }

        /// <summary>
        /// 结算展示
        /// </summary>
        public void GameOverResult()
        {
            //每个15级背景进度条奖励reset
            Init((MonoSingleton<BelmeRixData>.Instance.GameLevel - 1) / 15);

            // An exact multiple of 15 maps to 15 instead of 0, so the bar is full and all
            // trophies are lit on the last level of a block.
            curLevel = MonoSingleton<BelmeRixData>.Instance.GameLevel % 15 == 0 ? 15 : MonoSingleton<BelmeRixData>.Instance.GameLevel % 15;
            // Here a trophy is lit as soon as its level is reached. Example: GameLevel 31 is block
            // (31-1)/15 = 2 at position 1, so no trophy is lit and the bar is 688/15 wide.
            if (curLevel > 4)
            {
                rewardBg2.sprite = HasGotRewardBg;
                if (curLevel > 9)
                {
                    rewardBg3.sprite = HasGotRewardBg;
                    if (curLevel > 14)
                    {
                        rewardBg4.sprite = HasGotRewardBg;
                    }
                }
            }

            //进度条展示
            process.sizeDelta = new Vector2(((float)curLevel / 15) * processSize, processSizeHeight);
        }

        /// <summary>
        /// 升级展示
        /// </summary>
        public void OnLevelUp()
        {
            //每个15级背景进度条奖励reset
            Init((MonoSingleton<BelmeRixData>.Instance.GameLevel - 1) / 15);

            isLevelUpAnimation = true;
            curLevel = MonoSingleton<BelmeRixData>.Instance.GameLevel % 15 == 0 ? 15 : MonoSingleton<BelmeRixData>.Instance.GameLevel % 15;

            // The bar starts one level back, and endProcessSize is the target; e.g. position 6
            // goes from 5/15 to 6/15 of 688, about 229.3 to 275.2.
            curProcessSize = new Vector2(((float)(curLevel - 1) / 15) * processSize, processSizeHeight);
            endProcessSize = new Vector2(((float)curLevel / 15) * processSize, processSizeHeight);
            process.sizeDelta = curProcessSize;

            // Only trophies strictly below the new position are lit beforehand. A trophy at
            // exactly 5, 10 or 15 stays unlit until its animation lights it, and rewardBg4 is
            // never lit here.
            if (curLevel > 5)
            {
                rewardBg2.sprite = HasGotRewardBg;
                if (curLevel > 10)
                {
                    rewardBg3.sprite = HasGotRewardBg;
                }
            }
        }

        /// <summary>
        /// 升级展示
        /// </summary>
        public void MoveProcessWhenLevelUp()
        {
            if (!isLevelUpAnimation)
            {
                return;
            }

            // At a trophy position, the tween's completion callback grants that trophy; other
            // levels only tween the bar over 0.5 s.
            if (curLevel == 5)
            {
                CNBProgressBarAnimationUtil.ProgressAnimationSetValue(process, curProcessSize, endProcessSize, 0.5f, () =>
                {
                    OnGetLevelReward(rewardBg2);
                });
            }
            else if (curLevel == 10)
            {
                CNBProgressBarAnimationUtil.ProgressAnimationSetValue(process, curProcessSize, endProcessSize, 0.5f, () =>
                {
                    OnGetLevelReward(rewardBg3);
                });
            }
            else if (curLevel == 15)
            {
                CNBProgressBarAnimationUtil.ProgressAnimationSetValue(process, curProcessSize, endProcessSize, 0.5f, () =>
                {
                    OnGetLevelReward(rewardBg4);
                });
            }
            else
            {
                CNBProgressBarAnimationUtil.ProgressAnimationSetValue(process, curProcessSize, endProcessSize, 0.5f, null);
            }
        }
        /// <summary>
        /// 等级展示形式
        /// </summary>
        /// <param name="level"></param>
        private string LevelUIFormat(int level)
        {
            return "Lv." + level;
        }

        /// <summary>
        /// 领取奖杯动画
        /// </summary>
        /// <param name="targetIamge"></param>
        private void OnGetLevelReward(Image targetIamge)
        {
            // Particles fly from the trophy to the package diamond icon. The trophy lights up and
            // diamonds are added only when they arrive.
            CNBCoinAnimationUtil.BlastParticleEffect(targetIamge.transform, MonoSingleton<CNBUserPackage>.Instance.GetIcon(CNBUserPackage.PackageType.Diamond).transform, () =>
            {
                //奖杯UI替换高亮
                targetIamge.sprite = HasGotRewardBg;
                //奖杯动画完成添加 钻石
                //真实可以获取d奖
                float diamondReward = Mathf.Min(Mathf.Floor(Mathf.Sqrt(MonoSingleton<BelmeRixData>.Instance.GameLevel)) * 3, MonoSingleton<BelmeRixData>.Instance.GameLevel / 5 * 3);
                // The amount uses the same formula as the reward labels with the current
                // GameLevel, so it matches the trophy just reached; e.g. level 10 adds 6.
                CNBDataMananger.Instance.Diamond += (int)diamondReward;


            },
            AnimationType.diamond);
        }
    }
}
