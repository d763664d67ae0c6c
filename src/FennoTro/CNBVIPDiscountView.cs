/*
 * Drives the discounted state of the VIP subscription screen. It caches the regular and discount
 * buttons with their price labels, shows a countdown of the offer's remaining seconds, and fills
 * prices from CNBSubscribeVIPManager and the purchase manager's subscription table. Callers pick a
 * layout. SetViewToDiscount swaps all three plans to their discount buttons. OnlyOneSubscribeBtn
 * keeps the regular weekly button and blocks any later switch to the discount layout. The
 * countdown label is seeded once in Awake and then updated through the manager's countdown event
 * until the view is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro {
	public class CNBVIPDiscountView : MonoBehaviour {
		private Dictionary<string, GameObject> _allObjects;
		private GameObject _weekBtnUi;
		private GameObject _monthBtnUi;
		private GameObject _yearBtnUi;
		private GameObject _weekDiscountBtnUi;
		private GameObject _monthDiscountBtnUi;
		private GameObject _yearDiscountBtnUi;

		private GameObject _speacailOffer;
		private GameObject _weekOffIcon;

		private Text _weekDes;

		private Text _weekOriginalPrice;
		private Text _monthOriginalPrice;
		private Text _yearOriginalPrice;

		private Text _weekPriceOff;
		private Text _monthPriceOff;
		private Text _yearPriceOff;

		private Text _weekPrice;
		private Text _monthPrice;
		private Text _yearPrice;

		private Text _countDown;
		/// <summary>
		/// Set by OnlyOneSubscribeBtn and never cleared here; once it is true, SetViewToDiscount
		/// does nothing.
		/// </summary>
		private bool isShowOneSubcribeBtn;

		private void Awake () {
			_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);

			_weekBtnUi = _allObjects["WeekAllText"];
			_monthBtnUi = _allObjects["MonthSubscribeText"];
			_yearBtnUi = _allObjects["YearSubscribeText"];

			_weekDiscountBtnUi = _allObjects["DiscountWeekUI"];
			_monthDiscountBtnUi = _allObjects["DiscountMonthUI"];
			_yearDiscountBtnUi = _allObjects["DiscountYearUI"];

			_speacailOffer = _allObjects["SpeacailOffer"];
			_weekOffIcon = _allObjects["WeekOffIcon"];

			_weekDes = _allObjects["DiscountWeekDes"].GetComponent<Text>();

			_weekOriginalPrice = _allObjects["WeekOldPrice"].GetComponent<Text>();
			_monthOriginalPrice = _allObjects["MonthOldPrice"].GetComponent<Text>();
			_yearOriginalPrice = _allObjects["YearOldPrice"].GetComponent<Text>();
			_weekPriceOff = _allObjects["WeekOffDes"].GetComponent<Text>();
			_monthPriceOff = _allObjects["MonthOffDes"].GetComponent<Text>();
			_yearPriceOff = _allObjects["YearOffDes"].GetComponent<Text>();

			_weekPrice = _allObjects["DiscountWeekPrice"].GetComponent<Text>();
			_monthPrice = _allObjects["DiscountMonthPrice"].GetComponent<Text>();
			_yearPrice = _allObjects["DiscountYearPrice"].GetComponent<Text>();

			_countDown = _allObjects["Countdown"].GetComponent<Text>();

			// A negative remaining time leaves the label's prefab text; otherwise, for example,
			// 3725 seconds shows Ends in 01:02:05.
			if (MonoSingleton<CNBSubscribeVIPManager>.Instance.TodayRemindTime >= 0) {
				TimeSpan ts = TimeSpan.FromSeconds (MonoSingleton<CNBSubscribeVIPManager>.Instance.TodayRemindTime);
				_countDown.text = string.Format("Ends in {0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
			}

			// If the countdown utility does not exist yet at Awake, this view gets no tick updates
			// and keeps the seeded text.
			if (MonoSingleton<CNBSubscribeVIPManager>.Instance.CountDownUtil != null) {
				MonoSingleton<CNBSubscribeVIPManager>.Instance.CountDownUtil.OnCountDown += SetCountdownStatus;
			}
		}

		private void OnDestroy () {
			if (MonoSingleton<CNBSubscribeVIPManager>.Instance.CountDownUtil != null) {
				MonoSingleton<CNBSubscribeVIPManager>.Instance.CountDownUtil.OnCountDown -= SetCountdownStatus;
			}
		}

		public void SetViewToDiscount() {

			if (isShowOneSubcribeBtn) {
				return;
			}

			_weekBtnUi.SetActive (false);
			_monthBtnUi.SetActive (false);
			_yearBtnUi.SetActive (false);

			_weekDiscountBtnUi.SetActive (true);
			_monthDiscountBtnUi.SetActive (true);
			_yearDiscountBtnUi.SetActive (true);

			_speacailOffer.SetActive (true);
			_weekOffIcon.SetActive (true);

			// Prices are refreshed only on this path, so the one-button layout keeps whatever
			// price text the prefab holds.
			RefreshPriceDes ();
		}

		public void OnlyOneSubscribeBtn() {
			// Only the weekly plan is switched; the month and year objects keep their current
			// state.
			_weekBtnUi.SetActive (true);
			_weekDiscountBtnUi.SetActive (false);

			_speacailOffer.SetActive (true);
			_weekOffIcon.SetActive (false);

			isShowOneSubcribeBtn = true;
		}

		private void RefreshPriceDes () {
			_weekOriginalPrice.text = MonoSingleton<CNBSubscribeVIPManager>.Instance.VipWeekOriginalPrice;
			_monthOriginalPrice.text = MonoSingleton<CNBSubscribeVIPManager>.Instance.VipMonthOriginalPrice;
			_yearOriginalPrice.text = MonoSingleton<CNBSubscribeVIPManager>.Instance.VipYearOriginalPrice;

			// The newline puts OFF on its own line under the manager's discount text.
			_weekPriceOff.text = MonoSingleton<CNBSubscribeVIPManager>.Instance.VipWeakPriceOff + "\nOFF";
			_monthPriceOff.text = MonoSingleton<CNBSubscribeVIPManager>.Instance.VipMonthPriceOff + "\nOFF";
			_yearPriceOff.text = MonoSingleton<CNBSubscribeVIPManager>.Instance.VipYearPriceOff + "\nOFF";

			Dictionary<string, GiftClient.GiftIAPInfo> all = Singleton<CNBRoot.CNBPurchaseManager>.Instance.SubscribeDic;

			// A missing product key leaves that plan's labels unchanged; for a price of 2.99 the
			// weekly labels read 3 days free, then $2.99 per week and $2.99.
			if (all.ContainsKey ("cnb_subscribe_for_week_discount")) {
				GiftClient.GiftIAPInfo info = all["cnb_subscribe_for_week_discount"];
				_weekDes.text = string.Format("3 days free, then ${0} per week", info.price);
				_weekPrice.text = "$" + info.price;
			}

			if (all.ContainsKey ("cnb_subscribe_for_month_discount")) {
				GiftClient.GiftIAPInfo info = all["cnb_subscribe_for_month_discount"];
				_monthPrice.text = "$" + info.price;
			}

			if (all.ContainsKey ("cnb_subscribe_for_year_discount")) {
				GiftClient.GiftIAPInfo info = all["cnb_subscribe_for_year_discount"];
				_yearPrice.text = "$" + info.price;
			}
		}

		private void SetCountdownStatus (long remind) {
			// Same format as the Awake seed; the event passes the remaining seconds.
			TimeSpan ts = TimeSpan.FromSeconds (remind);
			_countDown.text = string.Format("Ends in {0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
		}
	}
}
