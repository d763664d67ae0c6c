/*
 * Entry button for the VIP subscription screen that shows a discount badge and removes itself once
 * the user is subscribing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CNBWindow;

namespace FennoTro {
	public class CNBVIPWidget : MonoBehaviour {
		private Dictionary<string, GameObject> _allObjects;

		private Button enterBtn;
		private GameObject _discountIcon;

		private void Awake () {
			_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);

			enterBtn = _allObjects ["EnterBtn"].GetComponent<Button>();

			_discountIcon = _allObjects ["DiscountIcon"];

			// Subscribed in Awake and removed in OnDestroy, so the widget destroys its own
			// GameObject as soon as the manager reports that a subscription is active.
			MonoSingleton<CNBSubscribeVIPManager>.Instance.OnSubscriptionStatuChange += OnSubscriptionStatuChange;
		}

		private void Start () {
			enterBtn.onClick.AddListener (()=>{
				GameObject subscribeViewGo = CNBTopWindow.Instance.ShowView ("VIP/CNBSubscribeVIPView");
				subscribeViewGo.GetComponent<CNBSubscribeVIPView>().RefreshThreeBtnUI();
				// After VIP is granted, the subscribe view runs this callback, which calls
				// OpenViewInQueue on the main view window queue.
				subscribeViewGo.GetComponent<CNBSubscribeVIPView>().AfterGetVIP = ()=>{
					CNBMainViewWindowQueue.Instance.OpenViewInQueue();
				};
			});

			// Read once at start; the badge does not follow later changes of IsDiscount.
			_discountIcon.SetActive (MonoSingleton<CNBSubscribeVIPManager>.Instance.IsDiscount);
		}

		private void OnDestroy () {
			MonoSingleton<CNBSubscribeVIPManager>.Instance.OnSubscriptionStatuChange -= OnSubscriptionStatuChange;
		}

		private void OnSubscriptionStatuChange (bool isSubscribing) {
			if (isSubscribing) {
				Destroy (gameObject);
			}
		}
	}
}
