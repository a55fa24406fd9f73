/*
 * Pairs a pool identifier with a timer number in one record value.
 */
namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    /// <summary>
    /// Record equality compares both members, so matching pairs compare equal.
    /// </summary>
    public record PoolAndTimer(PoolIdentifier PoolIdentifier, int TimerNumber);
}
