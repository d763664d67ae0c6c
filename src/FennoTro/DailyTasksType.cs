/*
 * Six task kinds numbered 0 to 5; Score is the default.
 */
namespace FennoTro
{
    public enum DailyTasksType
    {
        Score,
        BlastBalls,
        CompleteLevels,
        PlayTimes,
        SpinTimes,
        Box
    }
}
