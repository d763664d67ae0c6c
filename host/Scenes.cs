using CNBRoot;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>The game's two scenes, as Unity's scene files held them.</summary>
public static class Scenes
{
    public const string Loading = "CNB_Loading", Main = "CNB_Main";

    public static void Register()
    {
        SceneManager.RegisterScene(Loading, () =>
        {
            MainCamera();
            new GameObject("BelmeRixSetUp").AddComponent<BelmeRixSetUp>();
            var view = Object.Instantiate(Resources.Load<GameObject>("Prefabs/View/CNBLoadingView"));
            view.name = "CNBLoadingView";
        });
        SceneManager.RegisterScene(Main, () =>
        {
            MainCamera();
            new GameObject("CNBLaunch").AddComponent<CNBLaunch>();
        });
    }

    static void MainCamera()
    {
        new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
    }
}
