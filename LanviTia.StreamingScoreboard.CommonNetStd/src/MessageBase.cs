/*
 * Forms the root of the nine message types listed below, so one protobuf stream can carry any of
 * them and deserialize back into the right subclass.
 */
using ProtoBuf;

namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    /// <summary>
    /// Subtype tags 101 to 109 share a number space with the tags 1 and 2 of MessageType and Data,
    /// so all must stay distinct and unchanged.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(101, typeof(SwimmingDataMessage))]
    [ProtoInclude(102, typeof(LaneDataMessage))]
    [ProtoInclude(103, typeof(RunningTimeMessage))]
    [ProtoInclude(104, typeof(ActivatePoolMessage))]
    [ProtoInclude(105, typeof(DivingDataMessage))]
    [ProtoInclude(106, typeof(WaterPoloTimesMessage))]
    [ProtoInclude(107, typeof(WaterPoloDataMessage))]
    [ProtoInclude(108, typeof(ApiVersionNumberMessage))]
    [ProtoInclude(109, typeof(LeaderboardMessage))]
    public abstract class MessageBase
    {
        #region Public Properties

        [ProtoMember(2)]
        public string Data { get; set; }

        [ProtoMember(1)]
        public MessageType MessageType { get; set; }
        #endregion
    }
}
