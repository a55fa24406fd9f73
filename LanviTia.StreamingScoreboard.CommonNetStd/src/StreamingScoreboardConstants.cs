using System;
using System.IO;

namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    public static class StreamingScoreboardConstants
    {
        public const string ApplicationDirectoryName = "StreamingScoreboard";

        public const string CompanyDirectoryName = "LanviTia";

        /// <summary>
        /// This is worked out once, when the type is first used, under
        /// LocalApplicationData\LanviTia\StreamingScoreboard.
        /// </summary>
        public static readonly string DataDir =
            Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                CompanyDirectoryName), StreamingScoreboardConstants.ApplicationDirectoryName);

        /// <summary>
        /// Built from namespace names, so it evaluates to "LanviTia.StreamingScoreboard.DLPipe".
        /// Renaming either namespace changes the pipe, and both ends must match.
        /// </summary>
        public const string PipeName = nameof(LanviTia) + "." + nameof(StreamingScoreboard) + ".DLPipe";
    }
}
