/*
 * Spawns an extra skin-specific split particle at a position under this launcher. The current
 * map's particle name chooses the prefab. "watercolor" spawns the water-colour effect and launches
 * it for the brick size, while "0" and any other name do nothing.
 */
using UnityEngine;
using FennoTro;
using CNBData;

namespace BelmeRix
{
    public class CNBBrickSplitEffectLauncher : MonoSingleton<CNBBrickSplitEffectLauncher> {

        public void LaunchBrickSplitParticleEffect(Vector3 position, CNBBrick.CNBBrickSize size)
        {
            string brickParticleName = CNBSkinManager.Instance.GetCurMapBrickParticle();
            if ("0" != brickParticleName)
            {
                switch (brickParticleName)
                {
                    case "watercolor":
                        GameObject watercolor = TrashMan.spawn(BelmeRixViewConst.WaterColor,position);
                        watercolor.transform.SetParent(transform, false);
                        watercolor.GetComponent<CNBWaterColor>().Launch(size);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
