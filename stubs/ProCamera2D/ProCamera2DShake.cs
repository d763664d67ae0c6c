// Stand-in for ProCamera2D's shake extension: a shake reports a short, decaying offset through OnShakePositionChanged, then zero.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ShakePreset
    {
        public string name;
        public float Strength, Duration;
    }

    public class ProCamera2DShake : MonoBehaviour
    {
        static ProCamera2DShake instance;
        public static ProCamera2DShake Instance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<ProCamera2DShake>() ?? new GameObject("ProCamera2DShake").AddComponent<ProCamera2DShake>();
                return instance;
            }
        }

        public Action<Vector2> OnShakePositionChanged;
        // The scene's presets: one per brick size (named "<size>Shake" by the callers), the strongest last. Strengths are in
        // world units: 4 to 16 of the round's canvas pixels, 30 of which make a unit (BelmeRixView's scale).
        public List<ShakePreset> ShakePresets = new List<ShakePreset>
        {
            new ShakePreset { name = "SShake", Strength = 4 / 30f, Duration = 0.15f },
            new ShakePreset { name = "MShake", Strength = 8 / 30f, Duration = 0.2f },
            new ShakePreset { name = "LShake", Strength = 12 / 30f, Duration = 0.25f },
            new ShakePreset { name = "XLShake", Strength = 16 / 30f, Duration = 0.3f },
        };
        ShakePreset current;
        float elapsed;

        public void Shake(string presetName)
        {
            var p = ShakePresets.Find(x => x.name == presetName);
            if (p != null) Shake(p);
        }
        public void Shake(ShakePreset preset) { current = preset; elapsed = 0; }

        void Update()
        {
            if (current == null) return;
            elapsed += Time.unscaledDeltaTime;
            if (elapsed >= current.Duration) { current = null; OnShakePositionChanged?.Invoke(Vector2.zero); return; }
            float a = current.Strength * (1 - elapsed / current.Duration), ang = Time.frameCount * 2.4f;
            OnShakePositionChanged?.Invoke(new Vector2(Mathf.Cos(ang) * a, Mathf.Sin(ang) * a));
        }
    }
}
