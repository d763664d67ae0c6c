/*
 * Plays the chest-opening sequence for a box day of the daily reward, then steps the player
 * through two pages behind one continue button: a coin amount, then a timed boost. ShowBoxReward
 * calls Init to look up children by name and GetPropType to copy the model's BoxReward into fields
 * that later delayed callbacks read. Chained coroutine delays stop the box animation, pop in the
 * reward panel, fade in the texts and only then attach the button listener. rewardIndex counts
 * clicks: the first credits the coins and shows the boost, the second grants the boost time,
 * closes the view and calls OnBackToView.
 */
namespace FennoTro
{
    using CNBData;
    using ZalleZa;
    using CNBWindow;
    using DG.Tweening;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class CNBDailyRewardBoxReward : MonoBehaviour
    {
        private const string coinSpritePath = "DailyReward/cnb_dr_box_reward_coin";
        private const string propSpritePath = "Spin/cnb_spin_icon_";
        /// <summary>
        /// Filled by Init from the names of this view's children; the indexer throws
        /// KeyNotFoundException if the prefab lacks a name.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;
        private GameObject reward;
        private GameObject coinView;
        private GameObject statuPre;
        private Animator boxAnimator;
        private Image rewardIcon;
        private Image coinIcon;
        private Button continueBtn;
        private ParticleSystem openEffect;
        private ParticleSystem rewardParticle;
        private Text continueText;
        private Text rewardDes;
        private Text rewardCount;
        private Transform statuTransform;
        /// <summary>
        /// Suffix appended to the Spin icon name and the label shown on the boost page; both stay
        /// empty unless the boost key matches one of the three cases in GetPropType.
        /// </summary>
        private string propSprite = string.Empty;
        private string propName = string.Empty;
        private CNBTimeLimitAdditionFunctionManager.DoubleFunctionType curPropType;
        /// <summary>
        /// Raw BoxReward value for the boost: shown as propTime * 60 seconds but passed unscaled to
        /// AddAdditionFunctionTime.
        /// </summary>
        private float propTime;
        private int coinValue;
        /// <summary>
        /// 1 while the coin page is up, 2 once the boost page is up; any higher value matches
        /// neither branch of the click handler.
        /// </summary>
        private int rewardIndex = 1;
        public Action OnBackToView;

        private void Init()
        {
            this._allObjects = GameUIUtils.CollectAllGameObjects(base.gameObject);
            this.reward = this._allObjects["Reward"];
            this.boxAnimator = this._allObjects["BoxIcon"].GetComponent<Animator>();
            this.rewardIcon = this._allObjects["RewardIcon"].GetComponent<Image>();
            this.coinIcon = this._allObjects["CoinIcon"].GetComponent<Image>();
            this.continueBtn = this._allObjects["ContinueBtn"].GetComponent<Button>();
            this.continueText = this._allObjects["Continue"].GetComponent<Text>();
            this.rewardDes = this._allObjects["RewardDes"].GetComponent<Text>();
            this.rewardCount = this._allObjects["RewardCount"].GetComponent<Text>();
            this.openEffect = this._allObjects["OpenEffect"].GetComponent<ParticleSystem>();
            this.rewardParticle = this._allObjects["RewardParticle"].GetComponent<ParticleSystem>();
            this.coinView = this._allObjects["CNBCoinView"];
            this.statuTransform = this._allObjects["StatusContent"].transform;
            this.statuPre = AssetUtils.GetGame("StatusWidget", null);
        }

        public void ShowBoxReward(CNBDailyRewardItemModel model)
        {
            this.Init();
            this.GetPropType(model);
            // Hidden now so it can later pop in from scale zero.
            this.reward.SetActive(false);
            this.boxAnimator.gameObject.SetActive(true);
            this.boxAnimator.SetBool("IsStart", true);
            // After 0.95 s the box animator is disabled and the box shrinks to nothing in 0.1 s
            // while the burst plays; SetUpdate(true) keeps these tweens on unscaled time.
            base.StartCoroutine(CNBCoroutineUtil.DelayAction(0.95f, delegate {
                this.openEffect.Play();
                this.boxAnimator.enabled = false;
                this.boxAnimator.transform.DOScale(0f, 0.1f).SetAutoKill<Tweener>(true).SetUpdate<Tweener>(true);
                this.rewardIcon.sprite = CNBSpriteLoadHelper.LoadSprite("DailyReward", "cnb_dr_box_reward_coin");
                // Both inner delays start at the same moment, so the panel appears about 1.55 s
                // and the texts about 1.95 s after ShowBoxReward.
                base.StartCoroutine(CNBCoroutineUtil.DelayAction(0.6f, delegate {
                    this.reward.transform.localScale = Vector3.zero;
                    this.reward.SetActive(true);
                    DOTween.Sequence().Append(this.reward.transform.DOScale(1.1f, 0.21f)).Append(this.reward.transform.DOScale(Vector3.one, 0.105f)).SetAutoKill<Sequence>(true).SetUpdate<Sequence>(true);
                    this.rewardParticle.Play();
                }));
                base.StartCoroutine(CNBCoroutineUtil.DelayAction(1f, delegate {
                    // coinValue was set by GetPropType; the count text stays blank on the coin
                    // page and gets the boost duration on the next one.
                    this.rewardDes.text = Singleton<CNBDataMananger>.Instance.NumberFormat(this.coinValue, false);
                    this.rewardCount.text = string.Empty;
                    DOTween.Sequence().Append(this.rewardDes.DOFade(1f, 0.5f)).Append(this.continueText.DOFade(1f, 0.5f));
                    this.coinIcon.DOFade(1f, 0.5f);
                    this.rewardCount.DOFade(1f, 0.5f);
                    // The listener is attached only after the texts start fading in, so this
                    // handler cannot run earlier than about 1.95 s.
                    this.continueBtn.onClick.AddListener(delegate {
                        if (this.rewardIndex == 1)
                        {
                            Vector2 anchoredPosition = this.rewardDes.GetComponent<RectTransform>().anchoredPosition;
                            anchoredPosition.x = 0f;
                            this.rewardDes.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
                            // Disabled here and re-enabled within this same call, before the pop
                            // tweens below finish.
                            this.continueBtn.interactable = false;
                            // Coins are credited on the first click, not when the box opens.
                            Singleton<CNBDataMananger>.Instance.Coin += this.coinValue;
                            // Icon shrunk to zero so the pop below grows the boost icon in from
                            // nothing.
                            this.rewardIcon.transform.localScale = Vector3.zero;
                            this.coinIcon.gameObject.SetActive(false);
                            this.rewardIcon.sprite = CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_" + this.propSprite);
                            this.rewardDes.text = this.propName;
                            // propTime 0.5 gives 0.5 * 60 = 30, shown as "x30s".
                            this.rewardCount.text = "x" + (this.propTime * 60f) + "s";
                            DOTween.Sequence().Append(this.rewardIcon.transform.DOScale(1.1f, 0.21f)).Append(this.rewardIcon.transform.DOScale(Vector3.one, 0.105f)).SetAutoKill<Sequence>(true).SetUpdate<Sequence>(true);
                            DOTween.Sequence().AppendInterval(0.1f).Append(this.rewardDes.transform.DOScale(1.1f, 0.21f)).Append(this.rewardDes.transform.DOScale(Vector3.one, 0.105f)).SetAutoKill<Sequence>(true).SetUpdate<Sequence>(true);
                            this.continueBtn.interactable = true;
                        }
                        else if (this.rewardIndex == 2)
                        {
                            this.continueBtn.interactable = false;
                            // Grants the boost with the unscaled propTime, the value shown above
                            // before it was multiplied by 60.
                            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AddAdditionFunctionTime(this.curPropType, this.propTime, true);
                            Singleton<CNBTopWindow>.Instance.CloseView("DailyReward/CNBDailyRewardBoxReward");
                            if (this.OnBackToView != null)
                            {
                                this.OnBackToView();
                            }
                        }
                        // Runs after either branch; from the third click on, neither branch
                        // matches and the click does nothing else.
                        this.rewardIndex++;
                    });
                }));
            }));
        }

        /// <summary>
        /// Walks every BoxReward entry: the "Coin" key becomes coinValue through
        /// DailyRewardCoinCount, any other key is parsed as a DoubleFunctionType name and sets
        /// propTime, curPropType and the display strings. With several non-coin keys the last one
        /// enumerated wins; without a "Coin" key coinValue keeps its earlier value, 0 on a fresh
        /// component.
        /// </summary>
        private void GetPropType(CNBDailyRewardItemModel model)
        {
            using (Dictionary<string, float>.Enumerator enumerator = model.BoxReward.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<string, float> dataItem = enumerator.Current;
                    if (dataItem.Key == "Coin")
                    {
                        this.coinValue = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardCoinCount(dataItem.Value);
                    }
                    else
                    {
                        this.propTime = dataItem.Value;
                        // Enum.Parse is case-sensitive here and throws ArgumentException for a
                        // name that is not a member.
                        CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type = (CNBTimeLimitAdditionFunctionManager.DoubleFunctionType) Enum.Parse(typeof(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType), dataItem.Key);
                        this.curPropType = type;
                        switch (type)
                        {
                            case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins:
                                this.propSprite = "double_coins";
                                this.propName = "Double coins";
                                break;

                            case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed:
                                this.propSprite = "double_fire_speed";
                                this.propName = "Double fire speed";
                                break;

                            case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce:
                                this.propSprite = "magnet_force";
                                this.propName = "Magnet force";
                                break;
                        }
                    }
                }
            }
        }
    }
}
