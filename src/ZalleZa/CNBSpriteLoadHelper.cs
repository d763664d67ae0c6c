/*
 * Keeps a static cache of sprite atlas data components, keyed by atlas name and loaded from
 * Resources at Prefabs/Atlas/CNBAtlas plus that name. Init loads the ten named atlases and then
 * calls Init on every data object in the cache. LoadSprite serves sprites from the cache and, if
 * an atlas isn't cached yet, loads and adds it on the first request. Because the cache is static,
 * every caller and every instance shares it.
 */
namespace ZalleZa
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class CNBSpriteLoadHelper : MonoBehaviour
    {
        /// <summary>
        /// Maps atlas names such as "Game" to the data component on that atlas's prefab.
        /// </summary>
        private static Dictionary<string, CNBSpriteData> spriteDatas = new Dictionary<string, CNBSpriteData>();

        public const string Atl_Bullet = "Bullet";
        public const string Atl_StoreView = "StoreView";
        public const string Atl_Game = "Game";
        public const string Atl_Spin = "Spin";
        public const string Atl_MainView = "MainView";
        public const string Atl_DailyReward = "DailyReward";
        public const string Atl_DailyTasks = "DailyTasks";
        public const string Atl_DiamondStore = "DiamondStore";
        public const string Atl_Rank = "Rank";
        public const string Atl_GameBgAniSprite = "GameBgAniSprite";

        public static Sprite LoadSprite(string atlName, string spriteName)
        {
            // An atlas missing from the cache is loaded by name, so "Rank" loads
            // Prefabs/Atlas/CNBAtlasRank.
            if (!spriteDatas.ContainsKey(atlName))
            {
                // try load again
                var prefab = Resources.Load<GameObject>("Prefabs/Atlas/CNBAtlas" + atlName);
                spriteDatas.Add(atlName, prefab.GetComponent<CNBSpriteData>());
            }

            // Sprite lookup inside the atlas is handled by the cached data object.
            return spriteDatas[atlName].GetSprite(spriteName);
        }

        /// <summary>
        /// Each atlas is added with Add, so calling Init again, or after LoadSprite has already
        /// cached one of these names, throws ArgumentException for the duplicate key.
        /// </summary>
        public static void Init()
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Atlas/CNBAtlasBullet");
            spriteDatas.Add(Atl_Bullet, prefab.GetComponent<CNBSpriteData>());

            GameObject prefabStoreView = Resources.Load<GameObject>("Prefabs/Atlas/CNBAtlasStoreView");
            spriteDatas.Add(Atl_StoreView, prefabStoreView.GetComponent<CNBSpriteData>());

            GameObject prefabGame = Resources.Load<GameObject>("Prefabs/Atlas/CNBAtlasGame");
            spriteDatas.Add(Atl_Game, prefabGame.GetComponent<CNBSpriteData>());

            GameObject prefabSpin = Resources.Load<GameObject>("Prefabs/Atlas/CNBAtlasSpin");
            spriteDatas.Add(Atl_Spin, prefabSpin.GetComponent<CNBSpriteData>());

            GameObject prefabMainView = Resources.Load<GameObject>("Prefabs/Atlas/CNBAtlasMainView");
            spriteDatas.Add(Atl_MainView, prefabMainView.GetComponent<CNBSpriteData>());

            GameObject prefabDailyReward = Resources.Load<GameObject>("Prefabs/Atlas/CNBAtlasDailyReward");
            spriteDatas.Add(Atl_DailyReward, prefabDailyReward.GetComponent<CNBSpriteData>());

            GameObject prefabDailyTasks = Resources.Load<GameObject>("Prefabs/Atlas/CNBAtlasDailyTasks");
            spriteDatas.Add(Atl_DailyTasks, prefabDailyTasks.GetComponent<CNBSpriteData>());

            GameObject prefabDangShop = Resources.Load<GameObject>("Prefabs/Atlas/CNBAtlasDiamondStore");
            spriteDatas.Add(Atl_DiamondStore, prefabDangShop.GetComponent<CNBSpriteData>());

            GameObject prefabRank = Resources.Load<GameObject>("Prefabs/Atlas/CNBAtlasRank");
            spriteDatas.Add(Atl_Rank, prefabRank.GetComponent<CNBSpriteData>());

            GameObject prefabGameBgAniSprite = Resources.Load<GameObject>("Prefabs/Atlas/CNBAtlasGameBgAniSprite");
            spriteDatas.Add(Atl_GameBgAniSprite, prefabGameBgAniSprite.GetComponent<CNBSpriteData>());

            // This runs after all ten adds, so it also reaches any entry that LoadSprite cached
            // earlier.
            foreach (var item in spriteDatas)
            {
                var data = item.Value;
                data.Init();
            }
        }
    }
}
