/*
 * Spawns a hit effect at the brick, rotated toward the hit, unless game particles are off.
 */
using UnityEngine;
using CNBData;

namespace BelmeRix
{
	public class CNBBulletHitBrickEffectLauncher : MonoSingleton<CNBBulletHitBrickEffectLauncher>
	{
		private float lastTime;
		private float lastAngel;

		public void LaunchBulletHitBrickEffect (Vector3 hitPosition, Vector3 brickPosition, CNBBrick.CNBBrickSize size, Color color)
		{
			if (!CNBDataMananger.Instance.ShowGameParticle) {
				return;
			}
			// The direction runs from the brick to a point 420 units below the hit. Atan only
			// covers half the circle, so 180 degrees are subtracted when x is negative to give the
			// full range.
			Vector3 hv3Dir = (hitPosition - Vector3.up * 420 - brickPosition).normalized;
			float hangle = Mathf.Atan (hv3Dir.y / hv3Dir.x) / 3.1415926f * 180f;
			if (hv3Dir.x < 0)
				hangle -= 180f;
			// Effects are throttled: a new one needs the angle to differ from the last by more
			// than 45 degrees, or more than 0.05 seconds of real time to have passed.
			if (Mathf.Abs (hangle - lastAngel) > 45 || Time.realtimeSinceStartup - lastTime > 0.05f) {
				lastAngel = hangle;
				lastTime = Time.realtimeSinceStartup;
				GameObject hitParticleNode = TrashMan.spawn (BelmeRixViewConst.BulletHitBrickEffect, brickPosition);
				hitParticleNode.transform.SetParent (transform, false);
				// The effect is turned about z by the hit angle minus 45 degrees.
				hitParticleNode.transform.Rotate (Vector3.forward * (hangle - 45));
				hitParticleNode.GetComponent<CNBBulletHitBrickEffect> ().Launch (color, size);
			}
		}
	}
}
