/*
 * Three states numbered 0 to 2; HasGot is the default.
 */
namespace FennoTro
{
    public enum DailyRewardStatus
    {
        HasGot,
        CurReward,
        willGet
    }
}
