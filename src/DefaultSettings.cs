/// <summary>
/// Fixed values the menu uses for the free gift chest.
/// </summary>
public static class DefaultSettings
{
    /// <summary>
    /// TimeManager key that stamps when the free chest countdown started.
    /// </summary>
    public const string KEY_NONGAME_LOOTBOX_FREE_TIME = "nongame_lootbox_free_time";

    /// <summary>
    /// Seconds between two free chests.
    /// </summary>
    public const int giftFreeTime = 600;
}
