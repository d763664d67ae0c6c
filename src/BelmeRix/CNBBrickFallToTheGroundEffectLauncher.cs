/*
 * Spawns a pooled fall effect at the given position under this launcher and starts it for the
 * brick size. It does nothing when game particles are turned off.
 */
using UnityEngine;
using CNBData;

namespace BelmeRix
{
	public class CNBBrickFallToTheGroundEffectLauncher : MonoSingleton<CNBBrickFallToTheGroundEffectLauncher>
	{
		public void LaunchBrickFallToTheGroundEffect (Vector3 position, CNBBrick.CNBBrickSize size)
		{
			if (!CNBDataMananger.Instance.ShowGameParticle) {
				return;
			}
			GameObject brickFallNode = TrashMan.spawn (BelmeRixViewConst.BrickFallEffect, position);
			brickFallNode.transform.SetParent (transform, false);
			brickFallNode.GetComponent<CNBBrickFallEffect> ().Launch (size);
		}
	}
}
