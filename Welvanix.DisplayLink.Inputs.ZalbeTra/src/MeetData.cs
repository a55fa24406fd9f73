namespace Welvanix.DisplayLink.Inputs.ZalbeTra {
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// One line of a start list, results list or leaderboard. Time also holds a diving score.
    /// </summary>
    [Serializable]
    public class SwimmingResult {
        public string Rank { get; set; } = string.Empty;
        public string LastName { get; set; } = string.Empty;
        public string FirstName { get; set; } = string.Empty;
        public string Age { get; set; } = string.Empty;
        public string Team { get; set; } = string.Empty;
        public string Time { get; set; } = string.Empty;
    }

    /// <summary>
    /// A list of result lines with its title and the heat it is complete through.
    /// </summary>
    [Serializable]
    public class SwimmingResultList : List<SwimmingResult> {
        public string Title { get; set; } = string.Empty;
        public int ThruHeat { get; set; }

        /// <summary>
        /// The line's name as shown: "First Last", or the last-name field alone when there is
        /// no first name.
        /// </summary>
        public string GetName(int line) {
            var result = this[line];
            return $"{result.FirstName} {result.LastName}".Trim();
        }
    }

    /// <summary>
    /// The lanes of one heat, indexed by lane (0 to 12 covers lanes numbered from 0 or from 1).
    /// </summary>
    [Serializable]
    public class Heat : IEnumerable<SwimmingResult> {
        private readonly SwimmingResult[] _lanes = new SwimmingResult[13];

        public Heat() {
            for (int i = 0; i < _lanes.Length; i++) {
                _lanes[i] = new SwimmingResult();
            }
        }

        public SwimmingResult this[int lane] => _lanes[lane];

        /// <summary>
        /// True once a lane of the heat names a swimmer.
        /// </summary>
        public bool HasGen7Data { get; set; }

        public IEnumerator<SwimmingResult> GetEnumerator() {
            return ((IEnumerable<SwimmingResult>)_lanes).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// One event: its title, heats by number and records (tag, time) by line.
    /// </summary>
    [Serializable]
    public class SwimmingEvent {
        public string EventTitle { get; set; } = string.Empty;
        public Dictionary<int, Heat> Heats { get; } = new Dictionary<int, Heat>();
        public List<Tuple<string, string>> Records { get; } = new List<Tuple<string, string>>();
        public bool HasGen7Data { get; set; }
    }

    /// <summary>
    /// A meet: its title and events by number.
    /// </summary>
    [Serializable]
    public class Meet {
        public string MeetTitle { get; set; } = string.Empty;
        public Dictionary<int, SwimmingEvent> Events { get; } = new Dictionary<int, SwimmingEvent>();
        public bool HasGen7Data { get; set; }
    }

    /// <summary>
    /// The last results list the console sent.
    /// </summary>
    public static class SwimmingResults {
        public static SwimmingResultList Results { get; set; } = new SwimmingResultList();
        public static bool FirstTimeDisplayed { get; set; }
    }

    [Serializable]
    public class TeamData {
        public string Rank { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Abbreviation { get; set; } = string.Empty;
        public double Score { get; set; }
    }

    /// <summary>
    /// A team score list and the event it is scored through.
    /// </summary>
    [Serializable]
    public class TeamScoreData : List<TeamData> {
        public int ScoreThru { get; set; }
    }

    /// <summary>
    /// The last combined, men's and women's team scores the console sent.
    /// </summary>
    public static class TeamScores {
        public static TeamScoreData CombinedScores { get; set; } = new TeamScoreData();
        public static TeamScoreData MensScores { get; set; } = new TeamScoreData();
        public static TeamScoreData WomensScores { get; set; } = new TeamScoreData();
        public static bool FirstTimeDisplayed { get; set; }
    }
}
