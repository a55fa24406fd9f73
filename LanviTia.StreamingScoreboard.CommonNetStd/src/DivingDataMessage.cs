/*
 * Holds one snapshot of diving scoreboard data for a pool and timer, serialized with protobuf-net
 * as a MessageBase subtype. Nearly every value travels as preformatted text rather than a number,
 * including scores, ranks, counts and difficulty, so receivers get it exactly as it was formatted.
 */
using System.Diagnostics;
using ProtoBuf;

namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    [DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
    [ProtoContract]
    public class DivingDataMessage : MessageBase
    {
        public DivingDataMessage()
        {
            MessageType = MessageType.DivingDataMessage;
        }

        /// <summary>
        /// Wire tags run 1 to 26 with none skipped, but members are declared out of tag order. The
        /// tag, not the position, decides the wire field, so a new member takes 27 and existing
        /// tags must not change.
        /// </summary>
        [ProtoMember(13)]
        public string AwardToOvertakeLeader { get; set; }

        [ProtoMember(3)]
        public string CurrentDiverName { get; set; }

        [ProtoMember(2)]
        public string CurrentDiverNumber { get; set; }

        [ProtoMember(7)]
        public string CurrentDiverScore { get; set; }

        [ProtoMember(4)]
        public string CurrentDiverTeam { get; set; }

        [ProtoMember(5)]
        public string CurrentDiverTotal { get; set; }

        [ProtoMember(22)]
        public string CurrentRank { get; set; }

        [ProtoMember(6)]
        public string CurrentRound { get; set; }

        [ProtoMember(9)]
        public string DegreeOfDifficulty { get; set; }

        [ProtoMember(10)]
        public string DiveDescription { get; set; }

        [ProtoMember(11)]
        public string DiveDescriptionShort { get; set; }

        [ProtoMember(8)]
        public string DiveNumber { get; set; }

        [ProtoMember(14)]
        public string EventTitle { get; set; }

        [ProtoMember(15)]
        public string EventTitleShort { get; set; }

        /// <summary>
        /// IsPresentationData and IsScoreData are set independently, and nothing here stops both,
        /// or neither, being true.
        /// </summary>
        [ProtoMember(20)]
        public bool IsPresentationData { get; set; }

        [ProtoMember(19)]
        public bool IsScoreData { get; set; }

        [ProtoMember(25)]
        public string JudgesAwards { get; set; }

        [ProtoMember(26)]
        public string JudgesCastOut { get; set; }

        [ProtoMember(16)]
        public string MeetTitle { get; set; }

        [ProtoMember(12)]
        public string PointsToOvertakeLeader { get; set; }

        [ProtoMember(1)]
        public PoolIdentifier PoolId { get; set; }

        [ProtoMember(24)]
        public string PreviousRound { get; set; }

        [ProtoMember(23)]
        public string PreviousRoundRank { get; set; }

        /// <summary>
        /// TimerNumber is carried as an integer while rank and round values beside it are text, so
        /// only it can be compared numerically without parsing.
        /// </summary>
        [ProtoMember(21)]
        public int TimerNumber { get; set; }

        [ProtoMember(17)]
        public string TotalDivers { get; set; }

        [ProtoMember(18)]
        public string TotalRounds { get; set; }

        #region Debugging Aides

        // ReSharper disable once UnusedMember.Local
        private string GetDebuggerDisplay()
        {
            return ToString();
        }

        /// <summary>
        /// Prints only the pool, so the debugger shows where the data came from but none of its
        /// content.
        /// </summary>
        public override string ToString()
        {
            return $"DDM - {PoolId}";
        }

        #endregion
    }
}
