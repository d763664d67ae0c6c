/*
 * Thin singleton facade that checks, opens with the Normal flag, and closes views by name through
 * WindowManager, returning the opened view's GameObject.
 */
using UnityEngine;
using FennoTro;

namespace CNBWindow {
	public class CNBNormalWindow : Singleton<CNBNormalWindow> {
		public bool CheckView (string windowName) {
			return WindowManager.GetView (windowName);
		}

		public GameObject ShowView (string windowName) {
			return WindowManager.ShowView (windowName, WindowManager.WindowFlag.Normal);
		}

		public void CloseView (string windowName) {
			WindowManager.CloseView (windowName);
		}
	}
}
