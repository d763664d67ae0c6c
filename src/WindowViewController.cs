/*
 * Base component whose virtual hooks WindowManagerV2 calls as views are shown, covered and closed.
 * By default the hooks do nothing and IsOpaque returns true.
 */
using UnityEngine;

public class WindowViewController : MonoBehaviour {

	public virtual bool IsOpaque()
	{
		return true;
	}

	public virtual void ViewDidAppear(WindowViewInfo previousView) {}
	
	public virtual void ViewDidDisappear(WindowViewInfo topView) {}
	
	public virtual void ViewIsCovered(WindowViewInfo topView) {}
	
	public virtual void ViewIsUncovered(WindowViewInfo closedView) {}
	
	public virtual void ViewWillClose() {}
}
