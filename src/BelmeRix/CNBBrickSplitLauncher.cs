/*
 * Spawns the split effect for a brick at a position under this launcher, and does nothing when
 * game particles are off. A map skin with a black background gets the white-effect prefab and any
 * other skin gets the black one. Both prefabs are driven by CNBBrickSplitBlackWhiteEffect.
 */
using UnityEngine;
using CNBData;
using FennoTro;

namespace BelmeRix
{
	public class CNBBrickSplitLauncher : MonoSingleton<CNBBrickSplitLauncher>
	{
		public void LaunchBrickSplitEffect (Vector3 position, CNBBrick.CNBBrickSize size)
		{
			if (!CNBDataMananger.Instance.ShowGameParticle) {
				return;
			}

			//判断当前皮肤的bg背景为白色还是黑色
			if (CNBSkinManager.Instance.BGIsBlack (CNBDataMananger.Instance.CurrentMapSkinID)) {
				GameObject brickWhiteSplitNode = TrashMan.spawn (BelmeRixViewConst.BrickSplitWhiteEffect, position);
				brickWhiteSplitNode.transform.SetParent (transform, false);
				brickWhiteSplitNode.GetComponent<CNBBrickSplitBlackWhiteEffect> ().Launch (size, false);
			} else {
				GameObject brickBlackSplitNode = TrashMan.spawn (BelmeRixViewConst.BrickSplitBlackEffect, position);
				brickBlackSplitNode.transform.SetParent (transform, false);
				brickBlackSplitNode.GetComponent<CNBBrickSplitBlackWhiteEffect> ().Launch (size, false);
			}
		}
	}
}
