/*
 * Sweeps a hand image back and forth and rocks a tip label on a loop, and tints the tip text to
 * contrast with the current map background. Awake looks up the "Hand" and "Tip" children by name,
 * so both must exist under this object. Start only applies the tint; the animations begin only
 * when StartAinm is called, and OnDestroy kills both looping sequences.
 */
using System.Collections.Generic;
using CNBData;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace FennoTro
{
    public class CNBHomeEnterGameHolder : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private Sequence _seq;
        private Sequence _textAni;
        private GameObject _hand;
        private GameObject _tip;

        private const string BlackTipColor = "#444444FF";
        private const string WhiteTipColor = "#FFFFFFFF";

        private float moveHandX = 0.9f;
        private float offset = 0.05f;

        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _hand = _allObjects["Hand"];
            _tip = _allObjects["Tip"];
        }

        private void Start()
        {
            OnMapSkinChange();
        }

        public void StartAinm()
        {
            // Snaps the hand to the right end with zero duration so every loop starts there; with
            // moveHandX 0.9 and offset 0.05 it travels between world X 0.95 and -0.85, 1.5 s each
            // way.
            _hand.transform.DOMoveX(moveHandX + offset,0);
            _seq = DOTween.Sequence();
            _seq
            .Append(_hand.transform.DOMoveX(-moveHandX + offset,1.5f).SetEase(Ease.InOutCubic))
            .Append(_hand.transform.DOMoveX(moveHandX + offset,1.5f).SetEase(Ease.InOutCubic))
            .SetLoops(-1);
            _textAni = DOTween.Sequence();
            // After a 1.5 s pause the tip rotates about Z to -6°, 6°, -6°, 6° and back to 0°, so
            // one loop lasts 1.5 + 0.1 + 3 × 0.18 + 0.1 = 2.24 s.
            _textAni.AppendInterval(1.5f).Append(_tip.transform.DORotate(Vector3.forward * -6, 0.1f))
            .Append(_tip.transform.DORotate(Vector3.forward * 6, 0.18f))
            .Append(_tip.transform.DORotate(Vector3.forward * -6, 0.18f))
            .Append(_tip.transform.DORotate(Vector3.forward * 6, 0.18f))
            .Append(_tip.transform.DORotate(Vector3.forward * 0, 0.1f))
            .SetEase(Ease.Linear).SetLoops(-1);
        }

        void OnDestroy()
        {
            _seq.Kill();
            _textAni.Kill();
        }

        public void OnMapSkinChange()
        {
            // Dark backgrounds get white text and light ones dark grey; call this again after a
            // skin change, since Start applies it only once.
            if (Singleton<CNBSkinManager>.Instance.BGIsBlack(Singleton<CNBDataMananger>.Instance.CurrentMapSkinID))
            {
                _tip.GetComponent<Text>().color = ColorUtil.HexToColor(WhiteTipColor);
            }
            else
            {
                _tip.GetComponent<Text>().color = ColorUtil.HexToColor(BlackTipColor);
            }
        }
    }
}
