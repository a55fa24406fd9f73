/*
 * Values are implicitly 0 to 9 and serialized as integers, so reordering members changes their
 * meaning on the wire.
 */
namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    public enum MessageType
    {
        None,
        SwimmingDataMessage,
        LaneDataMessage,
        RunningTime,
        ActivatePool,
        DivingDataMessage,
        WaterPoloTimesMessage,
        WaterPoloDataMessage,
        ApiVersionNumberMessage,
        LeaderboardMessage
    }
}
