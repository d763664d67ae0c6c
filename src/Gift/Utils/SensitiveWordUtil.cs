using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Gift.Utils
{
    /// <summary>
    /// Masks the words of a word list (a text resource, one word a line, any case) in a text.
    /// </summary>
    public class SensitiveWordUtil
    {
        private readonly List<string> _words = new List<string>();
        private string _sourceText = "";

        public SensitiveWordUtil(string resourcePath)
        {
            foreach (var line in Resources.Load<TextAsset>(resourcePath).text.Split('\n'))
            {
                if (line.Trim().Length > 0)
                {
                    _words.Add(line.Trim());
                }
            }
        }

        public string SourctText
        {
            set { _sourceText = value; }
        }

        /// <summary>
        /// Each character of a listed word found in the text becomes replaceChar.
        /// </summary>
        public string Filter(char replaceChar)
        {
            var result = new StringBuilder(_sourceText);
            foreach (var word in _words)
            {
                for (int i = _sourceText.IndexOf(word, StringComparison.OrdinalIgnoreCase); i >= 0; i = _sourceText.IndexOf(word, i + word.Length, StringComparison.OrdinalIgnoreCase))
                {
                    for (int k = 0; k < word.Length; k++)
                    {
                        result[i + k] = replaceChar;
                    }
                }
            }

            return result.ToString();
        }
    }
}
