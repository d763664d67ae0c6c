// Stand-in for FingerGestures: the host feeds one finger (Touch, Drag, Release); every active detector and recognizer sends its message to its target.
using UnityEngine;

public static class FingerGestures
{
    public class Finger { public Vector2 Position; }
    static bool down;

    public static void Touch(Vector2 screenPos)
    {
        down = true;
        foreach (var d in Object.FindObjectsOfType<FingerDownDetector>())
            d.MessageTarget.SendMessage("OnFingerDown", new FingerDownEvent { Finger = new Finger { Position = screenPos } }, SendMessageOptions.DontRequireReceiver);
    }
    public static void Drag(Vector2 screenPos)
    {
        if (!down) Touch(screenPos);
        // Each call sends OnDrag at once, with no movement threshold or gesture phases, unlike
        // FingerGestures' DragRecognizer.
        foreach (var r in Object.FindObjectsOfType<DragRecognizer>())
            r.EventMessageTarget.SendMessage("OnDrag", new DragGesture { Position = screenPos }, SendMessageOptions.DontRequireReceiver);
    }
    public static void Release()
    {
        down = false;
        foreach (var d in Object.FindObjectsOfType<FingerUpDetector>())
            d.MessageTarget.SendMessage("OnFingerUp", new FingerUpEvent(), SendMessageOptions.DontRequireReceiver);
    }
}

public class FingerDownEvent { public FingerGestures.Finger Finger; }
public class FingerUpEvent { }
public class DragGesture { public Vector2 Position; }
public class FingerDownDetector : MonoBehaviour { public GameObject MessageTarget; }
public class FingerUpDetector : MonoBehaviour { public GameObject MessageTarget; }
public class DragRecognizer : MonoBehaviour { public GameObject EventMessageTarget; }
