/*
 * Confirmation window for leaving the game. The exit button quits the application, the back button
 * closes the window, and on destroy the window removes itself from the top window by name.
 */
using CNBWindow;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBLeaveGameView : CNBWindowBase
    {
        
        public Button ExitBtn;
        public Button BackBtn;

        private void Awake()
        {
            OnAwake();
        }


        private void Start()
        {
            OnStart();
            ExitBtn.onClick.AddListener(Application.Quit);
            BackBtn.onClick.AddListener(Close);
        }

        protected override void DestroyAction()
        {
            Singleton<CNBTopWindow>.Instance.CloseView("CNBLeaveGameView");
        }
    }
}
