using System.Linq;
using BelmeRix;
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
        LayerCollisions();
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
            // The round's root sits in the scene on a UI object: its camera shake moves its anchoredPosition.
            new GameObject("BelmeRixController", typeof(RectTransform)).AddComponent<BelmeRixController>();
        });
    }

    /// <summary>The project's 2D collision matrix for the game's layers 8-15 (bullet, brick, border, collection,
    /// gun carriage, isolate, brick initial, gun carriage invincible): only the pairs below touch.</summary>
    static void LayerCollisions()
    {
        var on = new[] { (8, 9), (8, 10), (9, 10), (9, 12), (10, 11), (11, 12) };
        for (int a = 8; a <= 15; a++)
            for (int b = a; b <= 15; b++)
                Physics2D.IgnoreLayerCollision(a, b, !on.Contains((a, b)));
    }

    static void MainCamera()
    {
        new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        // sees the round's 1920 canvas pixels high, 30 of them a world unit, as the screen's 1920
        cam.AddComponent<Camera>().orthographicSize = 32;
        cam.transform.position = new Vector3(0, 0, -10);
    }
}
