using ProtoBuf;

namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    /// <summary>
    /// One row of a diving leaderboard. A board is framed by a row with Rank "-1" before it and
    /// one with Rank "999" after it.
    /// </summary>
    [ProtoContract]
    public class LeaderboardMessage : MessageBase
    {
        public LeaderboardMessage()
        {
            MessageType = MessageType.LeaderboardMessage;
        }

        [ProtoMember(1)]
        public PoolIdentifier PoolId { get; set; }
        [ProtoMember(2)]
        public int TimerNumber { get; set; }
        [ProtoMember(3)]
        public string Rank { get; set; }
        [ProtoMember(4)]
        public string LastName { get; set; }
        [ProtoMember(5)]
        public string FirstName { get; set; }
        [ProtoMember(6)]
        public string Age { get; set; }
        [ProtoMember(7)]
        public string Team { get; set; }
        [ProtoMember(8)]
        public string TimeOrScore { get; set; }
    }
}
