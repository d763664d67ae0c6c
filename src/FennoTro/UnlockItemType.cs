/*
 * Two kinds: Coin as 0 and default, Diamond as 1.
 */
namespace FennoTro
{
    public enum UnlockItemType
    {
        Coin,
        Diamond
    }
}
