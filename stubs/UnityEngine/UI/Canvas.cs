// Stand-in for Unity's canvas side of the UI: Canvas, CanvasGroup, ICanvasRaycastFilter, RectTransformUtility, CanvasScaler, GraphicRaycaster,
// VerticalLayoutGroup. Nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
        public bool overrideSorting;
        public Camera worldCamera;
        public float planeDistance = 100;
        // Lays out the active layout groups, as Unity does before each frame is drawn.
        public static void ForceUpdateCanvases()
        {
            // Only VerticalLayoutGroups are laid out here; Unity rebuilds every dirty layout and
            // graphic.
            foreach (var g in FindObjectsOfType<UI.VerticalLayoutGroup>()) g.SetLayout();
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 a = rect.TransformPoint(rect.rect.min), b = rect.TransformPoint(rect.rect.max);
            if (cam != null) { a = cam.WorldToScreenPoint(a); b = cam.WorldToScreenPoint(b); }
            return screenPoint.x >= Mathf.Min(a.x, b.x) && screenPoint.x <= Mathf.Max(a.x, b.x)
                && screenPoint.y >= Mathf.Min(a.y, b.y) && screenPoint.y <= Mathf.Max(a.y, b.y);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint);
            // Always true here; Unity gives false when the screen ray misses the rectangle's
            // plane.
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }
        public enum ScreenMatchMode { MatchWidthOrHeight }

        public ScaleMode uiScaleMode;
        public ScreenMatchMode screenMatchMode;
        public float matchWidthOrHeight;
        public Vector2 referenceResolution = new Vector2(800, 600);

        private void OnEnable() => Update();

        // Sizes the root canvas in reference units, as Unity does.
        private void Update()
        {
            float s = uiScaleMode != ScaleMode.ScaleWithScreenSize ? 1 : Mathf.Pow(2, Mathf.Lerp(
                Mathf.Log(Screen.width / referenceResolution.x, 2), Mathf.Log(Screen.height / referenceResolution.y, 2), matchWidthOrHeight));
            ((RectTransform)transform).sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour { }

    [RequireComponent(typeof(RectTransform))]
    public class VerticalLayoutGroup : UIBehaviour
    {
        public float spacing;

        // Places the active children one under another from the top of its rect, in sibling order, by their heights.
        internal void SetLayout()
        {
            float y = ((RectTransform)transform).rect.yMax;
            foreach (RectTransform child in transform)
            {
                if (!child.gameObject.activeSelf) continue;
                child.anchoredPosition = new Vector2(child.anchoredPosition.x, y - child.sizeDelta.y * (1 - child.pivot.y));
                y -= child.sizeDelta.y + spacing;
            }
        }
    }
}
