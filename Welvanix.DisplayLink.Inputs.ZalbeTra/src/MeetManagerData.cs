namespace Welvanix.DisplayLink.Inputs.ZalbeTra {
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    // The stores below hold what the meet-management program sends, one entry per source (the
    // input it came from). The link that fills them is not part of this module: they answer
    // from what has been put in them and give an empty string for anything missing.

    /// <summary>
    /// Swimming data from the meet-management program: meets with their events, heats, lanes
    /// and records.
    /// </summary>
    internal static class SwimmingData {
        /// <summary>
        /// True when the pool's lanes are numbered from 1 (lane 10 then shows as 0).
        /// </summary>
        public static bool FirstLaneOne { get; set; } = true;

        public static Dictionary<int, Meet> Meets { get; } = new Dictionary<int, Meet>();

        public static string GetMeetTitle(int source) {
            return Meets.TryGetValue(source, out var meet) ? meet.MeetTitle : string.Empty;
        }

        public static string GetEventTitle(int source, int eventNumber) {
            return GetEvent(source, eventNumber)?.EventTitle ?? string.Empty;
        }

        public static string GetName(int source, int lane, int eventNumber, int heatNumber) {
            var entry = GetLane(source, lane, eventNumber, heatNumber);
            return entry == null ? string.Empty : $"{entry.FirstName} {entry.LastName}".Trim();
        }

        public static string GetLastName(int source, int lane, int eventNumber, int heatNumber) {
            return GetLane(source, lane, eventNumber, heatNumber)?.LastName ?? string.Empty;
        }

        public static string GetFirstName(int source, int lane, int eventNumber, int heatNumber) {
            return GetLane(source, lane, eventNumber, heatNumber)?.FirstName ?? string.Empty;
        }

        public static string GetTeam(int source, int lane, int eventNumber, int heatNumber) {
            return GetLane(source, lane, eventNumber, heatNumber)?.Team ?? string.Empty;
        }

        /// <summary>
        /// The time of the event's record on the given 1-based line.
        /// </summary>
        public static string GetRecordTime(int source, int line, int eventNumber) {
            return GetRecord(source, line, eventNumber)?.Item2 ?? string.Empty;
        }

        /// <summary>
        /// The tag (e.g. "Pool Record") of the event's record on the given 1-based line.
        /// </summary>
        public static string GetRecordTag(int source, int line, int eventNumber) {
            return GetRecord(source, line, eventNumber)?.Item1 ?? string.Empty;
        }

        private static SwimmingEvent GetEvent(int source, int eventNumber) {
            if (Meets.TryGetValue(source, out var meet) && meet.Events.TryGetValue(eventNumber, out var swimEvent)) {
                return swimEvent;
            }

            return null;
        }

        private static SwimmingResult GetLane(int source, int lane, int eventNumber, int heatNumber) {
            var index = lane - (FirstLaneOne ? 1 : 0);
            var swimEvent = GetEvent(source, eventNumber);
            if (swimEvent == null || !swimEvent.Heats.TryGetValue(heatNumber, out var heat) || index < 0 || index > 12) {
                return null;
            }

            return heat[index];
        }

        private static Tuple<string, string> GetRecord(int source, int line, int eventNumber) {
            var swimEvent = GetEvent(source, eventNumber);
            if (swimEvent == null || line < 1 || line > swimEvent.Records.Count) {
                return null;
            }

            return swimEvent.Records[line - 1];
        }
    }

    /// <summary>
    /// Diving data from the meet-management program: the event titles and the divers in
    /// diving order.
    /// </summary>
    internal static class DivingData {
        [Serializable]
        internal class DivingEvent {
            public string Title { get; set; } = string.Empty;
            public string ShortTitle { get; set; } = string.Empty;
            public SwimmingResultList Divers { get; } = new SwimmingResultList();
        }

        public static Dictionary<int, DivingEvent> Events { get; } = new Dictionary<int, DivingEvent>();

        public static string GetEventTitle(int source, bool shortTitle) {
            if (!Events.TryGetValue(source, out var divingEvent)) {
                return string.Empty;
            }

            return shortTitle ? divingEvent.ShortTitle : divingEvent.Title;
        }

        /// <summary>
        /// The name of the diver at the 0-based position.
        /// </summary>
        public static string GetName(int source, int diver) {
            return Events.TryGetValue(source, out var divingEvent) && diver >= 0 && diver < divingEvent.Divers.Count ? divingEvent.Divers.GetName(diver) : string.Empty;
        }

        public static string GetTeam(int source, int diver) {
            return Events.TryGetValue(source, out var divingEvent) && diver >= 0 && diver < divingEvent.Divers.Count ? divingEvent.Divers[diver].Team : string.Empty;
        }
    }

    /// <summary>
    /// Water polo data from the meet-management program: the two teams (board 1 and board 2)
    /// with their rosters.
    /// </summary>
    internal static class PoloData {
        [Serializable]
        internal class PoloTeam {
            public string Name { get; set; } = string.Empty;
            /// <summary>
            /// Roster lines: cap number and athlete name.
            /// </summary>
            public List<Tuple<string, string>> Players { get; } = new List<Tuple<string, string>>();
        }

        /// <summary>
        /// The teams of each source: [0] board 1, [1] board 2.
        /// </summary>
        public static Dictionary<int, PoloTeam[]> Teams { get; } = new Dictionary<int, PoloTeam[]>();

        public static string TeamName(bool isBoard2, int source) {
            return GetTeam(isBoard2, source)?.Name ?? string.Empty;
        }

        /// <summary>
        /// The athlete on the given 1-based roster line.
        /// </summary>
        public static string AthleteName(bool isBoard2, int line, int source) {
            return GetPlayer(isBoard2, line, source)?.Item2 ?? string.Empty;
        }

        public static string CapNumber(bool isBoard2, int line, int source) {
            return GetPlayer(isBoard2, line, source)?.Item1 ?? string.Empty;
        }

        private static PoloTeam GetTeam(bool isBoard2, int source) {
            return Teams.TryGetValue(source, out var teams) ? teams[isBoard2 ? 1 : 0] : null;
        }

        private static Tuple<string, string> GetPlayer(bool isBoard2, int line, int source) {
            var team = GetTeam(isBoard2, source);
            return team != null && line >= 1 && line <= team.Players.Count ? team.Players[line - 1] : null;
        }
    }

    /// <summary>
    /// Synchronised swimming data from the meet-management program: the event title and the
    /// teams in swimming order.
    /// </summary>
    internal static class SynchroData {
        [Serializable]
        internal class SynchroTeam {
            public string Name { get; set; } = string.Empty;
            public string Abbreviation { get; set; } = string.Empty;
            public string Athlete1 { get; set; } = string.Empty;
            public string Athlete2 { get; set; } = string.Empty;
        }

        public static Dictionary<int, string> EventTitles { get; } = new Dictionary<int, string>();
        public static Dictionary<int, List<SynchroTeam>> Teams { get; } = new Dictionary<int, List<SynchroTeam>>();

        public static string GetEventTitle(int source) {
            return EventTitles.TryGetValue(source, out var title) ? title : string.Empty;
        }

        public static string GetTeamName(int source, int team) {
            return GetTeam(source, team)?.Name ?? string.Empty;
        }

        public static string GetTeamAbbrev(int source, int team) {
            return GetTeam(source, team)?.Abbreviation ?? string.Empty;
        }

        public static string GetTeamAth1(int source, int team) {
            return GetTeam(source, team)?.Athlete1 ?? string.Empty;
        }

        public static string GetTeamAth2(int source, int team) {
            return GetTeam(source, team)?.Athlete2 ?? string.Empty;
        }

        /// <summary>
        /// The team at the 0-based position.
        /// </summary>
        private static SynchroTeam GetTeam(int source, int team) {
            return Teams.TryGetValue(source, out var teams) && team >= 0 && team < teams.Count ? teams[team] : null;
        }
    }

    /// <summary>
    /// The meet-management program's serial link. Only its text helper is part of this module.
    /// </summary>
    internal static class MeetManagerComPort {
        /// <summary>
        /// "SMITH" and "smith" become "Smith"; each word gets a capital first letter.
        /// </summary>
        public static string TitleCaseString(string text) {
            return CultureInfo.InvariantCulture.TextInfo.ToTitleCase((text ?? string.Empty).ToLowerInvariant());
        }
    }
}
