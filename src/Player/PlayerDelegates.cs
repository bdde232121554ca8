/*
 * Callback signatures for level-up and XP-gain events, carrying the new level or the amount
 * gained.
 */
namespace Player
{
    public delegate void OnLevelUpDelegate(long level);
    public delegate void OnXpGainedDelegate(long xp);
}
