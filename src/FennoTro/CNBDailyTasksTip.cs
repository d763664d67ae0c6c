/*
 * Shows a short message popup that closes itself. RefreshUI sets the text, waits 2 and plays the
 * dismiss animation, then waits 1 more before asking the top window to close this tip view. Both
 * waits are coroutines started on this component.
 */
using System.Collections.Generic;
using ValtaNo;
using ZalleZa;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBDailyTasksTip : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private CNBInOutAnim anim;
        private Text description;

        private void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            description = _allObjects["Description"].GetComponent<Text>();
            anim = GetComponent<CNBInOutAnim>();
        }
        
        public void RefreshUI(string des)
        {
            Init();
            description.text = des;
            StartCoroutine(CNBCoroutineUtil.DelayAction(2, () =>
            {
                anim.Dismiss();
                StartCoroutine(CNBCoroutineUtil.DelayAction(1, () =>
                {
                    Singleton<CNBWindow.CNBTopWindow>.Instance.CloseView("DailyTasks/CNBDailyTasksTip");
                }));
            }));
        }
    }
}
