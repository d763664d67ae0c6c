/*
 * Creates the debug view prefab at most once, and only in debug builds, then destroys it on
 * request; the static field holds that single instance.
 */
using UnityEngine;

namespace CNBDebug
{
	public class CNBDebugController : Singleton<CNBDebugController>
	{
		private static GameObject debugView;
		
		public static void ShowDebugView()
		{
			if (!Debug.isDebugBuild)
			{
				return;
			}
			// Unity's null check treats a destroyed view as null, so a dismissed view can be shown
			// again.
			if (debugView != null)
			{
				return;
			}
			GameObject template = Resources.Load<GameObject>("Debug/CNBDebugView");
			GameObject go = Object.Instantiate(template);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.transform.parent = null;
			debugView = go;
		}

		public static void DismissDebugView()
		{
			if (debugView != null)
			{
				Object.Destroy(debugView);
			}
		}
	}
}
