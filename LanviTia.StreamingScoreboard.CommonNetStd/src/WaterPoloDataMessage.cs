/*
 * Holds water polo game state for one pool's timer: score, period, excluded players, timeouts and
 * team names. The clock values are a separate WaterPoloTimesMessage type.
 */
using System.Diagnostics;
using ProtoBuf;

namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    [DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
    [ProtoContract]
    public class WaterPoloDataMessage : MessageBase
    {
        public WaterPoloDataMessage()
        {
            MessageType = MessageType.WaterPoloDataMessage;
        }

        [ProtoMember(1)]
        public PoolIdentifier PoolId { get; set; }

        [ProtoMember(2)]
        public int TimerNumber { get; set; }

        /// <summary>
        /// Period, scores and timeout counts are strings, so the message carries them as display
        /// text and does no arithmetic on them.
        /// </summary>
        [ProtoMember(3)]
        public string Period { get; set; }

        [ProtoMember(4)]
        public string HomeScore { get; set; }

        [ProtoMember(5)]
        public string GuestScore { get; set; }

        /// <summary>
        /// Each team has three exclusion slots, A, B and C. Home uses tags 6 to 8 and guest uses 9
        /// to 11, whereas WaterPoloTimesMessage numbers guest times before home ones.
        /// </summary>
        [ProtoMember(6)]
        public string HomeExclusionPlayerA { get; set; }

        [ProtoMember(7)]
        public string HomeExclusionPlayerB { get; set; }

        [ProtoMember(8)]
        public string HomeExclusionPlayerC { get; set; }

        [ProtoMember(9)]
        public string GuestExclusionPlayerA { get; set; }

        [ProtoMember(10)]
        public string GuestExclusionPlayerB { get; set; }

        [ProtoMember(11)]
        public string GuestExclusionPlayerC { get; set; }

        [ProtoMember(12)]
        public string HomeFullTimeouts { get; set; }

        [ProtoMember(13)]
        public string HomePartialTimeouts { get; set; }

        [ProtoMember(14)]
        public string GuestFullTimeouts { get; set; }

        [ProtoMember(15)]
        public string GuestPartialTimeouts { get; set; }

        [ProtoMember(16)]
        public string HomeTeamName { get; set; }

        [ProtoMember(17)]
        public string GuestTeamName{ get; set; }

        #region Debugging Aides

        // ReSharper disable once UnusedMember.Local
        private string GetDebuggerDisplay()
        {
            return ToString();
        }

        /// <summary>
        /// Prints the scores as home/guest, for example 5/4 after the pool.
        /// </summary>
        public override string ToString()
        {
            return $"WPD {PoolId} - {HomeScore}/{GuestScore}";
        }

        #endregion
    }
}
