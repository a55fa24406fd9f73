/*
 * Carries a request to switch a pool's timer on or off. It is a protobuf-serialized subtype of
 * MessageBase whose constructors stamp its MessageType.
 */
using System.Diagnostics;
using ProtoBuf;

namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    [DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
    [ProtoContract]
    public class ActivatePoolMessage : MessageBase
    {
        public ActivatePoolMessage()
        {
            MessageType = MessageType.ActivatePool;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so MessageType is set before the three
        /// fields are filled.
        /// </summary>
        public ActivatePoolMessage(PoolIdentifier poolId, int timerNumber, bool isActive) : this()
        {
            PoolId = poolId;
            TimerNumber = timerNumber;
            IsActive = isActive;
        }

        #region Public Properties

        [ProtoMember(2)]
        public bool IsActive { get; set; }

        [ProtoMember(1)]
        public PoolIdentifier PoolId { get; set; }

        [ProtoMember(3)]
        public int TimerNumber { get; set; }
        #endregion

        #region Debugging Aides

        // ReSharper disable once UnusedMember.Local
        private string GetDebuggerDisplay()
        {
            return ToString();
        }

        /// <summary>
        /// Leaves TimerNumber out, so messages for different timers on the same pool print alike.
        /// </summary>
        public override string ToString()
        {
            return $"AP {PoolId} - {IsActive}";
        }
        #endregion

    }
}
