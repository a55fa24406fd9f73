using System;

namespace Welvanix.DisplayLink.Interfaces.DataInput
{
    public enum RepeatMode
    {
        _None,
        _ByRecord
    }

    [Serializable]
    public class RepeatPattern
    {
        public RepeatMode RepeatMode { get; set; }
        /// <summary>
        /// Digits between one record and the next.
        /// </summary>
        public int? DigitOffset { get; set; }
    }

    /// <summary>
    /// Options of an ExtraData/DataCharacters item: segment characters, repetition, prefix and
    /// score kinds.
    /// </summary>
    [Serializable]
    public class ExtraDataOtpions
    {
        public char TrueCharacter { get; set; }
        public int? StartingSegment { get; set; }
        public int SegmentCount { get; set; }
        public RepeatPattern RepeatPattern { get; set; }
        public bool IsPackedData { get; set; }
        public string PrefixText { get; set; }
        public bool IsScoreType { get; set; }
        public bool IsSetScoreType { get; set; }
    }
}
