/*
 * Gives a Button press feedback. Pointer down plays a click sound and shrinks the button to 0.9 in
 * 0.1 s, and pointer up plays a damped wobble back to scale 1. Both steps are skipped while the
 * button is not interactable, and both run on unscaled time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBCubeBtnAnimation : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        Button curBtn;

        Transform _transform;

        void Start()
        {
            // Needs a Button on the same object, and Start must run before the first pointer
            // event, since both handlers read curBtn.
            curBtn = GetComponent<Button>();
            _transform = transform;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!curBtn.interactable)
            {
                return;
            }
            HQSound.PlaySound("CNBButtonClickAudio", 0.7f);

            _transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.1f).SetAutoKill().SetUpdate(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!curBtn.interactable)
            {
                return;
            }

            // A new sequence is made on each release: 1.05, 0.95, 1.025, 0.975, then 1, which
            // takes 0.1 + 0.08 + 0.06 + 0.04 + 0.1 = 0.38 s. Auto-kill removes it when done.
            Sequence _sequence = DOTween.Sequence();

            _sequence.Append(_transform.DOScale(new Vector3(1.05f, 1.05f, 1.05f), 0.1f)).
            Append(_transform.DOScale(new Vector3(0.95f, 0.95f, 0.95f), 0.08f)).
           Append(_transform.DOScale(new Vector3(1.025f, 1.025f, 1.025f), 0.06f))
                .Append(_transform.DOScale(new Vector3(0.975f, 0.975f, 0.975f), 0.04f))
                 .Append(_transform.DOScale(Vector3.one, 0.1f)).SetAutoKill().SetUpdate(true);
        }

    }
}
