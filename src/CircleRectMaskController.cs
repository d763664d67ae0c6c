using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Guide mask that leaves a hole over Target; nothing is drawn here.
/// </summary>
public class CircleRectMaskController : MonoBehaviour
{
    public Image Target;
}
