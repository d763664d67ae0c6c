/*
 * Collision handler on the cannon's collider. It tags itself as GunCarriage and, when a 2D
 * collision hits an object whose BelmeRixBaseObject type is Brick, it ends the run.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using BelmeRix;

namespace BelmeRixGunCarriage {
	public class CNBGunCarriageColliderBase : BelmeRixBaseObject
	{
		void Awake()
		{
			GameObjectType = BelmeRixObjectType.GunCarriage;
		}

		void OnCollisionEnter2D(Collision2D other)
		{
			BelmeRixBaseObject gameBaseObject = other.gameObject.GetComponent<BelmeRixBaseObject>();
			if (gameBaseObject != null)
			{
				if (gameBaseObject.GameObjectType == BelmeRixObjectType.Brick)
				{
                    // Uses the last shake preset in the list, so at least one preset must be
                    // configured.
                    var shake = ProCamera2DShake.Instance.ShakePresets[ProCamera2DShake.Instance.ShakePresets.Count -1];
                    ProCamera2DShake.Instance.Shake(shake);
                    if(CNBData.CNBDataMananger.Instance.VibrateStatu){
                        Handheld.Vibrate();
                    }
                    // Clears the bullets and moves the carriage to the invincible layer before
                    // reporting game over with the brick. CNBGunCarriage.Init later restores the
                    // normal layer when invincibility ends.
                    MonoSingleton<CNBBulletLauncher>.Instance.ClearScene();
                    MonoSingleton<CNBGunCarriage>.Instance.ChangeLayer(BelmeRixController.CNBGunCarriageInvincibleLayer);
                    BelmeRixController.Instance.GameOver(true, gameBaseObject as CNBBrick);
				}
			}
		}
	}
}
