/*
 * Holds the pool and prefab names used to spawn view objects such as bullets, bricks and effects.
 */
namespace BelmeRix
{
    public class BelmeRixViewConst
    {
        public static readonly string Bullet = "CNBBullet";

        public static readonly string Brick = "CNBBrick";

        /// <summary>
        /// This is the key the coin launcher passes to TrashMan.spawn for each coin and gem pickup.
        /// </summary>
        public static readonly string CoinCollection = "BelmeRixCoinCollection";

        public static readonly string BrickSplitColorEffect = "CNBBrickSplitColorEffect";

        public static readonly string BrickSplitBlackEffect = "CNBBrickSplitBlackEffect";

        public static readonly string BrickSplitWhiteEffect = "CNBBrickSplitWhiteEffect";

        public static readonly string BulletHitBrickEffect = "CNBBulletHitBrickEffect";

        public static readonly string BrickFallEffect = "CNBBrickFallEffect";

        public static readonly string WaterColor = "CNBWaterColor";
    }
}
