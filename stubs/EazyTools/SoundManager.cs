// Stand-in for EazyTools SoundManager: plain bookkeeping of the sounds and music asked for, with ids; nothing is heard.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EazyTools.SoundManager
{
    public class Audio
    {
        public int audioID { get; internal set; }
        public AudioClip clip { get; internal set; }
        public float volume { get; private set; }
        public bool loop { get; internal set; }
        public bool persist { get; internal set; }
        public bool isMusic { get; internal set; }
        internal float startedAt;
        bool stopped;
        /// <summary>
        /// Here a sound plays until Stop or, unless looping, until its clip's length passes in
        /// unscaled time; EazyTools follows the audio source that actually plays it.
        /// </summary>
        public bool playing => !stopped && (loop || Time.unscaledTime < startedAt + clip.length);
        public void Stop() { stopped = true; }
        public void SetVolume(float v) { volume = v; }
    }

    public static class SoundManager
    {
        public static float globalSoundsVolume = 1, globalMusicVolume = 1;
        static readonly Dictionary<int, Audio> audios = new Dictionary<int, Audio>();
        static int nextId;

        public static int PlaySound(AudioClip clip, float volume = 1, bool loop = false) => Add(clip, volume, loop, false, false);
        public static int PlayMusic(AudioClip clip, float volume, bool loop, bool persist) => Add(clip, volume, loop, persist, true);
        public static Audio GetAudio(int audioID) => audios.TryGetValue(audioID, out var a) ? a : null;
        public static void StopAll() { foreach (var a in audios.Values) a.Stop(); }

        static int Add(AudioClip clip, float volume, bool loop, bool persist, bool music)
        {
            foreach (var id in audios.Where(kv => !kv.Value.playing).Select(kv => kv.Key).ToList()) audios.Remove(id);
            var a = new Audio { audioID = ++nextId, clip = clip, loop = loop, persist = persist, isMusic = music, startedAt = Time.unscaledTime };
            a.SetVolume(volume);
            audios[a.audioID] = a;
            return a.audioID;
        }
    }
}
