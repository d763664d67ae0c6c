/*
 * Loads each clip from Resources/Sounds/ on first use and caches it by name. It then plays the
 * clip through SoundManager and records the returned audio id under that name, so StopAudio and
 * SetSingleAudioVolume reach the latest audio played under it.
 */
using System.Collections.Generic;
using EazyTools.SoundManager;
using UnityEngine;

/// <summary>
/// Plays the game's sounds and music by name, from Resources/Sounds/, through SoundManager, whose
/// global volumes hold the sound and music settings. Each name keeps its last playing audio.
/// </summary>
public static class HQSound {
	private const string SoundPath = "Sounds/";
	/// <summary>
	/// A name whose clip fails to load is cached as null and is not loaded again.
	/// </summary>
	private static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip> ();
	private static Dictionary<string, int> playing = new Dictionary<string, int> ();

	public static void PreloadSound (string name) {
		GetClip (name);
	}

	public static void PreloadMusic (string name) {
		GetClip (name);
	}

	public static void PlayMusic (string name, float volume, bool loop) {
		// Music replaces its previous audio under the same name. PlaySound does not stop the
		// earlier audio, which can then no longer be reached by name.
		StopAudio (name);
		playing[name] = SoundManager.PlayMusic (GetClip (name), volume, loop, true);
	}

	public static void PlaySound (string name, float volume, bool loop = false) {
		playing[name] = SoundManager.PlaySound (GetClip (name), volume, loop);
	}

	public static void StopAudio (string name) {
		Audio audio = GetAudio (name);
		if (audio != null) {
			audio.Stop ();
		}
	}

	public static void SetSingleAudioVolume (string name, float volume) {
		Audio audio = GetAudio (name);
		if (audio != null) {
			audio.SetVolume (volume);
		}
	}

	private static Audio GetAudio (string name) {
		int id;
		return playing.TryGetValue (name, out id) ? SoundManager.GetAudio (id) : null;
	}

	private static AudioClip GetClip (string name) {
		AudioClip clip;
		if (!clips.TryGetValue (name, out clip)) {
			clip = Resources.Load<AudioClip> (SoundPath + name);
			clips[name] = clip;
		}
		return clip;
	}
}
