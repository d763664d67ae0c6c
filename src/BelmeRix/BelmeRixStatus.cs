/*
 * Six states numbered 0 to 5; the default value is Idle.
 */
namespace BelmeRix
{
    public enum BelmeRixStatus
    {
        Idle,
        Gaming,
        Wait,
        GameOver,
        UpGrade,
        Guide
    }
}
