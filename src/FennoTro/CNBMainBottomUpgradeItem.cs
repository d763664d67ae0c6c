/*
 * One upgrade button of the bottom bar. It caches its child widgets by name, shows the value,
 * title, cost and level of one upgrade type, and on click passes that type and the last displayed
 * price to OnClickUpgrade. The container calls CreatItem once first, because it runs Init and
 * loads the sprites and colors, then calls RefreshItemAllUI whenever coins, levels or offers
 * change. Each refresh re-reads value and price from the upgrade manager, then shows the item as
 * locked, maxed, affordable or free, with either the coin cost or a video badge and flash
 * animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace FennoTro
{
	public class CNBMainBottomUpgradeItem : MonoBehaviour
	{
		Dictionary<string, GameObject> _allObjects;
		Image upgradeBg;
		Image typeIcon;
		Text curPropertyValue;
		Text coinCost;
		Text title;
		Button upgradeBtn;
		GameObject coinView;
		GameObject videoView;
		Transform itemContainer;

		/// <summary>
		/// Set by the container's unlock chain; while false, the item stays gray and cannot be
		/// clicked.
		/// </summary>
		[HideInInspector]
		public bool CurItemCanUpgrade;
		int curPrice;
		int curPropertyLevel;
		int curPropertyMaxLevel;

		CNBData.CNBUpgradeManager.GameUpgradeType curType;
		Color CanUpgradeColor;
		Color DisableColor;

		Sprite CanUpgradeSpr;
		Sprite DisableSpr;

		GameObject BtnFlashAnimation;
		GameObject BtnFlashAnimationPre;

		/// <summary>
		/// Per-type tint for the icon and value text when the item can be upgraded.
		/// </summary>
		Dictionary<CNBData.CNBUpgradeManager.GameUpgradeType, string> TextUIColor = new Dictionary<CNBData.CNBUpgradeManager.GameUpgradeType, string>
		{
			{ CNBData.CNBUpgradeManager.GameUpgradeType.fire_speed, "#a63630FF" },
			{ CNBData.CNBUpgradeManager.GameUpgradeType.fire_power, "#1f76a1FF" },
			{ CNBData.CNBUpgradeManager.GameUpgradeType.coins, "#c56200FF" },
			{ CNBData.CNBUpgradeManager.GameUpgradeType.offline_earnings, "#7e3cb7FF" }
		};

		/// <summary>
		/// Receives (type, price); the price comes from the last RefreshValue, so it matches what
		/// the button shows.
		/// </summary>
		public Action<CNBData.CNBUpgradeManager.GameUpgradeType, int> OnClickUpgrade;

		/// <summary>
		/// Requires children named UpgradeBg, TypeIcon, CurPropertyValue, CoinCost, Title,
		/// CoinView, VideoView and ItemContainer. The click listener reads curType and curPrice at
		/// click time, not when it is added.
		/// </summary>
		void Init()
		{
			_allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
			upgradeBg = _allObjects["UpgradeBg"].GetComponent<Image>();
			upgradeBtn = _allObjects["UpgradeBg"].GetComponent<Button>();
			typeIcon = _allObjects["TypeIcon"].GetComponent<Image>();
			curPropertyValue = _allObjects["CurPropertyValue"].GetComponent<Text>();
			coinCost = _allObjects["CoinCost"].GetComponent<Text>();
			title = _allObjects["Title"].GetComponent<Text>();
			coinView = _allObjects["CoinView"];
			videoView = _allObjects["VideoView"];
			itemContainer = _allObjects["ItemContainer"].transform;

			BtnFlashAnimationPre = AssetUtils.GetView("Animation/BtnFlashNoScaleAnimation", null, true);

			upgradeBtn.onClick.AddListener(() =>
			{
				if (OnClickUpgrade != null)
				{
					OnClickUpgrade(curType, curPrice);
				}
			});
		}

		public void CreatItem(CNBData.CNBUpgradeManager.GameUpgradeType type, bool isFreeUpgrade)
		{
			Init();
			typeIcon.sprite = ZalleZa.CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_bottom_icon_" + type.ToString());
			this.curType = type;
			switch (curType)
			{
				case CNBData.CNBUpgradeManager.GameUpgradeType.fire_speed:
					curPropertyMaxLevel = CNBData.CNBUpgradeManager.Instance.GetSpeedMaxLevel();
					break;
				case CNBData.CNBUpgradeManager.GameUpgradeType.fire_power:
					curPropertyMaxLevel = CNBData.CNBUpgradeManager.Instance.GetPowerMaxLevel();
					break;
				case CNBData.CNBUpgradeManager.GameUpgradeType.coins:
					curPropertyMaxLevel = CNBData.CNBUpgradeManager.Instance.GetEarnCoinMaxLevel();
					break;
				case CNBData.CNBUpgradeManager.GameUpgradeType.offline_earnings:
					curPropertyMaxLevel = CNBData.CNBUpgradeManager.Instance.GetOfflineMaxLevel();
					break;
			}

			LoadAsset();
			RefreshItemAllUI(isFreeUpgrade);
		}

		public void RefreshItemAllUI(bool isFreeUpgrade)
		{
			RefreshValue();
			// Level at or above the maximum shows "Completed", e.g. max 20 and level 20.
			bool overMaxLevel = curPropertyLevel >= curPropertyMaxLevel;
			// Locked or maxed items are gray with no video badge and cannot be clicked. A locked
			// item that is not maxed keeps the price text set by RefreshValue.
			if (!CurItemCanUpgrade || overMaxLevel)
			{
				SetItemColor(DisableSpr, DisableColor, false);
				if (overMaxLevel)
				{
					coinCost.text = "Completed";
				}
				ChangeVideoOrCoinStatu(false);
				upgradeBtn.interactable = false;
				return;
			}
			upgradeBtn.interactable = true;
			ChangeUpgradePropertyStatu(isFreeUpgrade);
			ChangeVideoOrCoinStatu(isFreeUpgrade);
		}

		void LoadAsset()
		{
			CanUpgradeColor = ColorUtil.HexToColor(TextUIColor[curType]);
			DisableColor = ColorUtil.HexToColor("#808080");

			CanUpgradeSpr = ZalleZa.CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_bottom_btn_" + curType.ToString());
			DisableSpr = ZalleZa.CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_bottom_btn_disable");
		}

		void RefreshValue()
		{
			switch (curType)
			{
				case CNBData.CNBUpgradeManager.GameUpgradeType.fire_speed:
					RefreshValueFunction(CNBData.CNBUpgradeManager.Instance.CurSpeedProperty() + " BPS", "FIRE SPEED", CNBData.CNBUpgradeManager.Instance.CurSpeedCost(), MonoSingleton<CNBData.BelmeRixData>.Instance.CurSpeedLevel);
					break;
				case CNBData.CNBUpgradeManager.GameUpgradeType.fire_power:
					// Fractions are shown as rounded percentages, e.g. 0.456 becomes 46 %.
					RefreshValueFunction(Mathf.Round(CNBData.CNBUpgradeManager.Instance.CurPowerProperty() * 100f) + " %", "FIRE POWER", CNBData.CNBUpgradeManager.Instance.CurPowerCost(), MonoSingleton<CNBData.BelmeRixData>.Instance.CurPowerLevel);
					break;
				case CNBData.CNBUpgradeManager.GameUpgradeType.coins:
					RefreshValueFunction(Mathf.Round(CNBData.CNBUpgradeManager.Instance.CurCoinProperty() * 100f) + " %", "COINS", CNBData.CNBUpgradeManager.Instance.CurCoinCost(), MonoSingleton<CNBData.BelmeRixData>.Instance.CurCoinLevel);
					break;
				case CNBData.CNBUpgradeManager.GameUpgradeType.offline_earnings:
					RefreshValueFunction(Mathf.Round(CNBData.CNBUpgradeManager.Instance.CurOfflineProperty() * 100f) + " %", "OFFLINE", CNBData.CNBUpgradeManager.Instance.CurOfflineCost(), MonoSingleton<CNBData.BelmeRixData>.Instance.CurOfflineLevel);
					break;
			}
			// Formats curPrice after RefreshValueFunction has stored it for the current type.
			coinCost.text = CNBData.CNBDataMananger.Instance.NumberFormat(curPrice, false);
		}

		void RefreshValueFunction(string curPropertyValueStr, string titleStr, int curPriceCount, int curProertyLevel)
		{
			this.curPropertyValue.text = curPropertyValueStr;
			this.title.text = titleStr;
			this.curPrice = curPriceCount;
			this.curPropertyLevel = curProertyLevel;
		}
		
		void ChangeVideoOrCoinStatu(bool isFreeUpgrade)
		{
			videoView.SetActive(isFreeUpgrade);
			coinView.SetActive(!isFreeUpgrade);
			// The flash animation is created only once while the item is free, and destroyed when
			// it stops being free.
			if (isFreeUpgrade)
			{
				if (BtnFlashAnimation == null)
				{
					BtnFlashAnimation = Instantiate(BtnFlashAnimationPre, itemContainer);
				}
			}
			else
			{
				if (BtnFlashAnimation != null)
				{
					Destroy(BtnFlashAnimation);
				}
			}
		}

		void ChangeUpgradePropertyStatu(bool isFreeUpgrade)
		{
			// Free upgrades look enabled even when the balance is below the price.
			if (CNBData.CNBDataMananger.Instance.Coin >= curPrice || isFreeUpgrade)
			{
				SetItemColor(CanUpgradeSpr, CanUpgradeColor, true);
			}
			else
			{
				SetItemColor(DisableSpr, DisableColor, false);
			}
		}

		/// <summary>
		/// Swaps the background sprite and tints the icon and value text; the title and cost text
		/// keep their colors.
		/// </summary>
		void SetItemColor(Sprite upgradeBgImg, Color valueColor, bool upgradeBtnStatu)
		{
			upgradeBg.sprite = upgradeBgImg;
			typeIcon.color = valueColor;
			curPropertyValue.color = valueColor;
		}
	}

}
