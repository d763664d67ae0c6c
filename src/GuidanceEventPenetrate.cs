/*
 * Lets pointer events fall through the area of a chosen Image, so only the rest of this graphic
 * catches raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuidanceEventPenetrate : MonoBehaviour, ICanvasRaycastFilter
{
    private Image _targetImage;

    public void SetTargetImage(Image target)
    {
        _targetImage = target;
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // With no target set, the whole graphic blocks as usual.
        if (_targetImage == null)
            return true;
        return !RectTransformUtility.RectangleContainsScreenPoint(_targetImage.rectTransform, sp, eventCamera);
    }
}
