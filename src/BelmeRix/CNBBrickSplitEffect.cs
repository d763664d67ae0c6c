/*
 * Drives a coloured split effect built from this system and the children named bgLight, circle
 * (1), circle (2), Star and Line. Awake turns the line group and its children to random angles and
 * gives this system and every collected child one colour picked from the list. Launch sets speeds,
 * speed limits and the background size from the brick size through ChangeSize, then plays. The
 * colour is chosen only in Awake, so Launch never changes it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelmeRix
{
	public class CNBBrickSplitEffect : MonoBehaviour {
		Dictionary<string,GameObject> _allobjects;
		/// <summary>
		/// Each entry has eight hex digits with no '#', as HexToColor expects.
		/// </summary>
		private List<string> colorContainer = new List<string> {
			"46f6b2FF",
			"b049ffFF",
			"f953d5FF",
			"ff6d0fFF",
			"4671f3FF"
		};

		private Vector3 baseDirection = new Vector3(0,0,1);
		private Vector3 rotateDirection = new Vector3(0,1,0);

		void Awake()
		{
			_allobjects = GameUIUtils.CollectAllGameObjects(gameObject);
			Dictionary<string, GameObject> dic = GameUIUtils.CollectAllGameObjects(_allobjects["Line"]);
			_allobjects["Line"].transform.Rotate(baseDirection * UnityEngine.Random.RandomRange(0, 360));
	        foreach (KeyValuePair<string, GameObject> item in dic) 
	        {
				int angel = UnityEngine.Random.Range(0, 360);
	            item.Value.transform.Rotate(baseDirection * angel);
	        }

			// Random.Range with integer bounds excludes the upper bound, so any of the five
			// entries can be picked.
			string color = colorContainer[UnityEngine.Random.Range(0, colorContainer.Count)];
			gameObject.GetComponent<ParticleSystem>().startColor = HexToColor(color);

			// Every collected object has to have a ParticleSystem, or GetComponent returns null
			// and this line fails.
			foreach (KeyValuePair<string, GameObject> item in _allobjects) 
	        {
	            item.Value.GetComponent<ParticleSystem>().startColor = HexToColor(color);
	        }
		}

		public void Launch(CNBBrick.CNBBrickSize size)
		{
			// Each size passes one set of values, rising from S to XL. L, for instance, gives
			// circle speeds 83, 61 and 31, star speed 12 and background size 6.4.
			switch (size)
			{
				case CNBBrick.CNBBrickSize.S:
					ChangeSize(
						cir0Size: 70,
						cir1Size: 45,
						cir2Size: 15,
						startSize: 5,
						bgSize: 5
					);
					break;
				case CNBBrick.CNBBrickSize.M:
					ChangeSize(
						cir0Size: 77,
						cir1Size: 53,
						cir2Size: 23,
						startSize: 8,
						bgSize: 5.7f
					);
					break;
				case CNBBrick.CNBBrickSize.L:
					ChangeSize(
						cir0Size: 83,
						cir1Size: 61,
						cir2Size: 31,
						startSize: 12,
						bgSize: 6.4f
					);
					break;
				case CNBBrick.CNBBrickSize.XL:
					ChangeSize(
						cir0Size: 90,
						cir1Size: 70,
						cir2Size: 40,
						startSize: 15,
						bgSize: 7
					);
					break;
			}
			GetComponent<ParticleSystem>().Play();
		}

		//要有ff 4位的
		private Color HexToColor(string hex) 
		{
			// Reads the byte pairs at offsets 0, 2, 4 and 6, so the last two digits are the alpha;
			// a string ending in FF gives 255 / 255 = 1.
			byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
			byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);

			float rNormalized = r / 255f;
			float gNormalized = g / 255f;
			float bNormalized = b / 255f;
			float aNormalized = a / 255f;

			return new Color(rNormalized, gNormalized, bNormalized, aNormalized);
		}

		private void ChangeSize(float cir0Size, float cir1Size, float cir2Size, float startSize, float bgSize)
		{
			// Circle 0 is this object's own system. Each circle and the star get the same value as
			// both start speed multiplier and speed-limit multiplier, while the background light
			// only changes its start size.
			var bgLightModule = _allobjects["bgLight"].GetComponent<ParticleSystem>().main;
			var cir0Module = GetComponent<ParticleSystem>().main;
			var cir1Module = _allobjects["circle (1)"].GetComponent<ParticleSystem>().main;
			var cir2Module = _allobjects["circle (2)"].GetComponent<ParticleSystem>().main;
			var starModule = _allobjects["Star"].GetComponent<ParticleSystem>().main; 
			// The velocity-limit modules are also handles, so no assignment back is needed.
			var cir0ModuleForWHeel = GetComponent<ParticleSystem>().limitVelocityOverLifetime;
			var cir1ModuleForWHeel = _allobjects["circle (1)"].GetComponent<ParticleSystem>().limitVelocityOverLifetime;
			var cir2ModuleForWHeel = _allobjects["circle (2)"].GetComponent<ParticleSystem>().limitVelocityOverLifetime;
			var starModuleForWHeel = _allobjects["Star"].GetComponent<ParticleSystem>().limitVelocityOverLifetime;

			cir0Module.startSpeedMultiplier = cir0Size;
			cir1Module.startSpeedMultiplier = cir1Size;
			cir2Module.startSpeedMultiplier = cir2Size;
			starModule.startSpeedMultiplier = startSize;
			bgLightModule.startSize = bgSize;
			cir0ModuleForWHeel.limitMultiplier = cir0Size;
			cir1ModuleForWHeel.limitMultiplier = cir1Size;
			cir2ModuleForWHeel.limitMultiplier = cir2Size;
			starModuleForWHeel.limitMultiplier = startSize;
		}
	}
}
