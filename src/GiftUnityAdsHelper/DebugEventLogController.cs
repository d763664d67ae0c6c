/*
 * Static helper that creates one debug event log view from the DebugEventLogView resource and
 * forwards pretty-printed video and interstitial config JSON to DebugEventLogManager.
 */
using System;
using UnityEngine;
using GiftClient;

namespace GiftUnityAdsHelper
{
	public class DebugEventLogController
	{
		private static GameObject debugView;

		public DebugEventLogController ()
		{
		    ShowDebugView();
		}

		public static void ShowDebugView()
		{
			// Because the view is held in a static field, repeated calls, including each new
			// DebugEventLogController, reuse the existing view instead of instantiating another.
			if (debugView != null)
			{
				return;
			}
			// Debug logging is switched on before the view exists.
			DebugEventLogManager.EnableDebugLog();
			var prefab = Resources.Load<GameObject>("DebugEventLogView");
			var instance = UnityEngine.Object.Instantiate(prefab);

			instance.transform.localPosition = Vector3.zero;
			instance.transform.localScale = Vector3.one;
			instance.transform.parent = null;
			debugView = instance;
		}

		public static void ProvidePrettyPrintVideoConfigJson(string json)
		{
			Singleton<DebugEventLogManager>.Instance.SetVideoConfigWithPrettyPrintJson(json);
		}

		public static void ProvidePrettyPrintInterstitialConfigJson(string json)
		{
			Singleton<DebugEventLogManager>.Instance.SetInterstitialConfigWithPrettyPrintJson(json);
		}

		public static void DismissDebugView()
		{
			if (debugView != null)
			{
				UnityEngine.Object.Destroy(debugView);
			}
		}
	}
}
