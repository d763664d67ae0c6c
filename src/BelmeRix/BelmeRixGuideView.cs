/*
 * Shows a swipe tutorial over a running level. The caller passes the cannon position, a brick
 * prefab and the swipe direction to RefreshUI. Start then fades in a dimmed background, loops a
 * hand animation and attaches finger-down and drag detectors. The first touch in Guide status
 * slows time to 0.11, hides the overlay and moves the cannon to the finger, and later drags keep
 * moving it. After the 0.5 second delay, ResumeGame restores normal time, switches to Gaming,
 * starts firing and closes the view. RefreshUI must run before Start, or the logged level name and
 * hand direction use default values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
using ZalleZa;
using CNBData;

namespace BelmeRix
{
    public class BelmeRixGuideView : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private GameObject _guideHand;
        private GameObject _guideMessage;
        private GameObject _content;

        private bool _swipeLeft;
        private Image _bg;
        private int _showGuideTimes;

        private bool _canDrag;

        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);

            _guideHand = _allObjects["GuideHand"];
            _guideMessage = _allObjects["GuideMessage"];
            _content = _allObjects["Content"];
            // The content stays hidden until the background fade in Start completes.
            _content.SetActive(false);
            _bg = GetComponent<Image>();
        }

        public void RefreshUI(Vector3 gunCarriagePosition, GameObject brick, bool swipeLeft, int showGuideTimes)
        {
            _showGuideTimes = showGuideTimes;
            _swipeLeft = swipeLeft;
            var tmp = Instantiate(brick, _content.transform, false);
            _guideMessage.GetComponent<Text>().text = "Swipe " + (swipeLeft ? "left" : "right") + " to survive.";

            var gunCarriage = _allObjects["GunCarriage"];
            gunCarriage.GetComponent<Image>().sprite = CNBSpriteLoadHelper.LoadSprite("StoreView", "cnb_cannon_icon_" + CNBDataMananger.Instance.CurrentCannonSkinID);
            (gunCarriage.transform as RectTransform).anchoredPosition = gunCarriagePosition;
        }

        // Use this for initialization
        void Start()
        {
            EventLogger.Instance.OnStartGameLevel("swipe_to_survive_" + _showGuideTimes);
            // The zero-length fade snaps alpha to 0 so the 0.2 second fade always starts from
            // transparent. SetUpdate(true) makes these tweens ignore Time.timeScale, so they keep
            // running while time is slowed to 0.11.
            _bg.DOFade(0, 0).SetUpdate(true);
            _bg.DOFade(0.8f, 0.2f).SetUpdate(true).OnComplete(() =>
            {
                _content.SetActive(true);
            });
            // Counts how many times the guide has been shown, in persistent game data.
            BelmeRixData.Instance.GameGuideTimes++;
            var fingerDownDetector = gameObject.AddComponent<FingerDownDetector>();
            fingerDownDetector.MessageTarget = gameObject;
            var dragRecognizer = gameObject.AddComponent<DragRecognizer>();
            dragRecognizer.EventMessageTarget = gameObject;
            // The hand moves to local x -200 or 219 over 1.5 s with a cubic ease-in, fades out
            // over 0.1 s, pauses 0.3 s, and repeats forever (-1 loops) on unscaled time.
            DOTween.Sequence().Append(
                    _guideHand.transform.DOLocalMoveX(_swipeLeft ? -200 : 219, 1.5f).SetEase(Ease.InCubic))
                    .Append(_guideHand.GetComponent<Image>().DOFade(0, 0.1f)).AppendInterval(0.3f)
                .SetLoops(-1).SetUpdate(true).Play();
        }

        public void OnFingerDown(FingerDownEvent downEvent)
        {
            // _canDrag is set once, so only the first touch starts the slowdown and the delayed
            // resume; later touches fall through.
            if (!_canDrag && BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.Guide)
            {
                _canDrag = true;
                var position = downEvent.Finger.Position;
                _bg.DOFade(0, 0.2f).SetUpdate(true);
                _content.SetActive(false);
                Time.timeScale = 0.11f;
                // A screen x with isLocalPosition false takes the delegated path, where
                // CNBGunCarriageMoveController converts it to local space and eases toward it.
                CNBGunCarriage.Instance.MoveGunCarriage(position.x, true, false, false);
                StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f, () =>
                {
                    ResumeGame();
                }));
            }
        }

        public void OnDrag(DragGesture gesture)
        {
            // Drags before the first touch are ignored. Once ResumeGame sets Gaming, the status
            // check fails and the move controller's own OnDrag handles input instead.
            if (_canDrag)
            {
                if (BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.Guide)
                {
                    var position = gesture.Position;
                    CNBGunCarriage.Instance.MoveGunCarriage(position.x, true, false, false);
                }
            }
        }

        /// <summary>
        /// Status becomes Gaming before timeScale returns to 1, so the move controller's Update and
        /// drag handlers are active on the first full-speed frame.
        /// </summary>
        private void ResumeGame()
        {
            EventLogger.Instance.OnFinishGameLevel("swipe_to_survive_" + _showGuideTimes);
            BelmeRixController.Instance.CurGameStatus = BelmeRixStatus.Gaming;
            Time.timeScale = 1;
            CNBGunCarriage.Instance.StartFire(false);
            WindowManagerV2.CloseView(ViewLayer.TopForce);
        }
    }
}
