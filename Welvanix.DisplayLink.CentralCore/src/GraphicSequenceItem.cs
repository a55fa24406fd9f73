using System;

namespace Welvanix.DisplayLink.CentralCore
{
    /// <summary>
    /// One item of a sequence: its file, how long it shows and the transition that brings it in.
    /// </summary>
    [Serializable]
    public class GraphicSequenceItem
    {
        public string FileName { get; set; }
        public SequenceItemType ItemType { get; set; } = SequenceItemType.None;
        public DurationType DurationType { get; set; } = DurationType.Time;
        public TimeSpan DurationTime { get; set; } = TimeSpan.FromSeconds(5);
        public Transition IncomingTransition { get; set; } = Transition.None;
        public TransitionDirection IncomingTransitionDirection { get; set; }
        public TimeSpan IncomingTransitionTime { get; set; }
        /// <summary>
        /// Set for graphic items only.
        /// </summary>
        public ImageDisplayInfo ImageDisplayInfo { get; set; }
    }
}
