/*
 * Exposes one shared IDataSaver backed by PlayPrefsSaver, so every manager reads and writes prefs
 * through the same cache. SaveToDisk flushes whatever that saver holds.
 */
namespace CNBData
{
    using UnityEngine;

    public class CNBPrefsHelper : Singleton<CNBPrefsHelper>
    {
        private IDataSaver mDataSaver = new PlayPrefsSaver();

        public void SaveValue<T>(string key, T value)
        {
            this.mDataSaver.SaveToCache<T>(key, value, true);
        }

        public T GetValue<T>(string key, T defaultValue)
        {
            return this.mDataSaver.GetValue<T>(key, defaultValue, true);
        }

        public void SaveToDisk()
        {
            this.mDataSaver.SaveAllToDisk();
        }
    }
}
