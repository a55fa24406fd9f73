/*
 * Carries swimming header data for one pool's timer: the meet, event and heat. Per-lane rows are a
 * separate LaneDataMessage type.
 */
using System.Diagnostics;
using ProtoBuf;

namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    [DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
    [ProtoContract]
    public class SwimmingDataMessage : MessageBase
    {
        #region Constructor

        public SwimmingDataMessage()
        {
            MessageType = MessageType.SwimmingDataMessage;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Event and heat numbers are strings, so values with leading zeros or letters pass through
        /// unchanged instead of being parsed.
        /// </summary>
        [ProtoMember(2)]
        public string EventNumber { get; set; }

        [ProtoMember(3)]
        public string EventTitle { get; set; }

        [ProtoMember(4)]
        public string HeatNumber { get; set; }

        [ProtoMember(5)]
        public string MeetTitle { get; set; }

        [ProtoMember(1)]
        public PoolIdentifier PoolId { get; set; }

        [ProtoMember(6)]
        public int TimerNumber { get; set; }

        #endregion

        #region Debugging Aides

        // ReSharper disable once UnusedMember.Local
        private string GetDebuggerDisplay()
        {
            return ToString();
        }

        /// <summary>
        /// Shows the event and heat alongside the pool so consecutive heats are easy to tell apart
        /// in the debugger.
        /// </summary>
        public override string ToString()
        {
            return $"SDM - {PoolId} EVT: {EventNumber}, HT: {HeatNumber}";
        }
        #endregion
    }
}
