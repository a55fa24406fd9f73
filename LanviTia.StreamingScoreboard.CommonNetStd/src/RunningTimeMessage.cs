/*
 * Streams the live running clock text for one pool's timer as a MessageBase subtype.
 */
using System.Diagnostics;
using ProtoBuf;

namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    [DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
    [ProtoContract]
    public class RunningTimeMessage : MessageBase
    {
        #region Constructor

        public RunningTimeMessage()
        {
            MessageType = MessageType.RunningTime;
        }
        #endregion

        #region Public Properties

        [ProtoMember(2)]
        public PoolIdentifier PoolId { get; set; }
        /// <summary>
        /// RunningTime holds tag 1 and PoolId holds tag 2, the reverse of the other messages. Tags
        /// are scoped per type, so this does not clash, but the two must never be swapped.
        /// </summary>
        [ProtoMember(1)]
        public string RunningTime { get; set; }

        [ProtoMember(3)]
        public int TimerNumber { get; set; }
        #endregion

        #region Debugging Aides

        // ReSharper disable once UnusedMember.Local
        private string GetDebuggerDisplay()
        {
            return ToString();
        }

        public override string ToString()
        {
            return $"RTM {PoolId} - {RunningTime}";
        }
        #endregion
    }
}
