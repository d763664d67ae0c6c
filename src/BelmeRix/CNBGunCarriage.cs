/*
 * Scene singleton for the player's cannon. It instantiates the model prefab for the current skin
 * as a child. It forwards colour, firing, invincibility, wheel-reset and drag calls to that model,
 * and every call except DragMove is skipped while no model exists. Awake sets the static instance
 * and applies the normal layer and colour. Start builds the model and subscribes to skin-change
 * and upgrade notifications, which OnDestroy removes. Moves either set localPosition directly or
 * go through the CNBGunCarriageMoveController on the same object.
 */
using System.Collections.Generic;
using ZalleZa;
using CNBData;
using DG.Tweening;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using BelmeRixGunCarriage;

namespace BelmeRix
{
public class CNBGunCarriage : MonoSingleton<CNBGunCarriage>
{
	private CNBGunCarriageModel _curGunCarriageModel;  
	private Dictionary<string, GameObject> _allObjects;

	void Awake()
	{
        // Assigned in Awake so other objects' Start methods can already read
        // CNBGunCarriage.Instance, as CNBGunCarriageHolder does for its position.
        instance = this;
        Init ();
	}

	void Start()
	{
		OnCannonSkinChange();
		NotificationCenter.DefaultCenter.AddObserver (this,BelmeRixNotificationConst.OnCannonSkinChange);
		NotificationCenter.DefaultCenter.AddObserver (this,"OnCannonPropertyUpgrade");
	}

	void OnDestroy()
	{
		NotificationCenter.DefaultCenter.RemoveObserver (this,BelmeRixNotificationConst.OnCannonSkinChange);
		NotificationCenter.DefaultCenter.RemoveObserver (this,"OnCannonPropertyUpgrade");
	}

    public void Init()
    {
		ChangeLayer(BelmeRixController.CNBGunCarriageLayer);
        ChangeGunCarriageColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor, true);
    }

	/// <summary>
	/// Only needWheelRotate false with a local x writes localPosition directly, keeping y. Every
	/// other case delegates with moveImmediately and ignoreGameStatus both true, so the carriage
	/// eases toward the target even outside Gaming status.
	/// </summary>
	public void MoveGunCarriage (float positionX, bool needWheelRotate, bool isLocalPosition = true, bool ignoreTimeScale = false)
	{
		_allObjects = GameUIUtils.CollectAllGameObjects (gameObject);
        if (!needWheelRotate && isLocalPosition) {
            gameObject.transform.localPosition = new Vector3 (positionX, gameObject.transform.localPosition.y);
        } else {
            GetComponent<CNBGunCarriageMoveController>().MoveGunCarriage (positionX, true, true, isLocalPosition, ignoreTimeScale);
		}
	}

    public void ResetWheelRotation()
    {
        if (_curGunCarriageModel != null)
        {
            _curGunCarriageModel.ResetWheelRotation();
        }
    }

    public void Invincible()
    {
        if (_curGunCarriageModel != null)
        {
            // When the model's invincibility ends, Init puts back the normal layer and colour,
            // undoing the invincible layer set on a brick hit.
            _curGunCarriageModel.Invincible(() => {
                Init();
            });
        }
    }

    public void ChangeGunCarriageColor(Color changeColor,bool needChangeImmediately = true)
    {
        if (_curGunCarriageModel != null)
        {
            _curGunCarriageModel.ChangeGunCarriageColor(changeColor,needChangeImmediately);
        }
    }

    public void StartFire(bool loop)
    {
        if (_curGunCarriageModel != null)
        {
            _curGunCarriageModel.StartFire(loop);
        }
    }

    public void StopFire()
    {
        if (_curGunCarriageModel != null)
        {
            _curGunCarriageModel.StopFire();
        }
    }

	/// <summary>
	/// Destroy is deferred to the end of the frame, so childCount stays fixed during this loop and
	/// every old child is removed before the new model is used.
	/// </summary>
	void OnCannonSkinChange()
	{
        for (int i = 0; i < transform.childCount; i++)
        {
			Object.Destroy(transform.GetChild(i).gameObject);
		}
		GameObject gunCarriageModel = AssetUtils.AddViewByPrefab(AssetUtils.GetGame("GunCarriageModel/CNBGunCarriageModel" + CNBDataMananger.Instance.CurrentCannonSkinID), gameObject, -1);
        _curGunCarriageModel = gunCarriageModel.GetComponent<CNBGunCarriageModel> ();
        _curGunCarriageModel.ChangeSkin();
	}

    public void ChangeLayer(int layer)
    {
        foreach (var item in GameUIUtils.CollectAllGameObjects (gameObject)) {
			item.Value.gameObject.layer = layer;
		}
    }

	/// <summary>
	/// This call has no null check, so it needs the model built in Start.
	/// </summary>
	public void DragMove(float delataDistance, bool needSmooth)
	{
        _curGunCarriageModel.DragMove(delataDistance, needSmooth);
	}

    Vector3 upgradeEffectSize = new Vector3(1.5f,1.5f,1.5f);
    /// <summary>
    /// The pooled effect is spawned at (0, 94, 0). SetParent with worldPositionStays false keeps
    /// those values as local coordinates, placing it 94 units above the carriage. The effect is
    /// scaled 1.5x and despawned after 2 seconds.
    /// </summary>
    public void OnCannonPropertyUpgrade()
    {
        Transform temp = TrashMan.spawn("upgradeEffect", new Vector3(0, 94, 0)).transform;
        temp.SetParent(this.transform, false);
        temp.localScale = upgradeEffectSize;
        temp.GetComponent<ParticleSystem>().Play();
        TrashMan.despawnAfterDelay(temp.gameObject, 2);
        upgradeTriggerTime = 0;
    }

    /// <summary>
    /// Seconds since the last upgrade effect: reset in OnCannonPropertyUpgrade and advanced each
    /// frame by scaled delta time.
    /// </summary>
    float upgradeTriggerTime;
    void Update()
    {
        upgradeTriggerTime += Time.deltaTime;
    }
}
}
