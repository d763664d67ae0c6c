/*
 * Coin, Diamond and Box, numbered 0 to 2 in that order.
 */
namespace FennoTro
{
    public enum DailyRewardType
    {
        Coin,
        Diamond,
        Box
    }
}
