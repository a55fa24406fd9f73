/*
 * Carries water polo clock values for one pool's timer, all as preformatted text: game, shot,
 * timeout and per-player exclusion times.
 */
using System.Diagnostics;
using ProtoBuf;

namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    [DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
    [ProtoContract]
    public class WaterPoloTimesMessage : MessageBase
    {
        public WaterPoloTimesMessage()
        {
            MessageType = MessageType.WaterPoloTimesMessage;
        }

        [ProtoMember(3)]
        public string GameTime { get; set; }

        /// <summary>
        /// Guest exclusion times take tags 5 to 7 and home ones take 8 to 10, the opposite order
        /// from the exclusion players in WaterPoloDataMessage. Slot A of a team must therefore be
        /// matched by name, not by tag.
        /// </summary>
        [ProtoMember(5)]
        public string GuestExclusionTimeA { get; set; }

        [ProtoMember(6)]
        public string GuestExclusionTimeB { get; set; }

        [ProtoMember(7)]
        public string GuestExclusionTimeC { get; set; }

        [ProtoMember(11)]
        public string TimeoutTime { get; set; }

        [ProtoMember(8)]
        public string HomeExclusionTimeA { get; set; }

        [ProtoMember(9)]
        public string HomeExclusionTimeB { get; set; }

        [ProtoMember(10)]
        public string HomeExclusionTimeC { get; set; }

        /// <summary>
        /// TimeoutState is text kept separate from TimeoutTime, and nothing here ties the two
        /// together.
        /// </summary>
        [ProtoMember(12)]
        public string TimeoutState { get; set; }

        [ProtoMember(1)]
        public PoolIdentifier PoolId { get; set; }

        [ProtoMember(4)]
        public string ShotTime { get; set; }

        [ProtoMember(2)]
        public int TimerNumber { get; set; }

        private string GetDebuggerDisplay()
        {
            return ToString();
        }

        public override string ToString()
        {
            return $"WPT {PoolId} - {GameTime}";
        }
    }
}
