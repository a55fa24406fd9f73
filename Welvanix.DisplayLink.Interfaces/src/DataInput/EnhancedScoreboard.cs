namespace Welvanix.DisplayLink.Interfaces.DataInput
{
    /// <summary>
    /// The image of a console's board as its enhanced serial stream describes it: 32 modules of
    /// 32 digits each. Module and digit numbers come from five-bit fields of the stream.
    /// </summary>
    public partial class EnhancedScoreboard
    {
        public EnhancedScoreboard()
        {
            BoardData = new BoardData[32];
            for (var i = 0; i < BoardData.Length; i++)
            {
                BoardData[i] = new BoardData();
            }
        }

        public BoardData[] BoardData { get; }
    }

    /// <summary>
    /// One module: its universal and horn flags and its digits.
    /// </summary>
    public class BoardData
    {
        public BoardData()
        {
            ModuleData = new ModuleData[32];
            for (var i = 0; i < ModuleData.Length; i++)
            {
                ModuleData[i] = new ModuleData();
            }
        }

        public bool Univ { get; set; }
        public bool Horn { get; set; }
        public ModuleData[] ModuleData { get; }
    }

    /// <summary>
    /// One digit: its 7-bit value (a character, or segments when SegmentMapped) and its decimal point.
    /// </summary>
    public class ModuleData
    {
        public bool DecPoint { get; set; }
        public bool SegmentMapped { get; set; }
        public int Value { get; set; }
    }
}
