/*
 * Drives a split effect. When created, it turns the line group and each of its children to random
 * angles about the z axis. It also caches the main modules of this system and of the child named
 * Dust, plus a copy of the first emission burst. Launch sets both speed multipliers and the
 * burst's cycle count from the brick size, writes the burst back and plays.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelmeRix
{
	public class CNBBrickSplitBlackWhiteEffect : MonoBehaviour {
		Dictionary<string,GameObject> _allobjects;
		private Vector3 baseDirection = new Vector3(0,0,1);
		private ParticleSystem.MainModule dustModule;
		private ParticleSystem.MainModule circleModule;
		private ParticleSystem.Burst circleEmissionModule;

	  void Awake()
		{
			_allobjects = GameUIUtils.CollectAllGameObjects(gameObject);
			// This lookup and the Dust lookup below need child objects with exactly those names
			// under this object.
			Dictionary<string, GameObject> dic = GameUIUtils.CollectAllGameObjects(_allobjects["Line"]);
			_allobjects["Line"].transform.Rotate(baseDirection * UnityEngine.Random.RandomRange(0, 360));
			foreach (KeyValuePair<string, GameObject> item in dic) 
			{
				int angel = UnityEngine.Random.Range(0, 360);
				item.Value.transform.Rotate(baseDirection * angel);
			}

			// Main modules are handles onto their systems, so later changes to these cached fields
			// change the live systems.
			dustModule = _allobjects["Dust"].GetComponent<ParticleSystem>().main;
			circleModule = GetComponent<ParticleSystem>().main;
			// Burst is a struct, so this is a copy; Launch writes its cycleCount back to the
			// emission module.
			circleEmissionModule = GetComponent<ParticleSystem>().emission.GetBurst(0);
		}

		public void Launch(CNBBrick.CNBBrickSize size, bool randomColor = false)
		{
			// Speeds and cycle counts grow with size. M, for example, uses dust speed 13, circle
			// speed 8 and 240 cycles, while L and XL share 300 cycles. A size not listed replays
			// the previous settings.
			switch (size)
			{
				case CNBBrick.CNBBrickSize.S:
					dustModule.startSpeedMultiplier = 6;
					circleModule.startSpeedMultiplier = 3;
					circleEmissionModule.cycleCount = (short)120;
					break;
				case CNBBrick.CNBBrickSize.M:
					dustModule.startSpeedMultiplier = 13;
					circleModule.startSpeedMultiplier = 8;
					circleEmissionModule.cycleCount = (short)240;
					break;
				case CNBBrick.CNBBrickSize.L:
					dustModule.startSpeedMultiplier = 19;
					circleModule.startSpeedMultiplier = 13;
					circleEmissionModule.cycleCount = (short)300;
					break;
				case CNBBrick.CNBBrickSize.XL:
					dustModule.startSpeedMultiplier = 26;
					circleModule.startSpeedMultiplier = 19;
					circleEmissionModule.cycleCount = (short)300;
					break;
			}
			GetComponent<ParticleSystem>().emission.SetBurst(0, circleEmissionModule);
			GetComponent<ParticleSystem>().Play();
		}

		private Color HexToColor(string hex) 
		{
			// Parses an eight-digit hex string with no leading '#' into red, green, blue and
			// alpha, dividing each byte by 255. A string shorter than eight characters makes
			// Substring throw.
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
	}
}
