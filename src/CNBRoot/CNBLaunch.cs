/*
 * Sets up the launch scene with the same touch, frame-rate and design-resolution settings as the
 * setup object, and initialises Loom. On Start it creates the top window, handles the first-login
 * flag, loads the game and opens the package, home and status views.
 */
using CNBData;
using UnityEngine;
using UnityEngine.SceneManagement;
using CNBWindow;
using BelmeRix;

namespace CNBRoot{
    public class CNBLaunch : MonoBehaviour
    {
        void Awake()
        {
            Input.multiTouchEnabled = false;
            Application.targetFrameRate = 60;
            WindowManager.SetDesignResolution(new Vector2(1080, 1920));
            WindowManagerV2.SetDesignResolution(new Vector2(1080, 1920));
            DataInit();
            Loom.Initialize();
        }

        void DataInit()
        {
            
        }

        void Start()
        {
            CNBTopWindow.Instance.CreateWindow();
            // Clearing the flag makes this block run once per stored data, setting the user level
            // to 1 on the first launch only.
            if (CNBDataMananger.Instance.FirstLogin == true)
            {
                EventLogger.Instance.SetUserLevel(1);
                CNBDataMananger.Instance.FirstLogin = false;
            }
            BelmeRixController.Instance.LoadGame();
            WindowManagerV2.ShowView("CNBUserPackageView", 6, true, true, true, 1);
            WindowManager.ShowView("HomeView/CNBHomeView", WindowManager.NormalWindowDistance);
            WindowManager.ShowView("CNBDoubleStatuView", WindowManager.NormalWindowDistance);

        }
    }
}
