/*
 * Carries one lane's row of swimming results for a pool and timer. LengthsCompleted arrives as
 * text and is mirrored into an integer that stays local, since LengthsCompletedNumber has no
 * ProtoMember tag.
 */
using ProtoBuf;

namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    [ProtoContract]
    public class LaneDataMessage : MessageBase
    {
        #region Constructor

        public LaneDataMessage()
        {
            MessageType = MessageType.LaneDataMessage;
        }
        #endregion

        #region Public Properties

        [ProtoMember(2)]
        public string DisplayLaneNumber { get; set; }
        [ProtoMember(7)]
        public string FirstName { get; set; }
        [ProtoMember(10)]
        public bool IsFinishArmed { get; set; }
        [ProtoMember(11)]
        public bool IsShowingSplit { get; set; }
        [ProtoMember(6)]
        public string LastName { get; set; }
        private string _lengthsCompleted;
        [ProtoMember(12)]
        public string LengthsCompleted
        {
            get => _lengthsCompleted;
            set
            {
                // Skips reparsing when the text is unchanged. On a new instance, assigning null
                // matches the null field and leaves the number at 0.
                if (value == _lengthsCompleted) { return; }
                _lengthsCompleted = value;
                // Text that is not an int becomes 0. For example, "12" gives 12 and " 7 " gives 7
                // because surrounding spaces are allowed, while "", null, "1.5" or "99999999999"
                // give 0.
                LengthsCompletedNumber = int.TryParse(_lengthsCompleted, out var val) ? val : 0;
            }
        }
        public int LengthsCompletedNumber { get; private set; }
        [ProtoMember(3)]
        public string Place { get; set; }
        [ProtoMember(9)]
        public PoolIdentifier PoolId { get; set; }
        [ProtoMember(1)]
        public int RealLaneNumber { get; set; }
        [ProtoMember(5)]
        public string SplitTime { get; set; }

        [ProtoMember(8)]
        public string Team { get; set; }

        [ProtoMember(4)]
        public string Time { get; set; }

        [ProtoMember(13)]
        public int TimerNumber { get; set; }

        #endregion
    }
}
