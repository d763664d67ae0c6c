/*
 * Popup that shows a spinning loading indicator, a titled tip panel, or both in sequence, and
 * closes itself through the top window once its mask hides. Callers set the text with Init and
 * then pick a flow: ShowLoading, OpenTip, AutoOpenTip for a delayed tip, OnNoVideo for the fixed
 * video message, or JustShowLoading for a timed spinner that closes the view.
 */
using System.Collections.Generic;
using ZalleZa;
using CNBWindow;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBInternetLoadingView : CNBWindowBase
    {
        private Dictionary<string, GameObject> _allObjects;
        
        
        private Button backBtn;
        private Transform loading;
        private Transform tipWindow;
        private Text titleText;
        private Text contentText;

        /// <summary>
        /// Children are looked up by name, so renaming okBtn, Loading, TipWindow, Title or
        /// contentText in the prefab breaks Awake.
        /// </summary>
        private void Awake()
        {
            OnAwake();
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            backBtn = _allObjects["okBtn"].GetComponent<Button>();
            loading = _allObjects["Loading"].transform;
            tipWindow = _allObjects["TipWindow"].transform;
            titleText = _allObjects["Title"].GetComponent<Text>();
            contentText = _allObjects["contentText"].GetComponent<Text>();

            loading.gameObject.SetActive(false);
            tipWindow.gameObject.SetActive(false);
            tipWindow.DOScale(0, 0);
            // Spins one full turn per second without end, independent of the time scale, so it
            // keeps turning while the game is paused.
            loading.DOLocalRotate(new Vector3(0,0,-360),1, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetAutoKill().SetUpdate(true);
            AfterMaskHideAnim = () =>
            {
                Singleton<CNBTopWindow>.Instance.CloseView("CNBInternetLoadingView");
            };
            // The ok button dismisses the view, which ends in AfterMaskHideAnim closing it.
            backBtn.onClick.AddListener(Dismiss);
        }


        public void Init(string titile,string content)
        {
            titleText.text = titile;
            contentText.text = content;
        }

        public void ShowLoading()
        {
            loading.gameObject.SetActive(true);
        }

        public void OpenTip()
        {
            loading.gameObject.SetActive(false);
            ShowContainer();
        }

        /// <summary>
        /// A delay of zero skips the spinner, and the tip opens once the delayed action runs.
        /// </summary>
        public void AutoOpenTip(float delay = 2)
        {
            if (delay > 0)
            {
                loading.gameObject.SetActive(true);
            }
            StartCoroutine(CNBCoroutineUtil.DelayAction(delay,() =>
            {
                Singleton<EventLogger>.Instance.LogEvent("video_not_ready","action","video_not_show");
                loading.gameObject.SetActive(false);
                ShowContainer();
            }));
        }

        public void OnNoVideo()
        {
            Init("OOPS!","Video not ready.");
            Singleton<EventLogger>.Instance.LogEvent("video_not_ready","action","show");
            AutoOpenTip(0);
        }

        /// <summary>
        /// Closes the whole view after the given time without ever showing the tip.
        /// </summary>
        public void JustShowLoading(float time = 2)
        {
            loading.gameObject.SetActive(true);
            StartCoroutine(CNBCoroutineUtil.DelayAction(time,() =>
            {
                Singleton<CNBTopWindow>.Instance.CloseView("CNBInternetLoadingView");
            }));
        }
    }
}
