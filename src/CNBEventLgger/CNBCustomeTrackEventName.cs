/*
 * Five lower-case members; ToString gives each name exactly as spelled.
 */
namespace CNBEventLgger
{
    public enum CNBCustomeTrackEventName
    {
        start_level,
        fail_level,
        end_level,
        use_item,
        gain_item
    }
}
