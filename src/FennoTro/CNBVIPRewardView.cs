/*
 * Shows the VIP reward of coins and diamonds and pays it out when the claim button is tapped,
 * after particle flights start toward both HUD counters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using ZalleZa;

namespace FennoTro {
	public class CNBVIPRewardView : CNBWindowBase {
		private Dictionary<string, GameObject> _allObjects;

		private Button getRewardBtn;
		private Text rewardCount;
		private Text rewardDiamondCount;
		private Transform rewardIcon;

		private void Awake () {
			_allObjects = GameUIUtils.CollectAllGameObjects (gameObject);

			getRewardBtn = _allObjects["GetRewardBtn"].GetComponent<Button>();
			rewardCount = _allObjects["RewardCount"].GetComponent<Text>();
			rewardDiamondCount = _allObjects["RewardDiamondCount"].GetComponent<Text>();
			rewardIcon = _allObjects["RewardIcon"].transform;

			OnAwake ();
		}

		private void Start () {
			OnStart ();

			// Amounts are read once when the view starts, and both the labels and the payout use
			// these values.
			int rewardCoinCount = MonoSingleton<CNBSubscribeVIPManager>.Instance.GetVipRewardCoinCount ();
			int rewardDiamondNum = MonoSingleton<CNBSubscribeVIPManager>.Instance.GetVipRewardDiamondCount ();

			getRewardBtn.onClick.AddListener (()=>{
				// Disabled at once so a second tap cannot start another payout.
				getRewardBtn.interactable = false;

				CNBCoinAnimationUtil.BlastParticleEffect(rewardIcon, CNBWindow.CNBUserPackage.Instance.GetIcon(CNBWindow.CNBUserPackage.PackageType.Coin).transform, () =>{
					// Only the coin flight's callback credits both currencies, half a second after
					// that flight ends, and then closes the view; the diamond callback does
					// nothing.
					StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f, ()=>{
						CNBDataMananger.Instance.Coin += rewardCoinCount;
						CNBDataMananger.Instance.Diamond += rewardDiamondNum;
						Close ();
					}));
				}, AnimationType.coin);

				CNBCoinAnimationUtil.BlastParticleEffect(rewardIcon, CNBWindow.CNBUserPackage.Instance.GetIcon(CNBWindow.CNBUserPackage.PackageType.Diamond).transform, () =>{

				}, AnimationType.diamond);
			});

			rewardCount.text = "+ " + CNBDataMananger.Instance.NumberFormat(rewardCoinCount, false);
			rewardDiamondCount.text = "+ " + CNBDataMananger.Instance.NumberFormat(rewardDiamondNum, false);
		}
	}
}
