/*
 * Plays a hit burst tinted with the given colour. The emitter radius comes from the brick size,
 * from 1 for S up to 5 for XL, and a size not listed keeps the last radius. The shape module is
 * cached once in Awake.
 */
using UnityEngine;

namespace BelmeRix
{
	public class CNBBulletHitBrickEffect : MonoBehaviour
	{
		ParticleSystem.ShapeModule _shapeModule;

		// Use this for initialization
		void Awake ()
		{
			_shapeModule = GetComponent<ParticleSystem> ().shape;
		}

		public void Launch (Color color, CNBBrick.CNBBrickSize size)
		{
			GetComponent<ParticleSystem> ().startColor = color;
			switch (size) {
			case CNBBrick.CNBBrickSize.S:
				_shapeModule.radius = 1;
				break;
			case CNBBrick.CNBBrickSize.M:
				_shapeModule.radius = 2.5f;
				break;
			case CNBBrick.CNBBrickSize.L:
				_shapeModule.radius = 4;
				break;
			case CNBBrick.CNBBrickSize.XL:
				_shapeModule.radius = 5;
				break;
			}
			GetComponent<ParticleSystem> ().Play ();
		}
	}
}
