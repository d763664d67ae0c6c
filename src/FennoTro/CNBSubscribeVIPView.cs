/*
 * Runs the VIP subscription window. It finds its child objects by name, fills in prices and reward
 * texts from the manager and the purchase catalogue, and wires the back, week, month and year
 * buttons. A subscribe button looks up its SKU, gets a "_discount" suffix when the manager is
 * discounting, and starts the store purchase. Success marks the manager as subscribed and closes
 * the window with AfterGetVIP; cancel sets the manager's cancel flag. The two public layout
 * methods move elements between a three-button and a one-button arrangement by re-anchoring them.
 */
using CNBData;
using CNBRoot;
using ZalleZa;
using CNBWindow;
using DG.Tweening;
using GiftClient;
using GiftCore.Iap;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace FennoTro
{
	public class CNBSubscribeVIPView : CNBWindowBase
	{
		private Dictionary<string, GameObject> _allObjects;

		private Button backBtn;

		private Button tryFreeBtn;

		private Button yearVipBtn;

		private Button monthVipBtn;

		private Text description3Text;

		private Text description4Text;

		private Text description5Text;

		private Text monthSubscribeText;

		private Text yearSubscribeText;

		private Text weekSubscribeText;

		private GameObject goodText;

		private GameObject moneyText;

		private LinkImageText textLink;

		private Transform vipCannonTran;

		private RectTransform titleTran;

		private RectTransform vipDescriptionsTran;

		private RectTransform iconTran;

		private RectTransform freeBtnTran;

		private GameObject otherSubscribeBtns;

		public Action OnClickBack;

		public Action AfterGetVIP;

		public bool isPopup;

		/// <summary>
		/// CollectAllGameObjects maps child names to objects. Every name looked up here must exist
		/// in the prefab, or the dictionary indexer throws.
		/// </summary>
		private void Awake()
		{
			_allObjects = GameUIUtils.CollectAllGameObjects(base.gameObject);
			backBtn = _allObjects["BackBtn"].GetComponent<Button>();
			tryFreeBtn = _allObjects["SubscribeBtn"].GetComponent<Button>();
			yearVipBtn = _allObjects["YearSubscribeBtn"].GetComponent<Button>();
			monthVipBtn = _allObjects["MonthSubscribeBtn"].GetComponent<Button>();
			description3Text = _allObjects["Des3Text"].GetComponent<Text>();
			description4Text = _allObjects["Des4Text"].GetComponent<Text>();
			description5Text = _allObjects["Des5Text"].GetComponent<Text>();
			weekSubscribeText = _allObjects["goodDesText"].GetComponent<Text>();
			yearSubscribeText = _allObjects["YearSubscribeText"].GetComponent<Text>();
			monthSubscribeText = _allObjects["MonthSubscribeText"].GetComponent<Text>();
			goodText = _allObjects["goodText"];
			moneyText = _allObjects["moneyText"];
			textLink = _allObjects["TermsDescription"].GetComponent<LinkImageText>();
			vipCannonTran = _allObjects["VipCannon"].transform;
			titleTran = _allObjects["Title"].GetComponent<RectTransform>();
			vipDescriptionsTran = _allObjects["VipDescriptions"].GetComponent<RectTransform>();
			iconTran = _allObjects["DisplayImg"].GetComponent<RectTransform>();
			freeBtnTran = tryFreeBtn.GetComponent<RectTransform>();
			otherSubscribeBtns = _allObjects["OtherSubscribeBtns"];
			OnAwake();
		}

		private void Start()
		{
			Singleton<EventLogger>.Instance.LogEvent("vip_shop", "action", "show");
			OnStart();
			RefreshText();
			AddBtnListener();
			// The discount component on the same object supplies the discounted prices; without a
			// discount, the catalogue prices fill the texts.
			if (MonoSingleton<CNBSubscribeVIPManager>.Instance.IsDiscount)
			{
				GetComponent<CNBVIPDiscountView>().SetViewToDiscount();
			}
			else
			{
				RefreshPriceDescription();
			}
			// The cannon slides 330 units right over 1.5 s and back, looping forever, on unscaled
			// time so it keeps moving while the game's time scale is changed.
			DOTween.Sequence().Append(vipCannonTran.DOLocalMoveX(330f, 1.5f).SetEase(Ease.InOutCubic)).Append(vipCannonTran.DOLocalMoveX(0f, 1.5f)
				.SetEase(Ease.InOutCubic))
				.SetLoops(-1)
				.SetAutoKill()
				.SetUpdate(isIndependentUpdate: true);
			StartCoroutine(CNBCoroutineUtil.DelayAction(0.2f, delegate
			{
				textLink.text = "This is an Auto-renewable subscription. Subscription is renewed unless turned off 24h before the period ends account will be charged for renewal as well. You may turn it off in your Account Setting. Any unused portion of a free trial period, if offered, will be forfeited when the user purchases a subscription. <a href=PrivacyPolicy>Privacy Policy</a> and <a href=TermsofUse>Terms of Use.</a>";
			}));
		}

		/// <summary>
		/// Removes the listener added in AddBtnListener, so the link text no longer calls back into
		/// this destroyed window.
		/// </summary>
		private void OnDestroy()
		{
			textLink.onHrefClick.RemoveListener(OnHrefClick);
		}

		private void AddBtnListener()
		{
			textLink.onHrefClick.AddListener(OnHrefClick);
			backBtn.onClick.AddListener(delegate
			{
				Singleton<EventLogger>.Instance.LogEvent("vip_shop", "action", "close");
				// Close runs AfterCloseAnim after its animation, so OnClickBack fires only once
				// the window has closed.
				AfterCloseAnim = delegate
				{
					if (OnClickBack != null)
					{
						OnClickBack();
					}
				};
				Close();
			});
			// The suffix is fixed when the listeners are added; a later change to IsDiscount does
			// not change which SKUs the buttons buy.
			string discount = MonoSingleton<CNBSubscribeVIPManager>.Instance.IsDiscount ? "_discount" : string.Empty;
			tryFreeBtn.onClick.AddListener(delegate
			{
				DoSubscribe("cnb_subscribe_for_week" + discount);
			});
			monthVipBtn.onClick.AddListener(delegate
			{
				DoSubscribe("cnb_subscribe_for_month" + discount);
			});
			yearVipBtn.onClick.AddListener(delegate
			{
				DoSubscribe("cnb_subscribe_for_year" + discount);
			});
		}

		/// <summary>
		/// Fills each plan's text only when its non-discount SKU is in the catalogue; a missing SKU
		/// leaves the prefab text as it is.
		/// </summary>
		private void RefreshPriceDescription()
		{
			Dictionary<string, GiftIAPInfo> subscribeDic = Singleton<CNBPurchaseManager>.Instance.SubscribeDic;
			if (subscribeDic.ContainsKey("cnb_subscribe_for_week"))
			{
				GiftIAPInfo giftIAPInfo = subscribeDic["cnb_subscribe_for_week"];
				weekSubscribeText.text = $"3 days free, then ${giftIAPInfo.price} per week";
			}
			if (subscribeDic.ContainsKey("cnb_subscribe_for_month"))
			{
				GiftIAPInfo giftIAPInfo2 = subscribeDic["cnb_subscribe_for_month"];
				monthSubscribeText.text = $"1 MONTH ${giftIAPInfo2.price}";
			}
			if (subscribeDic.ContainsKey("cnb_subscribe_for_year"))
			{
				GiftIAPInfo giftIAPInfo3 = subscribeDic["cnb_subscribe_for_year"];
				yearSubscribeText.text = $"1 YEAR  ${giftIAPInfo3.price}";
			}
		}

		/// <summary>
		/// An SKU missing from the catalogue makes the click do nothing. Results other than ok and
		/// cancel leave all state unchanged.
		/// </summary>
		private void DoSubscribe(string sku)
		{
			Dictionary<string, GiftIAPInfo> subscribeDic = Singleton<CNBPurchaseManager>.Instance.SubscribeDic;
			if (subscribeDic.ContainsKey(sku))
			{
				GiftIAPInfo iAPInfo = subscribeDic[sku];
				Singleton<EventLogger>.Instance.LogEvent("vip_shop", "action", iAPInfo.product_id);
				Singleton<CNBPurchaseManager>.Instance.Subscribe(iAPInfo, delegate (PurchaseManager.eIapResult result, Product product, string error)
				{
					if (result == PurchaseManager.eIapResult.ok)
					{
						Client.UpdateCurrentUserVIPState(1, null, null);
						SubscriptionFunction();
					}
					else if (result == PurchaseManager.eIapResult.cancel)
					{
						// This flag makes the manager queue the VIP view again for a
						// non-subscriber.
						MonoSingleton<CNBSubscribeVIPManager>.Instance.IsClickCancelInIapStore = true;
					}
				}, null);
			}
		}

		/// <summary>
		/// Setting IsSubscribing unlocks the VIP cannon skin before it is equipped below. The equip
		/// and the notification happen only when the home view is present.
		/// </summary>
		private void SubscriptionFunction()
		{
			MonoSingleton<CNBSubscribeVIPManager>.Instance.IsSubscribing = true;
			Singleton<EventLogger>.Instance.LogEvent("vip_source", "action", isPopup ? "pop" : "click");
			if ((bool)WindowManager.GetView("HomeView/CNBHomeView"))
			{
				Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID = MonoSingleton<CNBSubscribeVIPManager>.Instance.VipCannonID;
				NotificationCenter.DefaultCenter.PostNotification(this, BelmeRix.BelmeRixNotificationConst.OnCannonSkinChange);
			}
			// The view type is queued again right after a purchase, so the main view queue gets
			// another VipSubscribeView entry.
			MonoSingleton<CNBMainViewWindowQueue>.Instance.EnQueue(WindowType.VipSubscribeView);
			AfterCloseAnim = delegate
			{
				if (AfterGetVIP != null)
				{
					AfterGetVIP();
				}
			};
			Close();
		}

		private void RefreshText()
		{
			// Clearing the flag here means the manager uses its regular, non-first-display order
			// from then on.
			if (MonoSingleton<CNBSubscribeVIPManager>.Instance.IsFirstDisplayUI)
			{
				moneyText.GetComponent<Text>().text = "START";
				MonoSingleton<CNBSubscribeVIPManager>.Instance.IsFirstDisplayUI = false;
			}
			description3Text.text = "From " + MonoSingleton<CNBSubscribeVIPManager>.Instance.VipRewardCoinCount + " free";
			description5Text.text = "From " + MonoSingleton<CNBSubscribeVIPManager>.Instance.VipRewardDiamondCount + " free";
			description4Text.text = MonoSingleton<CNBSubscribeVIPManager>.Instance.VipDailyRevivalDefaultTimes + " Revives every day";
		}

		public void SetRevivesTextColor()
		{
			description4Text.color = Color.red;
		}

		/// <summary>
		/// The text switch chooses between the two price texts. Under a discount, it also hides the
		/// back button for 3 seconds when the switch is off, hides the terms text, and moves the
		/// block lower to make room for the row of other buttons.
		/// </summary>
		public void RefreshThreeBtnUI()
		{
			bool subscribeVipTextDesSwicher = Singleton<CNBGlobalFunctionSwitchManager>.Instance.SubscribeVipTextDesSwicher;
			RectTransform component = otherSubscribeBtns.GetComponent<RectTransform>();
			goodText.SetActive(subscribeVipTextDesSwicher);
			moneyText.SetActive(!subscribeVipTextDesSwicher);
			freeBtnTran.sizeDelta = new Vector2(660f, 118f);
			if (MonoSingleton<CNBSubscribeVIPManager>.Instance.IsDiscount)
			{
				if (!subscribeVipTextDesSwicher)
				{
					backBtn.gameObject.SetActive(value: false);
					StartCoroutine(CNBCoroutineUtil.DelayAction(3f, delegate
					{
						backBtn.gameObject.SetActive(value: true);
					}));
				}
				textLink.gameObject.SetActive(value: false);
				SetTargetAnchor(ref titleTran, new Vector2(0.5f, 0.816f));
				SetTargetAnchor(ref vipDescriptionsTran, new Vector2(0.5f, 0.65f));
				SetTargetAnchor(ref iconTran, new Vector2(0.5f, 0.407f));
				SetTargetAnchor(ref component, new Vector2(0.5f, 0.115f));
				SetTargetAnchor(ref freeBtnTran, new Vector2(0.5f, 0.309f));
			}
			else
			{
				SetTargetAnchor(ref titleTran, new Vector2(0.5f, 0.821f));
				SetTargetAnchor(ref vipDescriptionsTran, new Vector2(0.5f, 0.644f));
				SetTargetAnchor(ref iconTran, new Vector2(0.5f, 0.452f));
				SetTargetAnchor(ref freeBtnTran, new Vector2(0.5f, 0.366f));
			}
			otherSubscribeBtns.SetActive(value: true);
		}

		/// <summary>
		/// With the switch off, the back button is hidden for 3 seconds, the terms text is hidden,
		/// and the layout moves down. Under a discount, the week text shows the discounted weekly
		/// price.
		/// </summary>
		public void RefreshOneBtnsUI()
		{
			bool subscribeVipTextDesSwicher = Singleton<CNBGlobalFunctionSwitchManager>.Instance.SubscribeVipTextDesSwicher;
			goodText.SetActive(subscribeVipTextDesSwicher);
			moneyText.SetActive(!subscribeVipTextDesSwicher);
			if (!subscribeVipTextDesSwicher)
			{
				backBtn.gameObject.SetActive(value: false);
				StartCoroutine(CNBCoroutineUtil.DelayAction(3f, delegate
				{
					backBtn.gameObject.SetActive(value: true);
				}));
				textLink.gameObject.SetActive(value: false);
				SetTargetAnchor(ref titleTran, new Vector2(0.5f, 0.78f));
				SetTargetAnchor(ref vipDescriptionsTran, new Vector2(0.5f, 0.598f));
				SetTargetAnchor(ref iconTran, new Vector2(0.5f, 0.326f));
				SetTargetAnchor(ref freeBtnTran, new Vector2(0.5f, 0.175f));
			}
			if (MonoSingleton<CNBSubscribeVIPManager>.Instance.IsDiscount)
			{
				GetComponent<CNBVIPDiscountView>().OnlyOneSubscribeBtn();
				Dictionary<string, GiftIAPInfo> subscribeDic = Singleton<CNBPurchaseManager>.Instance.SubscribeDic;
				if (subscribeDic.ContainsKey("cnb_subscribe_for_week_discount"))
				{
					GiftIAPInfo giftIAPInfo = subscribeDic["cnb_subscribe_for_week_discount"];
					weekSubscribeText.text = $"3 days free, then ${giftIAPInfo.price} per week";
				}
			}
		}

		/// <summary>
		/// Anchor min and max are set to the same normalized point, and the offset is zeroed, so
		/// the element is centred on that point. For (0.5, 0.816) it sits centred horizontally at
		/// 81.6% of the parent's height.
		/// </summary>
		private void SetTargetAnchor(ref RectTransform transform, Vector2 vector)
		{
			transform.anchorMin = vector;
			transform.anchorMax = vector;
			transform.anchoredPosition = Vector2.zero;
		}

		protected override void DestroyAction()
		{
			Singleton<CNBTopWindow>.Instance.CloseView("VIP/CNBSubscribeVIPView");
		}

		/// <summary>
		/// The names match the href values written into the terms text in Start; any other name
		/// does nothing.
		/// </summary>
		private void OnHrefClick(string hrefName)
		{
			if (hrefName == "PrivacyPolicy")
			{
				Application.OpenURL("http://policies.example/private-policy/");
			}
			else if (hrefName == "TermsofUse")
			{
				Application.OpenURL("http://terms.example/terms-of-service-2/");
			}
		}
	}
}
