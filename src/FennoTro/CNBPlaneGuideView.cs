/*
 * Guide window with a back button and a play button. Play sets CancelPlaneGuide, opens a store
 * page and exits. Exiting closes the window and then invokes OnExitView if one is set.
 */
using System;
using CNBData;
using ZalleZa;
using CNBWindow;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBPlaneGuideView : CNBWindowBase
    {
        [SerializeField]
        private Button _backBtn;
        [SerializeField]
        private Button _playBtn;
        /// <summary>
        /// 界面退出时需要做操作
        /// </summary>
        public Action OnExitView;
        // Use this for initialization
        void Awake()
        {
            OnAwake();
        }
        void Start()
        {
            OnStart();
            AddBtnLinstener();
        }
        private void AddBtnLinstener()
        {
            _backBtn.onClick.AddListener(ExitView);
            _playBtn.onClick.AddListener(() =>
            {
                CNBDataMananger.Instance.CancelPlaneGuide = true;
                Application.OpenURL("market://details?id=com.example.arcadegame");
                ExitView();
            });
        }
        /// <summary>
        /// 退出界面
        /// </summary>
        private void ExitView()
        {
            Close();
            if (null != OnExitView)
            {
                OnExitView();
            }
        }
        protected override void DestroyAction()
        {
            // When the base window runs its destroy step, the top-window manager is also told to
            // close this view by name.
            Singleton<CNBTopWindow>.Instance.CloseView("CNBPlaneGuideView");
        }
    }
}
