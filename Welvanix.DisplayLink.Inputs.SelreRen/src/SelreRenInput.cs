/*
 * Serves the multisport console's water polo data items to the host. A static table maps each item
 * code to its board module, first digit and digit count. Each read looks up the code there and
 * hands the item to the current decoder. The decoder is built on the configured port when the
 * module is created, and is replaced through ChangePort when the settings page saves a new port.
 * Defaults, descriptions and formats come from the table alone, without the decoder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using WeifenLuo.WinFormsUI.Docking;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Interfaces.DataInput;
using OptionPanel = Welvanix.DisplayLink.Interfaces.Inputs.OptionPanel;

namespace Welvanix.DisplayLink.Inputs.SelreRen
{
    /// <summary>
    /// The multisport console's input module: it owns the decoder of the console's serial stream
    /// and answers the data items through it.
    /// <para/>Where the water polo items sit on the board: module 0 digits 0-3 game time, 4 period,
    /// 5-6 and 7-8 home and guest score; module 1 digits 0-3 timeout time, 9-12 home and guest full
    /// and partial timeouts left, 13 the team in timeout ('1' home, '2' guest); module 2 digits 0-1
    /// shot time; modules 3 (home) and 4 (guest) per exclusion A, B, C: two player digits followed
    /// by three time digits, from digits 0, 5 and 10.
    /// </summary>
    [ModuleName("WELVANIX MultiSport", IsLicensed = true)]
    public sealed class SelreRenInput : IDataInput, IDisposable
    {
        /// <summary>
        /// Static, so all instances share it. ItemList hands out this same dictionary, so a change
        /// made through it is seen by every instance.
        /// </summary>
        private static readonly Dictionary<string, TemplateDataItem> Items = new Dictionary<string, TemplateDataItem>();

        private readonly DisplayLinkCore _dlc;
        private WelvanixEnhancedScoreboard _scoreboard;

        static SelreRenInput()
        {
            // The sport and the two team names have digit count 0: they point at no board digits.
            Add("MSD_HIDDEN_SPORT", "Sport", "MultiSport", "WaterPolo", 0, 0, 0, TemplateDataFormat.DataText);
            Add("MSD_WP_GameTime", "Game Time", "Water Polo", "8:00", 0, 0, 4, TemplateDataFormat.DataTime);
            Add("MSD_WP_Period", "Period", "Water Polo", "1", 0, 4, 1, TemplateDataFormat.DataDigits);
            Add("MSD_WP_HomeScore", "Home Score", "Water Polo", "0", 0, 5, 2, TemplateDataFormat.ExtraData, new ExtraDataOtpions { IsScoreType = true });
            Add("MSD_WP_GuestScore", "Guest Score", "Water Polo", "0", 0, 7, 2, TemplateDataFormat.ExtraData, new ExtraDataOtpions { IsScoreType = true });
            Add("MSD_WP_TimeOutTime", "Timeout Time", "Water Polo", "1:00", 1, 0, 4, TemplateDataFormat.DataTime);
            // All three timeout times read the same digits, module 1 digits 0-3. Which team is in
            // timeout is held at digit 13, not in these entries.
            Add("MSD_WP_HomeTimeoutTime", "Home Timeout Time", "Water Polo", "1:00", 1, 0, 4, TemplateDataFormat.DataTime);
            Add("MSD_WP_GuestTimeoutTime", "Guest Timeout Time", "Water Polo", "1:00", 1, 0, 4, TemplateDataFormat.DataTime);
            Add("MSD_WP_HomeTOL", "Home Timeouts Left", "Water Polo", "2", 1, 9, 1, TemplateDataFormat.DataDigits);
            Add("MSD_WP_GuestTOL", "Guest Timeouts Left", "Water Polo", "2", 1, 10, 1, TemplateDataFormat.DataDigits);
            Add("MSD_WP_HomePTOL", "Home Partial Timeouts Left", "Water Polo", "1", 1, 11, 1, TemplateDataFormat.DataDigits);
            Add("MSD_WP_GuestPTOL", "Guest Partial Timeouts Left", "Water Polo", "1", 1, 12, 1, TemplateDataFormat.DataDigits);
            Add("MSD_WP_ShotTime", "Shot Time", "Water Polo", "30", 2, 0, 2, TemplateDataFormat.DataTime);
            foreach (var team in new[] { "Home", "Guest" })
            {
                var exclusion = 'A';
                // start takes 0, 5 and 10 while exclusion steps A, B, C. Each exclusion gets a
                // two-digit player number at start and a three-digit time at start+2. For example,
                // guest exclusion B is module 4, player digits 5-6, time digits 7-9.
                for (var start = 0; start <= 10; start += 5, exclusion++)
                {
                    Add("MSD_WP_" + team + "Excl" + exclusion + "Player", team + " Exclusion " + exclusion + " Player", "Water Polo", "7", team == "Home" ? 3 : 4, start, 2, TemplateDataFormat.DataDigits);
                    Add("MSD_WP_" + team + "Excl" + exclusion + "Time", team + " Exclusion " + exclusion + " Time", "Water Polo", "0:20", team == "Home" ? 3 : 4, start + 2, 3, TemplateDataFormat.DataTime);
                }
            }
            Add("MSG_WP_HomeTeamName", "Home Team Name", "Water Polo", "Home", 0, 0, 0, TemplateDataFormat.DataText);
            Add("MSG_WP_GuestTeamName", "Guest Team Name", "Water Polo", "Guest", 0, 0, 0, TemplateDataFormat.DataText);
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate code, so every code added in the static constructor
        /// must be unique. A throw there makes the whole type fail to initialise. Every item gets
        /// DecimalPointPosition -1.
        /// </summary>
        private static void Add(string code, string description, string group, string defaultValue, int module, int startDigit, int digitCount, TemplateDataFormat format, ExtraDataOtpions options = null)
        {
            Items.Add(code, new TemplateDataItem(description, false, group, defaultValue, false, module, startDigit, digitCount, format) { DecimalPointPosition = -1, Options = options });
        }

        public SelreRenInput()
        {
            _dlc = DisplayLinkCore.GetDisplayLinkCore();
            // With no port configured the decoder is given an empty name.
            _scoreboard = new WelvanixEnhancedScoreboard(_dlc.Config.GetValue("MultiSport", "PortName", ""));
        }

        internal WelvanixEnhancedScoreboard Scoreboard
        {
            get { return _scoreboard; }
        }

        /// <summary>
        /// Replaces the decoder with one on the port named (none when empty).
        /// </summary>
        internal void ChangePort(string portName)
        {
            // The old decoder is closed and disposed before the new one is built, so it has let go
            // of its port first.
            _scoreboard.ClosePort();
            _scoreboard.Dispose();
            _scoreboard = new WelvanixEnhancedScoreboard(portName);
        }

        public Dictionary<string, TemplateDataItem> ItemList
        {
            get { return Items; }
        }

        public List<string> OptionPanelList
        {
            // "General" is the only name GetOptionPanel answers with a panel.
            get { return new List<string> { "General" }; }
        }

        public List<string> WindowList
        {
            get { return new List<string>(); }
        }

        public string Authenticate(string hostAuth)
        {
            return string.Empty;
        }

        public TemplateDataFormat? GetDataFormat(string code)
        {
            TemplateDataItem item;
            if (Items.TryGetValue(code, out item))
                return item.Format;
            return null;
        }

        /// <summary>
        /// The item's value as the console shows it; an index, when given, names the module to
        /// read instead of the item's own. Unknown codes give an empty string.
        /// </summary>
        public string GetDataItem(string code, int? source, int? index, int? repeatOffset, string options)
        {
            TemplateDataItem item;
            if (!Items.TryGetValue(code, out item))
                return string.Empty;
            // A missing source becomes 0. The remaining arguments are passed in the decoder's
            // order, with options before repeatOffset, together with the looked-up item.
            return _scoreboard.GetDataItem(source ?? 0, code, index, options, repeatOffset, item);
        }

        public Bitmap GetDataItemBMP(string code, int? source, int? index, int? repeatOffset, string options)
        {
            return null;
        }

        public string GetDataItemDefault(string code, int? source, int? index, int? repeatOffset, string options)
        {
            TemplateDataItem item;
            if (Items.TryGetValue(code, out item))
            {
                // With AppendDefault the index is written after the default. For example, default
                // "Home" with index 2 gives "Home2", and a null index formats as nothing, giving
                // "Home".
                if (item.AppendDefault)
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0}{1}", item.DefaultValue, index);
                }
                return item.DefaultValue;
            }
            return string.Empty;
        }

        public string GetItemDescription(string code)
        {
            TemplateDataItem item;
            if (Items.TryGetValue(code, out item))
                return item.Description;
            return string.Empty;
        }

        public Bitmap GetModuleIcon(string module)
        {
            return null;
        }

        public OptionPanel GetOptionPanel(string optionPanel)
        {
            // Each call builds a new panel, so the panel reads the config afresh.
            if (optionPanel == "General")
                return new OptionPanel_MultiSport(this);
            return null;
        }

        public void LoadDataFromDisk()
        {
        }

        public void SaveDataToDisk()
        {
        }

        public void ShowWindow(string winToShow, DockPanel dockPanel)
        {
        }

        public void Dispose()
        {
            // Only the current decoder is disposed here; ChangePort has already disposed each one
            // it replaced.
            _scoreboard.Dispose();
        }
    }
}
