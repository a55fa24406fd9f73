/*
 * Implements the host's data-input contract for an aquatic console. A static table, built once,
 * describes each item code: its sport group, its default, whether it is indexed, and where its
 * digits sit on the board. The instance answers requests by handing the code and the table entry
 * to a WelvanixEnhancedScoreboard decoder opened on the configured serial port. The constructor
 * reads the lane numbering and the port from the "Aquatics" section before it creates the decoder,
 * and ChangePort swaps the decoder while carrying its meet data over. LoadDataFromDisk and
 * SaveDataToDisk keep the meets, results and team scores in one cache file in a fixed order, and
 * ShowWindow creates the two windows lazily and reuses them.
 */
namespace Welvanix.DisplayLink.Inputs.ZalbeTra {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;
    using CentralCore;
    using Interfaces.DataInput;
    using WeifenLuo.WinFormsUI.Docking;
    using OptionPanel = Interfaces.Inputs.OptionPanel;

    /// <summary>
    /// The aquatic console's input module: it owns the decoder of the console's serial stream
    /// (up to four pools, chosen by the repeat offset) and answers the data items through it.
    /// <para/>Where the items sit on the board. Swimming: module 0 digits 4-9 running time; lane
    /// modules 1-10 (lanes 11 and 12 on modules 23 and 24) digits 0-1 lane, 2-3 place, 4-9 time,
    /// 10-11 lengths, 12-16 split; module 12 digits 1, 3, 4 event and 7-9 heat. Diving: judge
    /// modules 1-9, 27 and 28 digits 7-8 award, 9 cast-out mark; module 11 digits 4-5 round;
    /// module 12 digits 1 and 3 diver number; module 13 digits 4-8 diver total; modules 16 and 23
    /// digits 4-8 dive numbers (synchro: both divers); module 17 digits 4-5 degree of difficulty,
    /// 7-9 platform; module 19 digits 4-8 dive award; module 20 digits 4-5 award and 6-9 points
    /// to overtake the leader; module 21 digits 1 and 3 current rank, 4-5 last rank, 7-8 previous
    /// round; module 26 digits 5-7 divers and 8-9 rounds. Water polo: module 1 digits 4-9 game
    /// time; module 2 digits 0-1 and 2-3 dark and white scores; module 3 digits 4-9 shot time;
    /// module 4 digits 0-1 and 2-3 dark and white timeouts, 4-9 timeout time; exclusions A, B, C
    /// on modules 5-7 (dark) and 8-10 (white), digits 0-1 player and 4-9 time.
    /// </summary>
    [ModuleName("WELVANIX Aquatic Sports", IsLicensed = true)]
    public sealed class ZalbeTraInput : IDataInput, IDisposable {
        /// <summary>
        /// Configuration section shared with OptionPanel_Aquatics; the keys PortName, TimerNumber
        /// and FirstLaneOne are read and written under it.
        /// </summary>
        internal const string Section = "Aquatics";
        /// <summary>
        /// Bare file name, combined with StaticData.StoredDataPath by both the load and the save
        /// methods so they always use the same file.
        /// </summary>
        private const string CacheFileName = "ZalbeTraData.cache";
        /// <summary>
        /// Static and filled once by the static constructor, so every instance shares one table;
        /// ItemList hands out this dictionary itself. Dictionary.Add throws on a duplicate key, so
        /// a code added twice would make the static constructor fail and leave the type unusable.
        /// </summary>
        private static readonly Dictionary<string, TemplateDataItem> Items = new Dictionary<string, TemplateDataItem>();

        private readonly DisplayLinkCore _dlc;
        /// <summary>
        /// Not readonly because ChangePort replaces it; the Scoreboard property always returns the
        /// current decoder, so a reference taken before a port change points to a disposed one.
        /// </summary>
        private WelvanixEnhancedScoreboard _scoreboard;

        /// <summary>
        /// The module's windows by name; the decoder refreshes them when the console completes a
        /// results or team-score list. A window not yet opened is null.
        /// </summary>
        internal readonly Dictionary<string, DockContent> _sportWindows = new Dictionary<string, DockContent> {
            { "Results", null }, { "Team Scores", null }
        };

        /// <summary>
        /// Each Add call gives the code, description, group, default, whether the item is indexed,
        /// the module, the start digit and the digit count, the format and, optionally, a decimal
        /// point position. Entries with a digit count of 0 carry no digit range in this table.
        /// </summary>
        static ZalbeTraInput() {
            const string sw = "Swimming", dv = "Diving", dr = "Diving Results", wp = "Water Polo", sy = "Synchro";
            Add("SCBD_SW_HIDDEN_SPORT", "Sport", sw, "Swimming", false, 0, 0, 0, TemplateDataFormat.FourDigitString);
            Add("SCBD_SW_RUN", "Running Time", sw, "0:00.00", false, 0, 4, 6, TemplateDataFormat.Time);
            Add("SCBD_SW_EV", "Event Number", sw, "1", false, 12, 1, 3, TemplateDataFormat.String);
            Add("SCBD_SW_HT", "Heat Number", sw, "1", false, 12, 7, 3, TemplateDataFormat.String);
            // Indexed items name module 1 as their own module; at request time the index picks the
            // module instead.
            Add("SCBD_SW_LN", "Lane", sw, "", true, 1, 0, 1, TemplateDataFormat.String);
            Add("SCBD_SW_PL", "Place", sw, "", true, 1, 2, 1, TemplateDataFormat.String);
            // This default contains digits, so no index is appended and every lane shows "1:02.45"
            // as its default.
            Add("SCBD_SW_TM", "Time", sw, "1:02.45", true, 1, 4, 6, TemplateDataFormat.Time);
            Add("SCBD_SW_HIDDEN_TM", "Lane Time", sw, "1:02.45", true, 1, 4, 6, TemplateDataFormat.Time);
            Add("SCBD_SW_SPL", "Split Time", sw, "30.12", true, 1, 12, 5, TemplateDataFormat.SplitTime);
            Add("SCBD_SW_LANE_LENGTHS", "Lengths Completed", sw, "2", true, 1, 10, 2, TemplateDataFormat.String);
            // "A" holds no digit, so Add marks it for appending and GetDataItemDefault for lane 3
            // returns "A3".
            Add("SCBD_SW_HIDDEN_FARM", "Finish Armed", sw, "A", true, 1, 0, 0, TemplateDataFormat.FourDigitString);
            Add("SCBD_SW_HIDDEN_UNIV", "Lane Shows Running Time", sw, "N", true, 1, 0, 0, TemplateDataFormat.FourDigitString);
            Add("MM_SW_NM", "Swimmer Name", sw, "Name", true, 1, 0, 1, TemplateDataFormat.String);
            Add("MM_SW_HIDDEN_LNM", "Swimmer Last Name", sw, "Last", true, 1, 0, 1, TemplateDataFormat.String);
            Add("MM_SW_HIDDEN_FNM", "Swimmer First Name", sw, "First", true, 1, 0, 1, TemplateDataFormat.String);
            Add("MM_SW_AF", "Swimmer Team", sw, "Team", true, 1, 0, 1, TemplateDataFormat.String);
            Add("MM_SW_ET", "Event Title", sw, "Event Title", false, 12, 1, 3, TemplateDataFormat.String);
            Add("MM_SW_MT", "Meet Title", sw, "Meet Title", false, 0, 0, 0, TemplateDataFormat.String);
            Add("MM_SW_RTM", "Record Time", sw, "59.99", true, 1, 0, 0, TemplateDataFormat.String);
            Add("MM_SW_RTG", "Record Tag", sw, "Pool Record", true, 1, 0, 0, TemplateDataFormat.String);

            // The optional last argument sets DecimalPointPosition; items that leave it out keep
            // -1.
            Add("SCBD_DV_JA", "Judge Award", dv, "8.5", true, 1, 7, 2, TemplateDataFormat.Integer, 7);
            Add("SCBD_DV_CAST", "Judge Cast Out", dv, "", true, 1, 9, 1, TemplateDataFormat.String);
            Add("SCBD_DV_RND", "Round", dv, "1", false, 11, 4, 2, TemplateDataFormat.String);
            Add("SCBD_DV_PRND", "Previous Round", dv, "1", false, 11, 4, 2, TemplateDataFormat.String);
            Add("SCBD_DV_TRND", "Total Rounds", dv, "6", false, 26, 8, 2, TemplateDataFormat.String);
            Add("SCBD_DV_RND_XofY", "Round X of Y", dv, " 1 of 6", false, 11, 4, 2, TemplateDataFormat.FourDigitString);
            Add("SCBD_DV_SLASH_RND_XofY", "Round X/Y", dv, " 1/6", false, 11, 4, 2, TemplateDataFormat.FourDigitString);
            Add("SCBD_DV_CDN", "Diver Number", dv, "1", false, 12, 1, 2, TemplateDataFormat.String);
            Add("SCBD_DV_TDIV", "Total Divers", dv, "12", false, 26, 5, 3, TemplateDataFormat.String);
            Add("SCBD_DV_DVR_XofY", "Diver X of Y", dv, " 1 of 12", false, 12, 1, 2, TemplateDataFormat.FourDigitString);
            Add("SCBD_DV_SLASH_DVR_XofY", "Diver X/Y", dv, " 1/12", false, 12, 1, 2, TemplateDataFormat.FourDigitString);
            Add("SCBD_DV_CDT", "Diver Total", dv, "345.60", false, 13, 4, 5, TemplateDataFormat.Integer, 6);
            Add("SCBD_DV_DNP", "Dive Number", dv, "105B", false, 16, 4, 5, TemplateDataFormat.String);
            Add("SCBD_DV_DS", "Dive Description (short)", dv, "FWD 2 1/2 SOM PK", false, 16, 4, 5, TemplateDataFormat.FourDigitString);
            Add("SCBD_DV_DL", "Dive Description", dv, "FORWARD 2 1/2 SOMERSAULTS PIKE", false, 16, 4, 5, TemplateDataFormat.FourDigitString);
            Add("SCBD_DV_DS_ES", "Dive Description (short, Spanish)", dv, "Ad 2 1/2 Mort Carp", false, 16, 4, 5, TemplateDataFormat.FourDigitString);
            Add("SCBD_DV_DL_ES", "Dive Description (Spanish)", dv, "Adelante 2 1/2 Mortales Carpa", false, 16, 4, 5, TemplateDataFormat.FourDigitString);
            Add("SCBD_DV_DD", "Degree of Difficulty", dv, "3.2", false, 17, 4, 2, TemplateDataFormat.Integer, 4);
            Add("SCBD_DV_PLT", "Platform", dv, "10m", false, 17, 7, 3, TemplateDataFormat.FourDigitString, 8);
            Add("SCBD_DV_AWD", "Dive Award", dv, "76.80", false, 19, 4, 5, TemplateDataFormat.Integer, 6);
            Add("SCBD_DV_OS", "Award to Overtake Leader", dv, "8.5", false, 20, 4, 2, TemplateDataFormat.Integer, 4);
            Add("SCBD_DV_OP", "Points to Overtake Leader", dv, "45.50", false, 20, 6, 4, TemplateDataFormat.Integer, 7);
            Add("SCBD_DV_HIDDEN_CRNK", "Current Rank", dv, "1", false, 21, 1, 2, TemplateDataFormat.String);
            Add("SCBD_DV_HIDDEN_LRNK", "Last Round Rank", dv, "1", false, 21, 4, 2, TemplateDataFormat.String);
            Add("SCBD_DV_HIDDEN_PRND", "Previous Round", dv, "1", false, 21, 7, 2, TemplateDataFormat.String);
            Add("SCBD_DV_HIDDEN_SHOW_SCORES", "Showing Scores", dv, "False", false, 0, 0, 0, TemplateDataFormat.FourDigitString);
            Add("SCBD_DV_HIDDEN_SHOW_PRES", "Showing Presentation", dv, "False", false, 0, 0, 0, TemplateDataFormat.FourDigitString);
            Add("MM_DV_ET", "Event Title", dv, "Event Title", false, 12, 1, 2, TemplateDataFormat.String);
            Add("MM_DV_ETS", "Event Title (short)", dv, "Event", false, 12, 1, 2, TemplateDataFormat.String);
            Add("MM_DV_NM", "Diver Name", dv, "Name", false, 12, 1, 2, TemplateDataFormat.String);
            Add("MM_DV_AF", "Diver Team", dv, "Team", false, 12, 1, 2, TemplateDataFormat.String);

            Add("SCBD_DR_R", "Rank", dr, "", true, 1, 0, 0, TemplateDataFormat.String);
            Add("SCBD_DR_N", "Name", dr, "Name", true, 1, 0, 0, TemplateDataFormat.String);
            Add("SCBD_DR_C", "Universal Mark", dr, "", true, 1, 0, 0, TemplateDataFormat.String);
            Add("SCBD_DR_TM", "Team", dr, "Team", true, 1, 0, 0, TemplateDataFormat.String);
            Add("SCBD_DR_SC", "Score", dr, "345.60", true, 1, 0, 0, TemplateDataFormat.String);
            // Not indexed, so "16" is returned as is.
            Add("SCBD_DR_HIDDEN_LBC", "Leaderboard Lines", dr, "16", false, 0, 0, 0, TemplateDataFormat.String);
            // Adds six indexed codes, SCBD_DR_HIDDEN_R through SCBD_DR_HIDDEN_SC, each described
            // as "Leaderboard" plus the suffix, with an empty default that becomes the line index.
            foreach (var field in new[] { "R", "LN", "FN", "C", "TM", "SC" }) {
                Add("SCBD_DR_HIDDEN_" + field, "Leaderboard " + field, dr, "", true, 1, 0, 0, TemplateDataFormat.String);
            }

            Add("SCBD_WP_GT", "Game Time", wp, "8:00", false, 1, 4, 6, TemplateDataFormat.Time);
            Add("SCBD_WP_SB", "Dark Score", wp, "0", false, 2, 0, 1, TemplateDataFormat.String);
            Add("SCBD_WP_SW", "White Score", wp, "0", false, 2, 2, 1, TemplateDataFormat.String);
            Add("SCBD_WP_ST", "Shot Time", wp, "30", false, 3, 4, 6, TemplateDataFormat.Time);
            Add("SCBD_WP_TOB", "Dark Timeouts", wp, "2", false, 4, 0, 1, TemplateDataFormat.String);
            Add("SCBD_WP_TOW", "White Timeouts", wp, "2", false, 4, 2, 1, TemplateDataFormat.String);
            Add("SCBD_WP_TOT", "Timeout Time", wp, "1:00", false, 4, 4, 6, TemplateDataFormat.Time);
            // Runs three times and adds four items each time. For exclusion 1 the letter is 'B',
            // SCBD_WP_BPB and SCBD_WP_BTB sit on module 6, and SCBD_WP_WPB and SCBD_WP_WTB sit on
            // module 9, which gives the dark modules 5-7 and the white modules 8-10.
            for (var exclusion = 0; exclusion < 3; exclusion++) {
                var letter = (char)('A' + exclusion);
                Add("SCBD_WP_BP" + letter, "Dark Exclusion " + letter + " Player", wp, "7", false, 5 + exclusion, 0, 1, TemplateDataFormat.String);
                Add("SCBD_WP_BT" + letter, "Dark Exclusion " + letter + " Time", wp, "0:20", false, 5 + exclusion, 4, 6, TemplateDataFormat.Time);
                Add("SCBD_WP_WP" + letter, "White Exclusion " + letter + " Player", wp, "7", false, 8 + exclusion, 0, 1, TemplateDataFormat.String);
                Add("SCBD_WP_WT" + letter, "White Exclusion " + letter + " Time", wp, "0:20", false, 8 + exclusion, 4, 6, TemplateDataFormat.Time);
            }

            Add("MM_WP_BAF", "Dark Team", wp, "Dark", false, 0, 0, 0, TemplateDataFormat.String);
            Add("MM_WP_WAF", "White Team", wp, "White", false, 0, 0, 0, TemplateDataFormat.String);
            Add("MM_WP_BNM", "Dark Athlete", wp, "Name", true, 1, 0, 0, TemplateDataFormat.String);
            Add("MM_WP_WNM", "White Athlete", wp, "Name", true, 1, 0, 0, TemplateDataFormat.String);
            Add("MM_WP_BCP", "Dark Cap Number", wp, "", true, 1, 0, 0, TemplateDataFormat.String);
            Add("MM_WP_WCP", "White Cap Number", wp, "", true, 1, 0, 0, TemplateDataFormat.String);

            Add("MM_SY_ET", "Event Title", sy, "Event Title", false, 12, 1, 2, TemplateDataFormat.String);
            Add("MM_SY_TM", "Team Name", sy, "Team", false, 12, 1, 2, TemplateDataFormat.String);
            Add("MM_SY_TA", "Team Abbreviation", sy, "TM", false, 12, 1, 2, TemplateDataFormat.String);
            Add("MM_SY_AT1", "Athlete 1", sy, "Athlete 1", false, 12, 1, 2, TemplateDataFormat.String);
            Add("MM_SY_AT2", "Athlete 2", sy, "Athlete 2", false, 12, 1, 2, TemplateDataFormat.String);
        }

        /// <summary>
        /// An indexed item whose default holds no digit gets the index appended to it ("Name3").
        /// </summary>
        private static void Add(string code, string description, string group, string defaultValue, bool indexed, int module, int startDigit, int digitCount, TemplateDataFormat format, int decimalPointPosition = -1) {
            // A default counts as holding a number if any character passes char.IsDigit; only
            // indexed items can get the index appended.
            var appendDefault = indexed && !defaultValue.Any(char.IsDigit);
            Items.Add(code, new TemplateDataItem(description, indexed, group, defaultValue, appendDefault, module, startDigit, digitCount, format) { DecimalPointPosition = decimalPointPosition });
        }

        public ZalbeTraInput() {
            _dlc = DisplayLinkCore.GetDisplayLinkCore();
            // Set before the decoder is created. The value is static, so the SwimmingData lane
            // lookups use it for every source; OptionPanel_Aquatics updates it again on save.
            SwimmingData.FirstLaneOne = _dlc.Config.GetValue(Section, "FirstLaneOne", true);
            // Uses an empty port name when the section holds none.
            _scoreboard = CreateScoreboard(_dlc.Config.GetValue(Section, "PortName", ""));
        }

        internal WelvanixEnhancedScoreboard Scoreboard => _scoreboard;

        private WelvanixEnhancedScoreboard CreateScoreboard(string portName) {
            // The timer number is read from the configuration each time a decoder is built, so a
            // decoder created by ChangePort starts with the saved timer number. ParentInput links
            // the decoder back to this input.
            return new WelvanixEnhancedScoreboard(portName) {
                ParentInput = this, TimerNumber = _dlc.Config.GetValue(Section, "TimerNumber", 1)
            };
        }

        /// <summary>
        /// Replaces the decoder with one on the port named (none when empty). The start lists
        /// the console sent stay.
        /// </summary>
        internal void ChangePort(string portName) {
            // Read before Dispose and handed to the new decoder, so the meets the console already
            // sent survive the change of port.
            var meets = _scoreboard.Gen7SwimmingData;
            _scoreboard.Dispose();
            _scoreboard = CreateScoreboard(portName);
            _scoreboard.Gen7SwimmingData = meets;
        }

        public Dictionary<string, TemplateDataItem> ItemList => Items;

        /// <summary>
        /// Holds only "General", the one name GetOptionPanel answers.
        /// </summary>
        public List<string> OptionPanelList => new List<string> { "General" };

        /// <summary>
        /// A new list of the window names, "Results" and "Team Scores", which are the only names
        /// ShowWindow acts on.
        /// </summary>
        public List<string> WindowList => new List<string>(_sportWindows.Keys);

        public string Authenticate(string hostAuth) {
            // Returns an empty string for any input.
            return string.Empty;
        }

        public TemplateDataFormat? GetDataFormat(string code) {
            // Null marks an unknown code; a known code returns the format given in its Add call.
            return Items.TryGetValue(code, out var item) ? item.Format : null;
        }

        /// <summary>
        /// The item's value from the console's board or the stores; repeatOffset picks the pool
        /// (0-3) and an index the module (lane, judge, line) instead of the item's own. Unknown
        /// codes give an empty string.
        /// </summary>
        public string GetDataItem(string code, int? source, int? index, int? repeatOffset, string options) {
            if (!Items.TryGetValue(code, out var item)) {
                return string.Empty;
            }

            // A missing source becomes 0, while a missing index or repeat offset is passed on as
            // null for the decoder to resolve.
            return _scoreboard.GetDataItem(source ?? 0, code, index, options, repeatOffset, item);
        }

        public Bitmap GetDataItemBMP(string code, int? source, int? index, int? repeatOffset, string options) {
            return null;
        }

        public string GetDataItemDefault(string code, int? source, int? index, int? repeatOffset, string options) {
            if (Items.TryGetValue(code, out var item)) {
                if (item.AppendDefault) {
                    // string.Format writes a null index as nothing, so "Name" with index 3 gives
                    // "Name3" and with no index gives "Name".
                    return string.Format(CultureInfo.InvariantCulture, "{0}{1}", item.DefaultValue, index);
                }

                return item.DefaultValue;
            }

            return string.Empty;
        }

        public string GetItemDescription(string code) {
            return Items.TryGetValue(code, out var item) ? item.Description : string.Empty;
        }

        public Bitmap GetModuleIcon(string module) {
            return null;
        }

        public OptionPanel GetOptionPanel(string optionPanel) {
            if (optionPanel == "General") {
                // A new panel on each call, and it loads its values from the configuration when it
                // is built.
                return new OptionPanel_Aquatics(this);
            }

            return null;
        }

        /// <summary>
        /// Reads back the console's start lists, results and team scores of the last run.
        /// </summary>
        public void LoadDataFromDisk() {
            // Nothing is loaded when no cache file exists, which leaves the decoder's and the
            // static lists' current contents as they are.
            var loadFromFile = Path.Combine(StaticData.StoredDataPath, CacheFileName);
            if (!File.Exists(loadFromFile)) {
                return;
            }

            // The reads must follow the order in which SaveDataToDisk writes: meets, results, then
            // the combined, men's and women's team scores. Each cast expects the matching type at
            // that position.
            var formatter = new BinaryFormatter();
            using (Stream s = File.OpenRead(loadFromFile)) {
                try {
                    _scoreboard.Gen7SwimmingData = (Meet[])formatter.Deserialize(s);
                    SwimmingResults.Results = (SwimmingResultList)formatter.Deserialize(s);
                    TeamScores.CombinedScores = (TeamScoreData)formatter.Deserialize(s);
                    TeamScores.MensScores = (TeamScoreData)formatter.Deserialize(s);
                    TeamScores.WomensScores = (TeamScoreData)formatter.Deserialize(s);
                }
                catch (Exception) {
                    // A damaged or older cache leaves what was read so far and fresh lists for the rest.
                }
            }
        }

        public void SaveDataToDisk() {
            var saveToFile = Path.Combine(StaticData.StoredDataPath, CacheFileName);
            var formatter = new BinaryFormatter();
            // FileMode.Create truncates any earlier cache, and FileShare.None keeps other openers
            // out while the five objects are written.
            using (Stream s = new FileStream(saveToFile, FileMode.Create, FileAccess.Write, FileShare.None)) {
                formatter.Serialize(s, _scoreboard.Gen7SwimmingData);
                formatter.Serialize(s, SwimmingResults.Results);
                formatter.Serialize(s, TeamScores.CombinedScores);
                formatter.Serialize(s, TeamScores.MensScores);
                formatter.Serialize(s, TeamScores.WomensScores);
            }
        }

        public void ShowWindow(string winToShow, DockPanel dockPanel) {
            // Names outside the two known windows are ignored.
            if (!_sportWindows.TryGetValue(winToShow, out var window)) {
                return;
            }

            // A closed window is disposed, so it is recreated here. "Results" gets Form_Results
            // and the only other key, "Team Scores", gets Form_TeamScores; the new form replaces
            // the dictionary entry so the decoder refreshes the live one.
            if (window == null || window.IsDisposed) {
                window = winToShow == "Results" ? new Form_Results() : new Form_TeamScores();
                _sportWindows[winToShow] = window;
            }

            // Docks the window as a document tab in the host's panel, or brings an existing one
            // forward.
            window.Show(dockPanel, DockState.Document);
        }

        public void Dispose() {
            // Disposes only the current decoder; the module's windows stay open.
            _scoreboard.Dispose();
        }
    }
}
