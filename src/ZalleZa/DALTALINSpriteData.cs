/*
 * Holds a sprite array and a name-to-index map so that sprites can be looked up by name after Init
 * has run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZalleZa
{
    [ExecuteInEditMode]
    public class CNBSpriteData : MonoBehaviour
    {
        public Sprite[] sprites;
        public Sprite[] SetSP
        {
            set { this.sprites = value; }
        }

        Dictionary<string, int> Index = new Dictionary<string, int>();
        int indexS;
        public void Init()
        {
            // The map is built only while it is empty, so sprites assigned later through SetSP are
            // not indexed, and two sprites with the same name make Add throw.
            if (Index.Count == 0)
            {
                for (int i = 0; i < sprites.Length; i++)
                {
                    Index.Add(sprites[i].name, i);
                }
            }
        }

        public Sprite GetSprite(string spName)
        {
            // Returns null for unknown names, and for every name before Init runs.
            if (Index.TryGetValue(spName, out indexS)) return sprites[indexS];

            return null;
        }


    }
}
