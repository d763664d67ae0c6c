/*
 * Ongoing, Complete and Received, numbered 0 to 2; Ongoing is the default.
 */
namespace FennoTro
{
    public enum DailyTasksStatus
    {
        Ongoing,
        Complete,
        Received
    }
}
