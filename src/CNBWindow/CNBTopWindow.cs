/*
 * Singleton facade over WindowManagerV2 for views under the Top flag: it creates the top window,
 * checks, shows and closes views, and opens the in-game guide along with a running count of how
 * often the guide was shown.
 */
using UnityEngine;
using FennoTro;
using BelmeRix;

namespace CNBWindow {
	public class CNBTopWindow :Singleton<CNBTopWindow> {
		public void CreateWindow () {
			WindowManagerV2.GetWindow (WindowManagerV2.WindowFlag.Top, true, WindowManagerV2.WindowLayer.Popup);
		}

		public bool CheckView (string windowName) {
			return WindowManagerV2.GetView (windowName, WindowManagerV2.WindowFlag.Top);
		}

		public GameObject ShowView (string windowName) {
			WindowManagerV2.WindowLayer l = WindowManagerV2.WindowLayer.Popup;

			// Ordinal, case-sensitive match: only this exact name goes to the Upgrade layer, and
			// any other view, such as VIP/CNBSubscribeVIPView, uses Popup.
			if (string.Equals (windowName, "CNBUpgradeGuideView")) {
				l = WindowManagerV2.WindowLayer.Upgrade;
			}

			return WindowManagerV2.ShowView (windowName, WindowManagerV2.WindowFlag.Top, false, true, true, l);
		}

		public void CloseView (string windowName) {
			WindowManagerV2.CloseView (WindowManagerV2.WindowFlag.Top);
		}

		private int _showPlayGameGuideTimes;

		public void ShowPlayGameGuide (Vector3 gunCarriagePosition, GameObject brick, bool swipeLeft) {
			// Incremented before showing, so the first guide gets 1; the count lives on this
			// singleton and nothing here resets it.
			_showPlayGameGuideTimes++;
			GameObject go = WindowManagerV2.ShowView ("CNBGuideView", WindowManagerV2.WindowFlag.Top, false, false, false);
			BelmeRixGuideView v = go.GetComponent<BelmeRixGuideView> ();
			v.RefreshUI (gunCarriagePosition, brick, swipeLeft, _showPlayGameGuideTimes);
		}
	}
}
