/*
 * Pauses the game by setting Time.timeScale to 0 when the window starts. On resume it closes the
 * panel, tells the game controller to resume and ramps time back up over two real seconds, then
 * removes itself from the top window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CNBWindow;
using CNBData;
using DG.Tweening;

namespace FennoTro
{
    public class CNBPauseView : CNBWindowBase
    {
        private Dictionary<string, GameObject> _allObjects;
        private UnityEngine.UI.Button resumeBtn;
        private UnityEngine.UI.Image cannonIcon;

        void Awake()
        {
            OnAwake();
        }

        // Use this for initialization
        void Start()
        {
            OnStart();
            // Children are looked up by name, so the prefab must contain "ResumeBtn" and
            // "CannonIcon"; a missing name makes the dictionary indexer throw
            // KeyNotFoundException.
            _allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
            resumeBtn = _allObjects["ResumeBtn"].GetComponent<UnityEngine.UI.Button>();
            cannonIcon = _allObjects["CannonIcon"].GetComponent<UnityEngine.UI.Image>();
            //继续点击
            resumeBtn.onClick.AddListener(ContinueGame);
            //切换点击炮台后对应切换
            cannonIcon.sprite = ZalleZa.CNBSpriteLoadHelper.LoadSprite("StoreView", "cnb_cannon_icon_" + CNBDataMananger.Instance.CurrentCannonSkinID);
            Pause();
        }

        private void Pause()
        {
            Time.timeScale = 0f;
        }

        private void ContinueGame()
        {
            //播放关闭动画
            CloseContainer(true);
            //游戏中主界面显示
            MonoSingleton<BelmeRix.BelmeRixController>.Instance.GameResume();
            StartCoroutine(ResumeGame());
            // SetUpdate(true) runs the fade on unscaled time, since timeScale is still near zero
            // at this point.
            this.GetComponent<UnityEngine.UI.Image>().DOFade(0, 0).SetAutoKill().SetUpdate(true);
        }
        float time = 0f;
        private IEnumerator ResumeGame()
        {
            while (time < 2.0f)
            {
                // Unscaled delta is needed because scaled delta is zero while paused. timeScale
                // follows (t/2)^4, e.g. 0.0625 at 1 s, so motion eases back in slowly.
                time += Time.unscaledDeltaTime;
                Time.timeScale = Mathf.Pow(time/2.0f, 4);
                yield return null;
            }
            Time.timeScale = 1.0f;
            Singleton<CNBTopWindow>.Instance.CloseView("CNBPauseView");
        }
    }
}
