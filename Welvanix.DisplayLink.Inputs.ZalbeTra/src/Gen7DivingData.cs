namespace Welvanix.DisplayLink.Inputs.ZalbeTra {
    /// <summary>
    /// What the console sent about the diving on one controller (pool): the diver or synchro
    /// pair up now, the event titles and the leaderboard.
    /// </summary>
    internal class Gen7DivingData {
        /// <summary>
        /// Lines of the leaderboard that the board's modules show.
        /// </summary>
        private const int LeaderboardLines = 16;

        public Gen7DivingData(int controllerNumber) {
            ControllerNumber = controllerNumber;
        }

        public int ControllerNumber { get; }
        public int TimerNumber { get; private set; }
        public SwimmingResultList InternalDivingResultsData { get; } = new SwimmingResultList();
        public bool IsSynchroDiving { get; set; }
        public bool LeaderBoardFirstTimeDisplayed { get; set; }
        public string CurrentDiverName { get; set; } = string.Empty;
        public string CurrentDiverTeam { get; set; } = string.Empty;
        public string CurrentDiverBName { get; set; } = string.Empty;
        public string CurrentDiverBTeam { get; set; } = string.Empty;
        public string CurrentDivingEventTitle { get; set; } = string.Empty;
        public string CurrentDivingEventTitleShort { get; set; } = string.Empty;

        public void InitSettings(int timerNumber) {
            TimerNumber = timerNumber;
        }

        /// <summary>
        /// The 0-based leaderboard line a module shows: modules 1 to 16 show lines 0 to 15, any
        /// other module -1.
        /// </summary>
        public int TranslateModule(int module) {
            return module >= 1 && module <= LeaderboardLines ? module - 1 : -1;
        }

        /// <summary>
        /// Forgets the diver up now; the leaderboard stays for the next display.
        /// </summary>
        public void Shutdown() {
            CurrentDiverName = CurrentDiverTeam = CurrentDiverBName = CurrentDiverBTeam = string.Empty;
        }
    }
}
