/*
 * Keeps one background prefab under the container that matches the current map skin. Start builds
 * it once, and it is rebuilt each time the skin-change notification arrives: the container's old
 * children are destroyed and the prefab for the current skin id is instantiated.
 */
using BelmeRix;
using CNBData;
using CNBRoot;
using UnityEngine;

public class BelmeRixBGAnimation : MonoBehaviour
{
    [SerializeField]
    Transform container;

    void Start()
    {
        // Builds the initial background before subscribing, so the scene has one even if no skin
        // change is ever posted.
        OnMapSkinChange();
        //监听地图皮肤替换的通知
        NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnMapSkinChange);
    }

    void OnDestroy()
    {
        // Pairs with the AddObserver call in Start, so a destroyed component stays off the
        // observer list.
        NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnMapSkinChange);
    }
    //地图皮肤替换的通知，替换动画
    void OnMapSkinChange()
    {
        ClearObj(container);
        var curMapSkinIndex = Singleton<CNBDataMananger>.Instance.CurrentMapSkinID;
        // Prefab name is the skin id appended to "BelmeRixBg", e.g. id 3 gives "GameBg/BelmeRixBg3".
        var curBGPre = AssetUtils.GetGame("GameBg/" + "BelmeRixBg" + curMapSkinIndex);
        Instantiate(curBGPre, container);
    }



    void InitCloud(bool isWave, string color = "")
    {
    }

    void InitFins()
    {
    }

    void InitShip()
    {
    }

    void InitFire()
    {
    }

    void InitSmoke(Vector2 pos)
    {
    }

    void InitClouck(Vector2 pos)
    {
    }

    void InitAirShip()
    {
    }

    void InitStar(int index, Vector2 scaleRange, Vector2 yRange, Vector2 xRange, float limitY, Vector2 limitXRange)
    {
    }

    void InitWitch()
    {
    }

    void ClearObj(Transform comtainer)
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same during the
        // loop and each old child is reached; the new background is instantiated after this loop
        // and is not removed.
        for (int i = 0; i < comtainer.childCount; i++)
        {
            GameObject.Destroy(comtainer.GetChild(i).gameObject);
        }
    }
}
