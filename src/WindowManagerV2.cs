/*
 * Keeps one screen-space canvas per integer distance and, for each distance, a stack of
 * WindowViewInfo records whose last entry is the top view. ShowView instantiates a prefab onto the
 * canvas and gives it its own Canvas, GraphicRaycaster and WindowViewController. It then raises
 * the new view's sort orders above the current top, optionally hides the view beneath, and calls
 * the lifecycle hooks on both controllers. CloseView, CloseToView and CloseAllViews pop the stack,
 * re-show and re-enable whatever becomes the top, and call the matching hooks. Pop-ups use
 * distance -1 and block raycasts on every other canvas until the last pop-up child is destroyed.
 * All state is static.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class WindowViewInfo {
	public string Name;
	public GameObject View;
	public bool HidePreviousView;

	public WindowViewInfo(string name, GameObject view, bool HidePreviousView) {
		this.Name = name;
		this.View = view;
		this.HidePreviousView = HidePreviousView;
	}

	/// <summary>
	/// Two records are equal when their names match and they hold the same view object. l, r and
	/// l.View must be non-null.
	/// </summary>
	public static bool Equals(WindowViewInfo l, WindowViewInfo r) {
		return l.Name == r.Name && l.View.Equals(r.View);
	}

	/// <summary>
	/// The hash depends only on the view's instance ID, so records that are equal by Equals hash
	/// alike. View must be set.
	/// </summary>
	public override int GetHashCode() {
		return View.GetInstanceID ();
	}
}

public class WindowManagerV2 : MonoBehaviour {
	public const int PopUpWindowDistance = -1;
	public const int NormalWindowDistance = 10;
	public const int BackgroundWindowDistance = 100;
	/// <summary>The distances the game's windows sit at: the Top canvas is "Window(5)".</summary>
	public static class WindowFlag { public const int Top = ViewLayer.TopForce; }
	/// <summary>Sorting orders of a window's canvas.</summary>
	public struct WindowLayer {
		private int order;
		public static readonly WindowLayer Popup = new WindowLayer { order = 10 };
		public static readonly WindowLayer Upgrade = new WindowLayer { order = 20 };
		/// <summary>
		/// The order field is reachable only through this conversion, so a layer can be passed
		/// wherever an int is expected; for example, orderLayer: WindowLayer.Popup gives 10.
		/// </summary>
		public static implicit operator int (WindowLayer l) { return l.order; }
	}
	private static Dictionary<int, GameObject> windows = new Dictionary<int, GameObject>();
	/// <summary>
	/// Index 0 is the bottom and the last entry is the top. Only ShowView adds entries.
	/// </summary>
	private static Dictionary<int, List<WindowViewInfo>> viewStacks = new Dictionary<int, List<WindowViewInfo>>();
	private static Vector2 _designResolution = new Vector2(414,736);

	public static void SetDesignResolution(Vector2 resolution)
	{
		_designResolution = resolution;
	}

	public static Vector2 GetDesignResolution()
	{
		return _designResolution;
	}

	public static GameObject ShowPopUpView(string viewName) {
		userInteractionEnabled (false);
		GameObject view = ShowView (viewName, PopUpWindowDistance);
		// The pop-up stack may still be empty when the view fails to load, and then nothing would
		// re-enable the other canvases, so this restores them at once.
		if (view == null && GetTopView (PopUpWindowDistance) == null) {
			userInteractionEnabled (true);
		}
		return view;
	}

	public static GameObject ShowView(string viewName, int distance = NormalWindowDistance, bool hidePreviousView = true, bool isScreenMatchWidth = true, bool needScreenLastWindowClick = true, int orderLayer = 0) {
		// Returns before any state changes, so an empty name leaves no canvas or stack behind.
		if (string.IsNullOrEmpty (viewName)) {
			return null;
		}
		
		GameObject view = null;
		List<WindowViewInfo> viewStack = null;
		if (!viewStacks.TryGetValue (distance, out viewStack)) {
			// A new list is stored only at the end, so a failed prefab load registers no empty
			// stack.
			viewStack = new List<WindowViewInfo>();
		}
		// Views destroyed elsewhere compare equal to null and are dropped here, so the top read
		// below is a live object.
		viewStack.RemoveAll (info => info.View == null);
		GameObject window = GetWindow (distance, isScreenMatchWidth, orderLayer);
		GameObject prefab = GetPrefab(viewName);
		if (prefab == null) {
			return null;
		}
		view = GameObject.Instantiate(prefab, window.transform, false) as GameObject;
		view.name = viewName;
		if (view == null) {
			return null;
		}
		// The view needs its own root Canvas so it can be hidden, and so overrideSorting can lift
		// its order above the view beneath. The raycaster lets it take clicks on that canvas.
		if (view.GetComponent<Canvas> () == null) {
			view.AddComponent<Canvas> ();
		}

		if(view.GetComponent<GraphicRaycaster>() == null) {
			view.AddComponent<GraphicRaycaster> ();
		}
		if (GetWindowViewController (view) == null) {
			view.AddComponent<WindowViewController> ();
		}
		WindowViewController controller = GetWindowViewController(view);
		// Duplicate names are allowed. GetViewIndex then finds the topmost match and GetView finds
		// the lowest.
		WindowViewInfo newViewInfo = new WindowViewInfo (viewName, view, hidePreviousView);
		// The first view on a distance gets ViewDidAppear with null.
		if (viewStack.Count == 0) {
			controller.ViewDidAppear(null);
		}
		if (viewStack.Count >= 1) {
			WindowViewInfo topViewInfo = viewStack[viewStack.Count-1];
			WindowViewController topController = GetWindowViewController(topViewInfo.View);
			// Hooks run in this order: the old top is covered, it disappears only if the new view
			// is opaque, and then the new view appears with the old top as its predecessor.
			topController.ViewIsCovered(newViewInfo);
			if (controller.IsOpaque()) {
				topController.ViewDidDisappear(newViewInfo);
			}
			controller.ViewDidAppear(topViewInfo);
			if (hidePreviousView) {
				Canvas topCanvas = topViewInfo.View.GetComponent<Canvas>();
				HideViewDisplay(topCanvas);
			}
			
			// When needScreenLastWindowClick is true (the default), the covered view stops taking
			// clicks. CloseView and CloseToView turn its raycaster back on.
			topViewInfo.View.GetComponent<GraphicRaycaster>().enabled = !needScreenLastWindowClick;

			// Lifts the new view clear of the old top. For example, old max 5 and new min 0 give
			// an increase of 6, so new orders 0 and 3 become 6 and 9.
			ConfigViewLayer(view.GetComponent<Canvas>(), topViewInfo.View.GetComponent<Canvas>());
			
			// If the old top was opened with HidePreviousView, the view two below the new one is
			// hidden again, whatever its current display state.
			if (viewStack.Count >= 2 && topViewInfo.HidePreviousView) {
				WindowViewInfo previousTopViewInfo = viewStack[viewStack.Count-2];
				Canvas topCanvas = previousTopViewInfo.View.GetComponent<Canvas>();
				HideViewDisplay(topCanvas);
			}
		}
		viewStack.Add(newViewInfo);
		// Stores the list back so that a stack created above becomes registered.
		viewStacks[distance] = viewStack;
		return view;
	}

	/// <summary>
	/// Only Canvas and particle renderer components are disabled, inactive children included. The
	/// GameObjects stay active.
	/// </summary>
	private static void HideViewDisplay(Canvas c) {
		SetAllCanvasEnable(false, c);
		SetAllParticleRenderable(false, c);
	}

	private static void RestoreViewDisplay(Canvas c) {
		SetAllCanvasEnable(true, c);
		SetAllParticleRenderable(true, c);
	}

	private static void SetAllCanvasEnable(bool enable, Canvas c) {
		List<Canvas> canvasList= new List<Canvas>();
		c.GetComponentsInChildren<Canvas>(true, canvasList);
		for (int i = 0; i < canvasList.Count; ++ i) {
			Canvas temp = canvasList[i];
			temp.enabled = enable;
		}
	}

	private static void SetAllParticleRenderable(bool renderable, Canvas c) {
		List<ParticleSystem> particleList= new List<ParticleSystem>();
		c.GetComponentsInChildren<ParticleSystem>(true, particleList);
		for (int i = 0; i < particleList.Count; ++ i) {
			ParticleSystem temp = particleList[i];
			ParticleSystemRenderer ps = temp.GetComponent<ParticleSystemRenderer>();
			ps.enabled = renderable;
		}
	}

	private static void ConfigViewLayer(Canvas current, Canvas last) {
		int lastOrderCount = GetViewMaxLayerSortingOrder (last);
		int currentOrderCount = GetViewMinLayerSortingOrder (current);
		if (currentOrderCount <= lastOrderCount) {
			int increaseCount = lastOrderCount - currentOrderCount + 1;
			ModifyViewLayerSortingOrder (current, increaseCount);
		}
	}

	/// <summary>
	/// Starts at 0, so the result is never below 0. Only particle renderers on sorting layer ID 0,
	/// the default layer, are counted. For example, canvases at -3 and 4 with a default-layer
	/// particle at 7 give 7.
	/// </summary>
	private static int GetViewMaxLayerSortingOrder(Canvas view)
	{
		List<Canvas> canvasList = new List<Canvas> ();
		view.GetComponentsInChildren<Canvas> (true, canvasList);
		List<ParticleSystem> particleList = new List<ParticleSystem> ();
		view.GetComponentsInChildren<ParticleSystem> (true, particleList);
		int result = 0;
		for (int i = 0; i < canvasList.Count; ++i) {
			Canvas temp = canvasList[i];
			if(temp.sortingOrder > result)
			{
				result = temp.sortingOrder;
			}
		}
		for (int i = 0; i < particleList.Count; ++i) {
			ParticleSystem temp = particleList[i];
			ParticleSystemRenderer ps = temp.GetComponent<ParticleSystemRenderer> ();
			if(ps.sortingLayerID == 0 && ps.sortingOrder > result)
			{
				result = ps.sortingOrder;
			}
		}
		return result;
	}

	/// <summary>
	/// Starts at 0, so the result is never above 0. This mirrors the max scan above.
	/// </summary>
	private static int GetViewMinLayerSortingOrder(Canvas view)
	{
		List<Canvas> canvasList = new List<Canvas> ();
		view.GetComponentsInChildren<Canvas> (true, canvasList);
		List<ParticleSystem> particleList = new List<ParticleSystem> ();
		view.GetComponentsInChildren<ParticleSystem> (true, particleList);
		int result = 0;
		for (int i = 0; i < canvasList.Count; ++i) {
			Canvas temp = canvasList[i];
			if(temp.sortingOrder < result)
			{
				result = temp.sortingOrder;
			}
		}
		for (int i = 0; i < particleList.Count; ++i) {
			ParticleSystem temp = particleList[i];
			ParticleSystemRenderer ps = temp.GetComponent<ParticleSystemRenderer> ();
			if(ps.sortingLayerID == 0 && ps.sortingOrder < result)
			{
				result = ps.sortingOrder;
			}
		}
		return result;
	}

	private static void ModifyViewLayerSortingOrder(Canvas view, int baseIncreaseCount) {
		// With overrideSorting on, the root canvas uses its own sortingOrder instead of inheriting
		// from the window canvas. Every canvas and default-layer particle shifts by the same
		// amount, so their relative order is kept.
		view.overrideSorting = true;
		List<Canvas> canvasList = new List<Canvas> ();
		view.GetComponentsInChildren<Canvas> (true, canvasList);
		List<ParticleSystem> particleList = new List<ParticleSystem> ();
		view.GetComponentsInChildren<ParticleSystem> (true, particleList);
		for (int i = 0; i < canvasList.Count; ++i) {
			Canvas temp = canvasList[i];
			temp.sortingOrder += baseIncreaseCount;
		}
		for (int i = 0; i < particleList.Count; ++i) {
			ParticleSystem temp = particleList[i];
			ParticleSystemRenderer ps = temp.GetComponent<ParticleSystemRenderer> ();
			if(ps.sortingLayerID == 0)
			{
				ps.sortingOrder += baseIncreaseCount;
			}
		}
	}

	public static void CloseAllViews(int distance = NormalWindowDistance) {
		GameObject window;
		windows.TryGetValue (distance, out window);
		if (window != null) {
			// Pops once for every Transform found, the canvas itself included. Calls beyond the
			// stack's size return at once because the stack is empty by then.
			foreach (Transform t in window.GetComponentsInChildren<Transform>()) {
                CloseView(distance);
			}
            viewStacks.Remove(distance);
		}
	}

	/// <summary>
	/// Pops only the top view of that distance.
	/// </summary>
	public static void CloseWindow(int distance = NormalWindowDistance)
	{
		CloseView (distance);
	}

	/// <summary>
	/// Pops every view above the last view with this name. For example, with a stack of A, B, C, D,
	/// CloseToView("B") pops D and then C, and B becomes the top. An unknown name does nothing.
	/// </summary>
	public static void CloseToView(string name, int distance = NormalWindowDistance)
	{
		int viewIndex = GetViewIndex(name, distance);
		if(viewIndex < 0)
		{
			return;
		}
		List<WindowViewInfo> viewStack = null;
		if( viewStacks.TryGetValue(distance, out viewStack) )
		{
			int viewStackIndex = viewStack.Count - 1;
			WindowViewInfo lastViewInfo;
			WindowViewInfo innerViewInfo = null;
			while( viewStackIndex > viewIndex )
			{
				// Records the view directly above the target (C in that example) so the target's
				// hooks can name it.
				if(viewStackIndex == viewIndex + 1)
				{
					innerViewInfo = viewStack[viewStackIndex];
				}
				lastViewInfo = viewStack[viewStackIndex];
				WindowViewController viewController = GetWindowViewController(lastViewInfo.View);
				// CloseTopView neither calls hooks nor restores anything, so ViewWillClose is
				// called here and only the target is restored afterwards.
				viewController.ViewWillClose();
				CloseTopView(distance);
				viewStackIndex = viewStack.Count - 1;
			}
			lastViewInfo = viewStack[viewStackIndex];
			// Views below the target keep whatever hidden or shown state they had.
			RestoreViewDisplay(lastViewInfo.View.GetComponent<Canvas>());
			lastViewInfo.View.GetComponent<GraphicRaycaster>().enabled = true;
			WindowViewController controller = GetWindowViewController(lastViewInfo.View);
			// When the target was already the top, the loop is skipped and innerViewInfo stays
			// null.
			controller.ViewIsUncovered(innerViewInfo);
			if (innerViewInfo != null && GetWindowViewController(innerViewInfo.View).IsOpaque()){
				controller.ViewDidAppear(innerViewInfo);
			}
		}
	}

	/// <summary>
	/// Pops and destroys the top view with no hooks and no restoring. CloseToView handles those.
	/// </summary>
	private static void CloseTopView(int distance = NormalWindowDistance) {
		GameObject go = null;
		WindowViewInfo closeView = null;
		List<WindowViewInfo> viewStack = null;
		if( viewStacks.TryGetValue(distance, out viewStack) )
		{
			if(viewStack.Count == 0) {
				return;
			}
			
			int viewPosition = viewStack.Count - 1;
			closeView = viewStack[viewPosition];
			go = closeView.View;
			viewStack.RemoveAt(viewPosition);
			DestroyView (go);
		}
	}

	public static void CloseView(int distance = NormalWindowDistance) {
		GameObject go = null;
		WindowViewInfo closeView = null;
		List<WindowViewInfo> viewStack = null;
		if( viewStacks.TryGetValue(distance, out viewStack) )
		{
			if(viewStack.Count == 0) {
				return;
			}
			
			int viewPosition = viewStack.Count - 1;
			closeView = viewStack[viewPosition];
			go = closeView.View;
			WindowViewController controller = GetWindowViewController(go);
			// ViewWillClose runs while the view is still on the stack and alive.
			controller.ViewWillClose();
			viewStack.RemoveAt(viewPosition);
			if (viewStack.Count > 0) {
				int lastViewPosition = viewStack.Count - 1;
				WindowViewInfo lastViewInfo = viewStack[lastViewPosition];
				// The new top's own HidePreviousView flag decides whether the view beneath it is
				// hidden again or shown.
				Boolean shouldRestoreLastView = lastViewInfo.HidePreviousView;
				GameObject restoreView = lastViewInfo.View;
				RestoreViewDisplay(restoreView.GetComponent<Canvas>());
				restoreView.GetComponent<GraphicRaycaster>().enabled = true;
				if (viewStack.Count > 1) {
					int prevLastViewPosition = viewStack.Count - 2;
					WindowViewInfo prevLastViewInfo = viewStack[prevLastViewPosition];
					if (shouldRestoreLastView) {
						HideViewDisplay(prevLastViewInfo.View.GetComponent<Canvas>());
					} else {
						RestoreViewDisplay(prevLastViewInfo.View.GetComponent<Canvas>());
					}
				}
			}
		}

		// go is set only when a view was popped, so viewStack is non-null inside this block.
		if (go != null) {
			DestroyView (go);
			if (viewStack.Count > 0) {
				int viewPosition = viewStack.Count - 1;
				WindowViewInfo lastViewInfo = viewStack[viewPosition];
				WindowViewController controller = GetWindowViewController(lastViewInfo.View);
				// The new top hears that it is uncovered after the closed view is destroyed. It
				// gets ViewDidAppear only if the closed view was opaque, matching the
				// ViewDidDisappear call in ShowView.
				controller.ViewIsUncovered(closeView);
				if (GetWindowViewController(closeView.View).IsOpaque()) {
					controller.ViewDidAppear(closeView);
				}
			}
		}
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
		if (windows.TryGetValue(PopUpWindowDistance, out window)) {
			Debug.Log(window.transform.childCount);
			// In play mode Destroy is deferred to the end of the frame, so the closing view is
			// still a child. A count of one under the pop-up canvas means it was the last pop-up.
			// The parent check limits this to pop-up closings.
			if (window.transform.childCount == 1 && parent == window.transform){
				userInteractionEnabled (true);
			}
		}
	}

	private static void userInteractionEnabled(bool enabled)
	{
		foreach (KeyValuePair<int, GameObject>kv in windows)
		{
			// Skips canvases that were destroyed. Only raycast blocking is toggled here.
			if (kv.Key != PopUpWindowDistance && kv.Value != null)
			{
				kv.Value.GetComponent<CanvasGroup>().blocksRaycasts = enabled;
			}
		}
	}

	/// <summary>
	/// Returns null when the distance has no stack or its stack is empty.
	/// </summary>
	public static WindowViewInfo GetTopView(int distance = NormalWindowDistance) {
		WindowViewInfo topViewInfo = null;
		List<WindowViewInfo> viewStack = null;
		if( viewStacks.TryGetValue(distance, out viewStack) &&viewStack.Count > 0)
		{
			topViewInfo = viewStack[viewStack.Count-1];
		}
		return topViewInfo;
	}

	/// <summary>
	/// Index 0 is the top. For example, with 4 views, reverseIndex 1 reads index 2, and
	/// reverseIndex 4 or more returns null.
	/// </summary>
	public static WindowViewInfo GetViewByReverseIndex(int reverseIndex, int distance = NormalWindowDistance)
	{
		WindowViewInfo aimViewInfo = null;
		List<WindowViewInfo> viewStack = null;
		if( viewStacks.TryGetValue(distance, out viewStack) && viewStack.Count > reverseIndex)
		{
			aimViewInfo = viewStack[viewStack.Count - (reverseIndex+1)];
		}
		return aimViewInfo;
	}

	public static int GetViewIndex(string name, int distance = NormalWindowDistance)
	{
		int result = -1;
		List<WindowViewInfo> viewStack = null;
		if( viewStacks.TryGetValue(distance, out viewStack) )
		{
			if(viewStack.Count == 0) {
				return result;
			}
			// Scans from the top down, so the topmost match wins. Returns -1 when there is no
			// match.
			for (int i = viewStack.Count-1; i >= 0; --i) 
			{
				WindowViewInfo viewInfo = viewStack[i];
				if(viewInfo.Name == name)
				{
					result = i;
					break;
				}
			}
		}
		return result;
	}

	public static GameObject GetView(string viewName, int distance = NormalWindowDistance) {
		GameObject view = null;
		List<WindowViewInfo> viewStack = null;

		if (viewStacks.TryGetValue (distance, out viewStack)) {
			// Scans from the bottom up, so the lowest view with this name is returned. Returns
			// null when there is none.
			foreach(WindowViewInfo info in viewStack) {
				if(viewName == info.Name) {
					view = info.View;
					break;
				}
			}
		}
		return view;
	}

	/// <summary>
	/// A value of 0 matches width and 1 matches height. An existing surface is re-scaled and
	/// re-ordered on every call, so the latest caller's settings win; the pop-up surface keeps its
	/// top order.
	/// </summary>
	public static GameObject GetWindow(int distance = NormalWindowDistance, bool isScreenMatchWidth = true, int orderLayer = 0) {
		float matchWidthOrHeight = isScreenMatchWidth ? 0.0f : 1.0f;
		GameObject window;
		if (!windows.TryGetValue (distance, out window)) {
			window = CreateWindowCanvas (distance, matchWidthOrHeight, orderLayer);
			windows [distance] = window;
		}
		// A destroyed canvas compares equal to null and is rebuilt. A live canvas instead takes
		// the caller's scaling and order.
		if (window == null) {
			window = CreateWindowCanvas (distance, matchWidthOrHeight, orderLayer);
			windows [distance] = window;
		}else{
			CanvasScaler canvasScaler = window.GetComponent<CanvasScaler>();
			canvasScaler.matchWidthOrHeight = matchWidthOrHeight;
			if (distance != PopUpWindowDistance) {
				window.GetComponent<Canvas>().sortingOrder = orderLayer;
			}
		}
		return window;
	}
	
	private static GameObject GetPrefab(string name) {
		return AssetUtils.GetPrefabView (name, true);
	}

	/// <summary>
	/// Returns the first component that is a WindowViewController or a subclass of one, or null if
	/// there is none. ShowView adds a controller to every view, so callers dereference the result.
	/// </summary>
	private static WindowViewController GetWindowViewController(GameObject go) {
		WindowViewController viewController = null;
		MonoBehaviour[] mbs = go.GetComponents<MonoBehaviour> ();
		if (mbs == null) {
			return viewController;
		}
		for (int i = 0; i < mbs.Length; ++i) {
			viewController = mbs[i] as WindowViewController;
			if (viewController != null) {
				break;
			}
		}

		return viewController;
	}

	private static GameObject CreateWindowCanvas(int distance, float matchWidthOrHeight, int orderLayer) {
		GameObject window = new GameObject ();
		if (distance == PopUpWindowDistance) {
			window.name = "Window(Pop)";
		} else if (distance == NormalWindowDistance) {
			window.name = "Window(Normal)";
		} else if(distance == BackgroundWindowDistance) {
			window.name = "Window(Background)";
		} else {
			window.name = "Window(" + distance + ")";
		}

		Canvas c = window.AddComponent<Canvas> ();
		if (distance == PopUpWindowDistance) {
			c.renderMode = RenderMode.ScreenSpaceOverlay;
			c.sortingOrder = int.MaxValue;
		} else {
			if (Camera.main.orthographic) {
				c.renderMode = RenderMode.ScreenSpaceCamera;
				c.worldCamera = Camera.main;
				c.planeDistance = distance;
			} else {
				c.renderMode = RenderMode.ScreenSpaceOverlay;
				c.sortingOrder = distance;
			}
			c.sortingOrder = orderLayer;
		}
		CanvasScaler cs = window.AddComponent<CanvasScaler> ();
		cs.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
		// MatchWidthOrHeight mode is needed for matchWidthOrHeight to take effect.
		cs.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
		cs.matchWidthOrHeight = matchWidthOrHeight;
		cs.referenceResolution = _designResolution;
		GraphicRaycaster gr = window.AddComponent<GraphicRaycaster> ();
		// userInteractionEnabled reads this CanvasGroup on every canvas except the pop-up canvas.
		CanvasGroup cg = window.AddComponent<CanvasGroup>();
		return window;
	}
}
