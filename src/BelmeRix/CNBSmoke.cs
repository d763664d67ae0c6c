/*
 * Moves a smoke object to the given local position when launched.
 */
using DG.Tweening;
using UnityEngine;
namespace BelmeRix
{
    public class CNBSmoke : MonoBehaviour
    {
        public void Launch(Vector2 pos)
        {
            this.transform.localPosition = pos;
        }
    }
}
