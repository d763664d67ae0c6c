/*
 * Drives the lucky spin entry button. It listens to the remaining video spin count to show or hide
 * a Free badge, and to run a flash animation every 3 seconds while spins remain. A click logs
 * analytics events, closes the spin guide if it is open and opens the spin view behind a
 * transition mask. The count subscription is added in Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CNBWindow;
using CNBRoot;
using CNBData;

namespace FennoTroSpin
{
    public class CNBSpinEnterContainer : MonoBehaviour
    {	
	    private Dictionary<string, GameObject> _allObjects;
        /// <summary>
        /// Left empty on the main scene; any other value logs the click under result_enter instead.
        /// </summary>
        [HideInInspector]
        public string ShowPlace;

        [SerializeField]
        private Button spinOpen;
        private bool _showSpinFlashAnim;
        private float _timeMark;
        private GameObject _freeIcon;

        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _freeIcon = _allObjects["Free"];
        }

        private void Start()
        {
            spinOpen.onClick.AddListener(() => { OnSpinEnterIconClick();});
            // Applies the current count once before subscribing, so the badge is correct from the
            // first frame.
            OnOnVideoSpinRemainTimesChange(CNBSpinDataManager.Instance.CurRemainVideoSpinTimes);
            CNBSpinDataManager.Instance.OnVideoSpinRemainTimesChange += OnOnVideoSpinRemainTimesChange;
        }

        private void OnOnVideoSpinRemainTimesChange(int obj)
        {
            bool flag = obj > 0;
            _showSpinFlashAnim = flag;
            _freeIcon.SetActive(_showSpinFlashAnim);
            if (flag)
            {
                _freeIcon.GetComponent<Animation>().Play();
            }

            // Setting the mark to 3 makes the next Update fire the flash at once, then every 3 s
            // after that, for example at 0, 3 and 6 seconds after a count above zero arrives.
            _timeMark = 3;
        }

        private void OnSpinEnterIconClick()
        {
            EventLogger.Instance.LogEvent("luckyspin", "click", "enter_luckyspin", null);
            if (string.IsNullOrEmpty(ShowPlace))
            {
                EventLogger.Instance.LogEvent("main_scene", "click", "luckyspin", null);
            }
            else
            {
                EventLogger.Instance.LogEvent("luckyspin", "click", "result_enter", null);
            }
            if (CNBTopWindow.Instance.CheckView("CNBSpinGuideView"))
            {
                CNBTopWindow.Instance.CloseView("CNBSpinGuideView");
            }
            // The spin view is shown from the mask's callback.
            CNBTransitionMask.Instance.PlayOnce(
                ()=>CNBNormalWindow.Instance.ShowView(FennoTroSpin.CNBSpinViewConst.SpinView), null
            );
        }

        
        private void StartAnim(){
            GetComponent<Animator>().SetTrigger("Start");
            _timeMark = 0;
        }

        private void StopAnim(){
        }

        private void Update()
        {
            // The timer runs only while spins remain; once the count falls to 0 the flash stops
            // firing.
            if (_showSpinFlashAnim)
            {
                _timeMark += Time.deltaTime;
                if (_timeMark >= 3)
                {
                    StartAnim();
                }
            }
        }

        public Image GetSpinIcon()
        {
            return _allObjects["SpinIcon"].GetComponent<Image>();
        }

        private void OnDestroy()
        {
            // Removes the handler so the data manager does not call into a destroyed object.
            CNBSpinDataManager.Instance.OnVideoSpinRemainTimesChange -= OnOnVideoSpinRemainTimesChange;
        }
    }
}
