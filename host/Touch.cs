using UnityEngine;

/// <summary>The host's finger: touch, drag and release, in screen pixels (origin bottom left), fed to Input and the gesture detectors.</summary>
public static class Touch
{
    public static void Down(Vector2 p) { Input.mousePosition = p; FingerGestures.Touch(p); }
    public static void Move(Vector2 p) { Input.mousePosition = p; FingerGestures.Drag(p); }
    public static void Up() { FingerGestures.Release(); }
}
