using System.Collections.Generic;

namespace Gift.Utils
{
    public static class DictionaryUtils
    {
        /// <summary>
        /// Sets the key to the value, adding it or replacing the one there; a null dictionary is
        /// created first.
        /// </summary>
        public static void UpdateDic<TKey, TValue>(ref Dictionary<TKey, TValue> dic, TKey key, TValue value)
        {
            if (dic == null)
            {
                dic = new Dictionary<TKey, TValue>();
            }
            dic[key] = value;
        }
    }
}
