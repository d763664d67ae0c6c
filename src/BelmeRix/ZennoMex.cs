/*
 * Plain field holders for the rows of the background, cannon and bullet unlock tables, filled
 * column by column by CNBCSVModelManager; a field whose column is absent stays 0 or null.
 */
using Random = UnityEngine.Random;
namespace BelmeRix
{
    public class CNBBackgroundConditionModel
    {
        public int ID;
        public int Order;
        public string Name;
        public int Type;
        public int UnlockNumber;
        public string Description;
        /// <summary>
        /// Color holds the table's integer value, while ShadowColor keeps the cell's raw text.
        /// </summary>
        public int Color;
        public string BrickParticle;
        public string ShadowColor;
    }
    public class CNBCannonConditionModel
    {
        public int ID;
        public int Order;
        public string Name;
        public int Type;
        public int UnlockNumber;
        public int FireSpeed;
        public int FirePower;
        public int Coins;
    }
    public class CNBBulletConditionModel
    {
        public int ID;
        public int Order;
        public string Name;
    }
}
