using System;
using System.Text;

namespace XiEventSystem
{
    /// <summary>
    /// Encoding of analytics batches: the UTF-8 bytes XORed with a repeating key, then Base64.
    /// </summary>
    public static class SimpleEncryption
    {
        private const string Key = "XiEventSystem";

        public static string EncryptString(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] ^= (byte)Key[i % Key.Length];
            }
            return Convert.ToBase64String(bytes);
        }
    }
}
