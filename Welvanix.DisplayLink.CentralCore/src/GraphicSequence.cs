using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Welvanix.DisplayLink.Interfaces.DataRouter;

namespace Welvanix.DisplayLink.CentralCore
{
    /// <summary>
    /// Items shown one after another, looped a number of times or forever, saved as a .seq file.
    /// </summary>
    [Serializable]
    public class GraphicSequence : List<GraphicSequenceItem>
    {
        public bool LoopForever { get; set; }
        public int LoopIterations { get; set; } = 1;
        public Transition FinalTransition { get; set; } = Transition.None;
        public TransitionDirection FinalTransitionDirection { get; set; }
        public TimeSpan FinalTransitionTime { get; set; }

        /// <summary>
        /// The time one pass takes: each item's duration and incoming transition, and the final
        /// transition.
        /// </summary>
        public TimeSpan Runtime
        {
            get
            {
                TimeSpan total = FinalTransition != Transition.None ? FinalTransitionTime : TimeSpan.Zero;
                foreach (GraphicSequenceItem item in this)
                {
                    total += item.DurationTime;
                    if (item.IncomingTransition != Transition.None)
                        total += item.IncomingTransitionTime;
                }
                return total;
            }
        }

        public void SaveToFile(string fileName)
        {
            using (Stream s = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
                new BinaryFormatter().Serialize(s, this);
        }

        /// <summary>
        /// An unreadable or missing file gives an empty sequence.
        /// </summary>
        public static GraphicSequence LoadFromFile(string fileName)
        {
            try
            {
                using (Stream s = File.OpenRead(fileName))
                    return new BinaryFormatter().Deserialize(s) as GraphicSequence ?? new GraphicSequence();
            }
            catch (Exception)
            {
                return new GraphicSequence();
            }
        }

        /// <summary>
        /// The kind of item a file makes, from its extension.
        /// </summary>
        public static SequenceItemType GetSequenceType(string fileName)
        {
            string fileType;
            if (!FolderMetadata.ValidFileExtensions.TryGetValue(Path.GetExtension(fileName).ToLowerInvariant(), out fileType))
                return SequenceItemType.None;
            if (fileType == "Template")
                return SequenceItemType.Template;
            if (fileType.Contains("Image"))
                return SequenceItemType.Graphic;
            if (fileType.Contains("Video"))
                return SequenceItemType.Animation;
            return SequenceItemType.None;
        }

        /// <summary>
        /// E.g. "Slide Left"; a fade has no direction and no transition reads "None".
        /// </summary>
        public static string FormatTransition(Transition transition, TransitionDirection direction)
        {
            if (transition == Transition.None || transition == Transition.Fade)
                return transition.ToString();
            return transition + " " + direction;
        }
    }
}
