/*
 * Spins the object forever at two full turns per second, linearly, on unscaled time, so it keeps
 * turning while the game is paused by time scale.
 */
using DG.Tweening;
using UnityEngine;

namespace CNBRoot
{
    public class FennoTroLoadingWidget : MonoBehaviour
    {

        void Start()
        {
            transform.DORotate(new Vector3(0, 0, -720), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetUpdate(true);
        }
    }
}
