/*
 * Separate cannon model, independent of the singleton. Start loads the model prefab for the
 * current skin, moves to the main CNBGunCarriage's local position and applies the normal colour.
 * It has the same layer, colour, drag and move helpers as CNBGunCarriage. A
 * CNBGunCarriageMoveController on the same object sends its per-frame drag deltas here instead of
 * to the singleton.
 */
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using DG.Tweening;
using BelmeRixGunCarriage;
using CNBData;

namespace BelmeRix
{
public class CNBGunCarriageHolder : MonoBehaviour
{
    private CNBGunCarriageModel _curGunCarriageModel;
    private Dictionary<string, GameObject> _allObjects;

    void Start()
    {
        OnCannonSkinChange();
        // Applied after the model is built; before that the null guard would make the colour
        // change do nothing.
        ChangeGunCarriageColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor, true);
    }

    public void ChangeGunCarriageColor(Color changeColor,bool needChangeImmediately = true)
    {
        if (_curGunCarriageModel != null)
        {
            _curGunCarriageModel.ChangeGunCarriageColor(changeColor,needChangeImmediately);
        }
    }

    void OnCannonSkinChange()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        GameObject gunCarriageModel = AssetUtils.AddViewByPrefab(AssetUtils.GetGame("GunCarriageModel/CNBGunCarriageModel" + CNBDataMananger.Instance.CurrentCannonSkinID), gameObject, -1);
        _curGunCarriageModel = gunCarriageModel.GetComponent<CNBGunCarriageModel>();
        // Copies the singleton's local position, so CNBGunCarriage.Instance must exist when this
        // Start runs.
        transform.localPosition = CNBGunCarriage.Instance.transform.localPosition;
        _curGunCarriageModel.ChangeSkin();
    }

    public void ChangeLayer(int layer)
    {
        foreach (var item in GameUIUtils.CollectAllGameObjects(gameObject))
        {
            item.Value.gameObject.layer = layer;
        }
    }

    public void DragMove(float delataDistance, bool needSmooth)
    {
        // No null check here, so the model must already exist from Start.
        _curGunCarriageModel.DragMove(delataDistance, needSmooth);
    }

    /// <summary>
    /// Same two paths as CNBGunCarriage.MoveGunCarriage: a direct localPosition write only for a
    /// local x without wheel rotation, otherwise an eased move through the move controller.
    /// </summary>
    public void MoveGunCarriage(float positionX, bool needWheelRotate, bool isLocalPosition = true, bool ignoreTimeScale = false)
    {
        _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
        if (!needWheelRotate && isLocalPosition)
        {
            gameObject.transform.localPosition = new Vector3(positionX, gameObject.transform.localPosition.y);
        }
        else
        {
            GetComponent<CNBGunCarriageMoveController>().MoveGunCarriage(positionX, true, true, isLocalPosition, ignoreTimeScale);
        }
    }
}
}
