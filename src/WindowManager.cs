/*
 * Keeps one screen-space canvas for each integer distance and instantiates named view prefabs
 * under those canvases, with at most one live instance per view name. ShowView gets or builds the
 * canvas through GetWindow and CreateCanvas, loads the prefab through AssetUtils, and records the
 * instance by name. The CloseView overloads drop that record and pass the object to DestroyView.
 * Pop-ups go on the distance -1 canvas: opening one turns off raycasts and interaction on the
 * CanvasGroup of every other canvas, and DestroyView turns them back on when the last pop-up child
 * goes. All state is static and shared.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class WindowManager : MonoBehaviour {

	public const int PopUpWindowDistance = -1;
	public const int NormalWindowDistance = 10;
	public const int BackgroundWindowDistance = 100;
	/// <summary>The distances the game's windows sit at.</summary>
	public static class WindowFlag { public const int Normal = NormalWindowDistance; }
	/// <summary>
	/// Holds one canvas per distance, created lazily by GetWindow. The views map holds one instance
	/// per view name, which ShowView replaces when the name is shown again.
	/// </summary>
	private static Dictionary<int, GameObject> windows = new Dictionary<int, GameObject>();
	private static Dictionary<string, GameObject> views = new Dictionary<string, GameObject>();
	/// <summary>
	/// Read only when a canvas is created, so a new design resolution affects only canvases built
	/// afterwards.
	/// </summary>
	private static Vector2 _designResolution = new Vector2(414,736);

	public static void SetDesignResolution(Vector2 resolution)
	{
		_designResolution = resolution;
	}

	public static Vector2 GetDesignResolution()
	{
		return _designResolution;
	}

	public static void Clear() {
		// Iterates over copies because CloseView and Remove change the live dictionaries, and
		// changing a Dictionary while enumerating it throws.
		Dictionary<string, GameObject> temp = new Dictionary<string, GameObject> (views);
		foreach (KeyValuePair<string, GameObject> kv in temp) {
			CloseView (kv.Key);
		}

		Dictionary<int, GameObject> windowTemp = new Dictionary<int, GameObject> (windows);
		foreach (KeyValuePair<int, GameObject> kv in windowTemp) {
			GameObject window = windows [kv.Key];
			Destroy(window);
			windows.Remove(kv.Key);
		}
	}

	public static GameObject ShowPopUpWindow(string viewName)
	{
		return ShowPopUpView (viewName);
	}

	public static GameObject ShowPopUpView(string viewName) {
		// Interaction on the other canvases stays off until DestroyView sees the last pop-up child
		// of the -1 canvas go.
		userInteractionEnabled (false);
		return ShowView (viewName, PopUpWindowDistance);
	}

	public static GameObject ShowWindow(string viewName, int distance = NormalWindowDistance) {
		return ShowView (viewName, distance);
	}

	public static GameObject ShowView(string viewName,int distance = NormalWindowDistance) {
		GameObject view = null;
		// Showing a name again destroys the old instance first, so the name never points at two
		// objects.
		if (views.TryGetValue (viewName, out view)) {
			CloseView(viewName);
		}
		GameObject window = GetWindow (distance);
		GameObject prefab = GetPrefab(viewName);
		// Passing false keeps the prefab's local layout relative to the canvas instead of
		// preserving its world position.
		view = GameObject.Instantiate(prefab, window.transform, false) as GameObject;
		views [viewName] = view;
		return view;
	}

	public static void CloseAllViews(int distance = NormalWindowDistance) {
		GameObject window;
		windows.TryGetValue (distance, out window);
		if (window != null) {
			// GetComponentsInChildren includes the canvas's own Transform, so it is skipped to
			// keep the surface itself alive.
			foreach (Transform t in window.GetComponentsInChildren<Transform>()) {
				if (t != window.transform) {
					// Every descendant is passed in, not just direct children. Views registered in
					// views lose their entry, and any other descendant is still destroyed.
					CloseView(t.gameObject);
				}
			}
		}
	}

	public static void CloseWindow(string name)
	{
		CloseView (name);
	}

	public static void CloseWindow(GameObject go)
	{
		CloseView (go);
	}

	public static void CloseView(string name) {
		if (name == null) {
			return;
		}
		GameObject go;
		if (views.TryGetValue (name, out go)) {
			views.Remove(name);
			DestroyView(go);
		}
	}

	public static void CloseView(GameObject go) {
		if (go == null) {
			return;
		}
		string name = null;
		// The reverse lookup is a linear scan by object. The object is destroyed even when no name
		// maps to it.
		foreach (KeyValuePair<string, GameObject> kv in views) {
			if (kv.Value == go) {
				name = kv.Key;
				break;
			}
		}
		if (!string.IsNullOrEmpty(name)) {
			views.Remove (name);
		}
		DestroyView (go);
	}

	private static void DestroyView(GameObject go)
	{
		Transform parent = go.transform.parent;
		if (Application.isPlaying)
		{
			GameObject.Destroy(go);
		}
		else
		{
			GameObject.DestroyImmediate(go);
		}
		GameObject window;
		// In play mode Destroy is deferred to the end of the frame, so the closing view still
		// counts. A child count of one under the pop-up canvas means it was the last pop-up.
		if (windows.TryGetValue(PopUpWindowDistance, out window) && window.transform != null && parent == window.transform && window.transform.childCount == 1) {
			userInteractionEnabled (true);
		}
	}

	private static void userInteractionEnabled(bool enabled)
	{
		foreach (KeyValuePair<int, GameObject>kv in windows)
		{
			if (kv.Key != PopUpWindowDistance)
			{
				kv.Value.GetComponent<CanvasGroup>().blocksRaycasts = enabled;
				kv.Value.GetComponent<CanvasGroup>().interactable = enabled;
			}
		}
	}

	public static GameObject GetView(string viewName) {
		GameObject view = null;
		views.TryGetValue (viewName, out view);
		return view;
	}

	public static GameObject GetWindow(int distance = NormalWindowDistance) {
		GameObject window;
		// Rebuilds the canvas when the key is missing or when the stored canvas was destroyed,
		// since a destroyed Unity object compares equal to null.
		if (!windows.TryGetValue (distance, out window)) {
			window = CreateCanvas (distance);
			windows [distance] = window;
		}
		if (window == null) {
			window = CreateCanvas (distance);
			windows [distance] = window;
		}
		return window;
	}
	
	private static GameObject GetPrefab(string name) {
		return AssetUtils.GetPrefabView (name, true);
	}

	/// <summary>
	/// Pop-ups render as an overlay with sortingOrder short.MaxValue so they sit above every other
	/// surface; for the others, an orthographic main camera puts them in camera space at
	/// planeDistance = distance, so a larger distance is farther back.
	/// </summary>
	private static GameObject CreateCanvas(int distance) {
		GameObject window = new GameObject ();
		if (distance == PopUpWindowDistance) {
			window.name = "Window(Pop)";
		} else if (distance == NormalWindowDistance) {
			window.name = "Window(Normal)";
		} else {
			window.name = "Window(" + distance + ")";
		}

		Canvas c = window.AddComponent<Canvas> ();
		if (distance == PopUpWindowDistance) {
			c.renderMode = RenderMode.ScreenSpaceOverlay;
			c.sortingOrder = short.MaxValue;

		} else {
			if (Camera.main.orthographic) {
				c.renderMode = RenderMode.ScreenSpaceCamera;
				c.worldCamera = Camera.main;
				c.planeDistance = distance;
			} else {
				// With a perspective main camera the canvas falls back to overlay with order
				// -distance. For example, distance 10 gives -10 and 100 gives -100, which draws
				// behind.
				c.renderMode = RenderMode.ScreenSpaceOverlay;
				c.sortingOrder = -distance;
			}
		}
		CanvasScaler cs = window.AddComponent<CanvasScaler> ();
		cs.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
		cs.referenceResolution = _designResolution;
		GraphicRaycaster gr = window.AddComponent<GraphicRaycaster> ();
		// userInteractionEnabled calls GetComponent<CanvasGroup> on each canvas, so every canvas
		// needs this component.
		CanvasGroup cg = window.AddComponent<CanvasGroup>();
		return window;
	}
}
