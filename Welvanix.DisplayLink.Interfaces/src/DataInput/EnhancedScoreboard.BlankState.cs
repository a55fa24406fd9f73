namespace Welvanix.DisplayLink.Interfaces.DataInput
{
    public partial class EnhancedScoreboard
    {
        /// <summary>
        /// TotalBlank when no digit of any module is lit, BlankWithTime when only module 0 (the
        /// running time) is, otherwise None. A digit is unlit when its value is 0, a space or 0x0F.
        /// </summary>
        public ScoreboardState BlankState()
        {
            for (var module = 1; module < BoardData.Length; module++)
            {
                if (IsLit(module))
                {
                    return ScoreboardState.None;
                }
            }

            return IsLit(0) ? ScoreboardState.BlankWithTime : ScoreboardState.TotalBlank;
        }

        private bool IsLit(int module)
        {
            foreach (var digit in BoardData[module].ModuleData)
            {
                if (digit.Value != 0 && digit.Value != 0x20 && digit.Value != 0x0F)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
