/*
 * Nine window kinds numbered 0 to 8, with SpinGuide first and default.
 */
namespace FennoTro
{
    public enum WindowType
    {
        SpinGuide,
        UnlockMap,
        OfflineBonus,
        CannonGuide,
        VipSubscribeView,
        DailyReward,
        DailyTask,
        RankGuide,
        PlaneGuide
    }
}
