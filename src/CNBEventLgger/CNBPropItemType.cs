/*
 * Five lower-case item kinds, with background as 0 and default.
 */
namespace CNBEventLgger
{
    public enum CNBPropItemType
    {
        background,
        cannon,
        bullet,
        revive,
        spin_reward
    }
}
