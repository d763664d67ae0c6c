/*
 * Spawns pooled effects as children of this object. Brick splits use the white effect on black
 * backgrounds and the black effect otherwise.
 */
using FennoTro;
using UnityEngine;

namespace BelmeRix {
    public class CNBEffectLauncher : MonoSingleton<CNBEffectLauncher> {
        public void LaunchBrickSplitEffect(Vector3 position, CNBBrick.CNBBrickSize size) {
            if (Singleton<FennoTro.CNBSkinManager>.Instance.BGIsBlack(Singleton<CNBData.CNBDataMananger>.Instance.CurrentMapSkinID)) {
                GameObject go = TrashMan.spawn(BelmeRixViewConst.BrickSplitWhiteEffect, position, new Quaternion(0, 0,0 ,0));
                go.transform.SetParent(transform, false);
                go.GetComponent<CNBBrickSplitBlackWhiteEffect>().Launch(size);
            }
            else {
                GameObject go = TrashMan.spawn(BelmeRixViewConst.BrickSplitBlackEffect, position, new Quaternion(0, 0,0 ,0));
                go.transform.SetParent(transform, false);
                go.GetComponent<CNBBrickSplitBlackWhiteEffect>().Launch(size);
            }
        }
        
        public void LaunchBulletHitBrickEffect(Vector3 hitPosition, Vector3 brickPosition, CNBBrick.CNBBrickSize size, Color color) {
            GameObject go = TrashMan.spawn(BelmeRixViewConst.BulletHitBrickEffect, brickPosition, new Quaternion(0, 0,0 ,0));
            go.transform.SetParent(transform, false);
            // The direction runs from the brick to the hit point shifted down by 420 units.
            Vector3 normalizeDirection = (hitPosition - Vector3.up * 420 - brickPosition).normalized;
            
            // Atan only returns -90 to 90 degrees, so left-pointing directions get 180 subtracted.
            // For example, (-1, 0) gives 0 - 180 = -180. An x of 0 makes the division infinite,
            // which Atan maps to ±90.
            float rotationZ = Mathf.Atan(normalizeDirection.y / normalizeDirection.x) /  Mathf.PI * 180;
            if (normalizeDirection.x < 0) {
                rotationZ -= 180;
            }
            // The effect is turned by the computed angle less a fixed 45 degrees.
            go.transform.Rotate(Vector3.forward * (rotationZ - 45));
            go.GetComponent<CNBBulletHitBrickEffect>().Launch(color,size);
        }

        public void LaunchBrickFallToTheGroundEffect(Vector3 position, CNBBrick.CNBBrickSize size) {
            GameObject go = TrashMan.spawn(BelmeRixViewConst.BrickFallEffect, position, new Quaternion(0, 0,0,0));
            go.transform.SetParent(transform, false);
            go.GetComponent<CNBBrickFallEffect>().Launch(size);
        }
    }
}
