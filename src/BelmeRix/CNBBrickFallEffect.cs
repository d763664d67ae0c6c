/*
 * Configures a pooled particle system for a falling brick and then plays it. The brick size sets
 * the start speed, the emitter radius, the lifetime range, the simulation speed and the burst
 * count. The modules are read once at the top. The switch then edits them. The two copied curves
 * are written back before Play.
 */
using UnityEngine;

namespace BelmeRix
{
	public class CNBBrickFallEffect : MonoBehaviour
	{
		public void Launch (CNBBrick.CNBBrickSize size)
		{
			// The module values are handles onto this particle system, so radius, simulation speed
			// and burst changes apply directly. startLifetime is a copied curve value and only
			// takes effect when it is assigned back after the switch.
			var limitVelocityOverLifetimeModule = GetComponent<ParticleSystem> ().limitVelocityOverLifetime;
			var shapeModule = GetComponent<ParticleSystem> ().shape;
			var lifetimeCurveMMCurve = GetComponent<ParticleSystem> ().main.startLifetime;
			var limitYMMCurve = limitVelocityOverLifetimeModule.limitY;
			var mainModule = GetComponent<ParticleSystem> ().main;
			var emissionModule = GetComponent<ParticleSystem> ().emission;
			// Every value rises with size. L, for example, uses start speed 15, radius 10,
			// lifetimes from 0.7 to 3 and a burst of 7 particles at time 0. XL raises the burst to
			// 9. A size not listed here keeps whatever the system last had.
			switch (size) {
			case CNBBrick.CNBBrickSize.S:
				GetComponent<ParticleSystem> ().startSpeed = 5;
				// Adds a key to a copy of the limit curve, written back after the switch, so the key
				// is added again each time the pooled instance is reused.
				limitYMMCurve.curve.AddKey (0, 3);
				shapeModule.radius = 1;
				lifetimeCurveMMCurve.constantMax = 2.5f;
				lifetimeCurveMMCurve.constantMin = 0.5f;
				mainModule.simulationSpeed = 2.5f;
				emissionModule.SetBurst (0, new ParticleSystem.Burst (0, (short)7));
				break;
			case CNBBrick.CNBBrickSize.M:
				GetComponent<ParticleSystem> ().startSpeed = 10;
				limitYMMCurve.curve.AddKey (0, 12);
				shapeModule.radius = 5;
				lifetimeCurveMMCurve.constantMax = 2.8f;
				lifetimeCurveMMCurve.constantMin = 0.7f;
				mainModule.simulationSpeed = 2.8f;
				emissionModule.SetBurst (0, new ParticleSystem.Burst (0, (short)7));
				break;
			case CNBBrick.CNBBrickSize.L:
				GetComponent<ParticleSystem> ().startSpeed = 15;
				limitYMMCurve.curve.AddKey (0, 21);
				shapeModule.radius = 10;
				lifetimeCurveMMCurve.constantMax = 3f;
				lifetimeCurveMMCurve.constantMin = 0.7f;
				mainModule.simulationSpeed = 3f;
				emissionModule.SetBurst (0, new ParticleSystem.Burst (0, (short)7));
				break;
			case CNBBrick.CNBBrickSize.XL:
				GetComponent<ParticleSystem> ().startSpeed = 22;
				limitYMMCurve.curve.AddKey (0, 30);
				shapeModule.radius = 15;
				lifetimeCurveMMCurve.constantMax = 3.5f;
				lifetimeCurveMMCurve.constantMin = 1;
				mainModule.simulationSpeed = 3.2f;
				emissionModule.SetBurst (0, new ParticleSystem.Burst (0, (short)9));
				break;
			}
			// The lifetime range has to be assigned back before Play, or the previous range stays
			// in force for this launch.
			mainModule.startLifetime = lifetimeCurveMMCurve;
			limitVelocityOverLifetimeModule.limitY = limitYMMCurve;
			// Play comes after every setting, so the burst uses the new values.
			GetComponent<ParticleSystem> ().Play ();
		}
	}
}
