/*
 * Pause button widget: a click pauses the game and opens CNBPauseView, and GameStatuIsGaming and
 * GameStatuIsOther show or hide the widget through its CNBInOutAnim.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ValtaNo;
using CNBWindow;
using BelmeRix;
using CNBData;

namespace BelmeRix
{
	public class BelmeRixPauseWidget : MonoBehaviour
	{
		private Dictionary<string, GameObject> _allObjects;
		private Button _pauseBtn;
        private CNBInOutAnim container;

        void Awake()
		{
			_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            container = GetComponent<CNBInOutAnim>();
            _pauseBtn = _allObjects["PauseIcon"].GetComponent<Button> ();
		}

		// Use this for initialization
		void Start ()
		{
            _pauseBtn.onClick.AddListener (() => {
				// Skips the click while the pause view is already open, so repeated taps don't
				// pause twice or stack a second view.
				if(!CNBTopWindow.Instance.CheckView("CNBPauseView"))
				{
					BelmeRixController.Instance.GamePause();
					CNBTopWindow.Instance.ShowView("CNBPauseView");
				}
			});
		}

        public void GameStatuIsGaming()
        {
            container.Show();
        }

        public void GameStatuIsOther()
        {
            container.Dismiss();
        }
	}
}
