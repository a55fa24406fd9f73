/*
 * Turns the byte stream from a scoreboard console's serial port into a live model of up to four
 * pools, and answers display queries from that model. ProcessBytes unscrambles each byte with a
 * rolling key and frames the stream into header, length, data and a 7-bit checksum. Accepted bytes
 * go to ParseEnhancedByte, which fills the module and digit arrays in scbd and raises reset,
 * start, blank, event, heat and diver events as each module finishes. Module 0x1F carries commands
 * that fill diving leaderboards, diver names, swimming start lists, results and team scores.
 * GetDataItem reads everything back, locking each diving results list against the receiving
 * thread.
 */
namespace Welvanix.DisplayLink.Inputs.ZalbeTra {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO.Ports;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Interfaces.DataInput;

    internal class WelvanixEnhancedScoreboard : IDisposable, IScoreboardInput {
        /// <summary>
        /// Four 64-character hex strings. The static constructor joins them in the order 2, 1, 4, 3
        /// into 256 characters and cuts that into 32 eight-character keys, so the order of joining,
        /// not the order of declaration, decides which key lands in which slot.
        /// </summary>
        private const string DigitMapping1 = "178C9A44414B16BC351AE48C30EA2D3839F009BCBC7F3AE4DECACED82AA0D794";
        private const string DigitMapping2 = "F37C65B454BD061AC3E2161EEBB26E8EEC95883E5CAB118EF3D7D3ACC6DA3754";
        private const string DigitMapping3 = "FB0805F6E18DC550B61F577EC4FAEF9C9395C310EF23508067C46C28843F4A36";
        private const string DigitMapping4 = "7A02E6B088BA6B4EA63D2E4463E1780A574169B4D0258F42023E04D0D0D19CF6";
        /// <summary>
        /// Thirty-two keys, selected by the low five bits of a header byte in RemapByte. They are
        /// filled once by the static constructor and only read afterwards.
        /// </summary>
        private static readonly uint[] _mappings;
        /// <summary>
        /// Collects the bytes that follow a 0x1F module header until the next header byte arrives.
        /// ParseEnhancedByte then hands the whole list to ParseNonModuleCommand, and the list is
        /// cleared whenever a new 0x1F header starts.
        /// </summary>
        private readonly IList<byte> _moduleCommandData = new List<byte>();
        /// <summary>
        /// Frame buffer for ProcessBytes: index 0 holds the header byte, followed by the data bytes
        /// of the current packet. A header seen outside a packet resets the write position to zero.
        /// </summary>
        private byte[] incomingData = new byte[256];
        /// <summary>
        /// One entry per pool, indexes 0 to 3. SetCurrentScorboardState compares against it so that
        /// events fire only on a change.
        /// </summary>
        private List<ScoreboardState> _currentScoreboardState;
        /// <summary>
        /// Backing list for CurrentSport, one entry per pool. DetectCurrentSport overwrites
        /// entries, and several event checks act only for Sport.Swimming or Sport.Diving.
        /// </summary>
        private List<Sport> _currentSport;

        /// <summary>
        /// True between a 0x1F module header and the next header. While it is set, every non-header
        /// byte is stored in _moduleCommandData instead of being decoded as digit data.
        /// </summary>
        private bool _inModuleCommand;
        /// <summary>
        /// Rolling unscramble state for the stream-level RemapByte. The header's parity picks the
        /// rotate direction, _mapLength is the shift step taken from the first byte after a header,
        /// _mapper is the key the header selects, and _mappingCount counts bytes since that header.
        /// </summary>
        private bool _isOdd;
        private uint _mapLength;
        private uint _mapper;
        private int _mappingCount;
        /// <summary>
        /// Running byte sum of the frame's header, length and data bytes. It wraps at 256, and only
        /// its low seven bits are compared with the received checksum.
        /// </summary>
        private byte calculatedChecksum;
        /// <summary>
        /// Digit index set by the first byte of a digit pair; the byte after it writes that digit's
        /// value.
        /// </summary>
        private int currentDigit;
        /// <summary>
        /// Module addressed by the last header byte. It stays set until the next header, which
        /// first runs this module's completion checks (reset, sport, event and heat, or command
        /// dispatch) and only then replaces it.
        /// </summary>
        private int currentModule;
        /// <summary>
        /// True when the next non-header byte is a digit address, false when it is the value for
        /// currentDigit. It toggles on each byte and is reset to true by each module header.
        /// </summary>
        private bool dataByte1;
        /// <summary>
        /// dataCount counts the bytes after the length byte, and expecetdDataCount holds the length
        /// byte's value. The byte received when dataCount first exceeds that length is the
        /// checksum.
        /// </summary>
        private int dataCount;
        private int expecetdDataCount;
        /// <summary>
        /// incomingReadPtr marks where replay into ParseEnhancedByte starts, and incomingWritePtr
        /// is the next free slot in incomingData. After a packet is consumed the two are equal.
        /// </summary>
        private int incomingReadPtr;
        private int incomingWritePtr;
        /// <summary>
        /// Set when a digit address of 0x1F arrives. From then on ordinary bytes are ignored until
        /// the next header byte clears it.
        /// </summary>
        private bool inCommand;
        /// <summary>
        /// Opened only when the constructor receives a name starting with "COM"; DataRcvd reads
        /// from it on the port's event thread.
        /// </summary>
        private SerialPort incPort;
        /// <summary>
        /// True from the length byte until the checksum byte. A header byte that arrives while it
        /// is set restarts framing.
        /// </summary>
        private bool inPacket;
        /// <summary>
        /// The last trimmed text of module 1, digits 7 and 8, for each pool. After each module-1
        /// update it is compared with the new text to detect the field going blank (next diver) or
        /// filling (scores shown).
        /// </summary>
        private readonly string[] judge1 = { string.Empty, string.Empty, string.Empty, string.Empty };
        /// <summary>
        /// Four board models, one per pool; pool numbers throughout this class index this array
        /// directly.
        /// </summary>
        private EnhancedScoreboard[] scbd;
        private int _timerNumber;
        /// <summary>
        /// Set after a header byte so that the very next byte is taken as the packet length rather
        /// than as data.
        /// </summary>
        private bool waitingOnLength;
        /// <summary>
        /// Per-pool diving state, created with numbers 1 to 4. Commands address it by controller
        /// number minus one, and template reads by pool number.
        /// </summary>
        private List<Gen7DivingData> Gen7DivingData;

        // Swimming Gen7 data  
        private ushort _startListEventNumber;
        /// <summary>
        /// Together with the event number above, this heat number is set by swimming sub-command
        /// 0x02. It decides where later 0x03 swimmer lines and 0x04 completion commands land.
        /// </summary>
        private ushort _startListHeatNumber;
        /// <summary>
        /// Number of result entries announced by swimming sub-command 0x05, and the number received
        /// since then. When the two become equal, the results window is refreshed and flagged for
        /// first display.
        /// </summary>
        private int _gen7ResultsCount;
        private int _gen7ResultsReceivedCount;
        /// <summary>
        /// Number of team score entries announced by sub-command 0x07, and the number received
        /// since then. When they match, the team scores window is refreshed.
        /// </summary>
        private int _gen7ScoresCount;
        private int _gen7ScoresReceivedCount;
        /// <summary>
        /// The team score list (combined, men's or women's) that 0x08 entries are added to. It is
        /// null when the last 0x07 header named no known list.
        /// </summary>
        private TeamScoreData _gen7TeamScores;

        /// <summary>
        /// Fills _mappings from the joined hex text. The first loop turns the first 128 characters
        /// into the odd slots 1, 3 … 31, and the second loop turns the last 128 into the even slots
        /// 0, 2 … 30. For example, characters 0–7 become _mappings[1] and characters 128–135 become
        /// _mappings[0]. Each eight-character slice is parsed as hex into one 32-bit key.
        /// </summary>
        static WelvanixEnhancedScoreboard() {
            _mappings = new uint[32];
            var digitMapping = String.Concat(DigitMapping2, DigitMapping1);
            digitMapping = digitMapping + DigitMapping4;
            digitMapping = digitMapping + DigitMapping3;
            for (int i = 0; i < 16; i++) {
                uint map = uint.Parse(digitMapping.Substring(i * 8, 8), NumberStyles.HexNumber);
                _mappings[i * 2 + 1] = map;
            }
            for (int i = 0; i < 16; i++) {
                uint map = uint.Parse(digitMapping.Substring(128 + i * 8, 8), NumberStyles.HexNumber);
                _mappings[i * 2] = map;
            }
        }

        /// <summary>
        /// Builds all per-pool state before touching the port. That means four board models, event
        /// and heat 0, sport SportLoader, state None, and diving data whose leaderboard starts with
        /// 16 blank lines. The port is set to 115200 baud, 8 data bits, no parity and one stop bit,
        /// and is opened only for names starting with "COM". The comparison is ordinal, so it is
        /// case-sensitive.
        /// </summary>
        public WelvanixEnhancedScoreboard(string portName) {
            incPort = new SerialPort();
            scbd = new EnhancedScoreboard[4];
            scbd[0] = new EnhancedScoreboard();
            scbd[1] = new EnhancedScoreboard();
            scbd[2] = new EnhancedScoreboard();
            scbd[3] = new EnhancedScoreboard();
            CurrentEventNumber = new List<int>(4);
            CurrentHeatNumber = new List<int>(4);
            ShowingDiverPresentation = new List<bool>(4);
            ShowingDiverScores = new List<bool>(4);
            CurrentSport = new List<Sport>(4);
            this.Gen7DivingData = new List<Gen7DivingData>(4);
            this.Gen7SwimmingData = new Meet[4];
            _currentScoreboardState = new List<ScoreboardState>(4);
            for (int i = 0; i < 4; i++) {
                CurrentEventNumber.Add(0);
                CurrentHeatNumber.Add(0);
                ShowingDiverPresentation.Add(false);
                ShowingDiverScores.Add(false);
                CurrentSport.Add(Sport.SportLoader);
                _currentScoreboardState.Add(ScoreboardState.None);
                // Diving data objects are numbered from 1, so the object at index i serves
                // controller i + 1 in command packets.
                this.Gen7DivingData.Add(new Gen7DivingData(i + 1));
                // The leaderboard is 16 lines long.
                for (int j = 0; j < 16; j++) {
                    var resultData = new SwimmingResult {
                        Rank = string.Empty, Time = string.Empty, LastName = string.Empty, FirstName = string.Empty, Age = string.Empty, Team = string.Empty
                    };
                    this.Gen7DivingData[i].InternalDivingResultsData.Add(resultData);
                }

                this.Gen7SwimmingData[i] = new Meet();
            }

            incPort.BaudRate = 115200;
            incPort.DataBits = 8;
            incPort.Parity = Parity.None;
            incPort.StopBits = StopBits.One;
            try {
                incPort.ParityReplace = 0x00;
            }
            catch (NotImplementedException) {
                // Mono's SerialPort has no parity replacement; its ports never replace bytes.
            }
            // The handler is attached even when the port stays closed; DataRcvd itself returns
            // early if the port is not open.
            incPort.DataReceived += DataRcvd;
            // A null or empty name, or any name not beginning with uppercase "COM", leaves the
            // port unopened and PortOpen false. Bytes can still be pushed in through ProcessBytes.
            if (portName == null || string.IsNullOrEmpty(portName) || !portName.StartsWith("COM", StringComparison.Ordinal)) {
                PortOpen = false;
                return;
            }

            incPort.PortName = portName;

            // PortOpen records whether both the open and the initial write succeeded.
            PortOpen = OpenPort();
        }

        /// <summary>
        /// Used only when the last announced result or team score entry arrives, to look up the
        /// matching window by name. If it is null at that moment, ParseNonModuleCommand swallows
        /// the exception and the first-display flag is not set.
        /// </summary>
        public ZalbeTraInput ParentInput { get; set; }
        /// <summary>
        /// One meet per pool, indexed by controller number minus one when filled and by pool number
        /// when read.
        /// </summary>
        public Meet[] Gen7SwimmingData { get; set; }

        #region IScoreboardInput Members

        /// <summary>
        /// Raises at most one event per change and always stores the new value. Running raises
        /// ScoreboardStart only when the previous state was not None, so the first Running seen
        /// after construction is silent. For example, None→Running raises nothing, while
        /// Reset→Running raises ScoreboardStart. Setting the same state twice raises nothing.
        /// </summary>
        private void SetCurrentScorboardState(int poolNumber, ScoreboardState value) {
            if (value != _currentScoreboardState[poolNumber]) {
                if (value == ScoreboardState.Reset) {
                    ScoreboardReset?.Invoke(this, new ScoreboardEventArgs(poolNumber));
                }
                else if (value == ScoreboardState.Running && _currentScoreboardState[poolNumber] != ScoreboardState.None) {
                    ScoreboardStart?.Invoke(this, new ScoreboardEventArgs(poolNumber));
                }
                else if (value == ScoreboardState.TotalBlank) {
                    ScoreboardBlank?.Invoke(this, new ScoreboardEventArgs(poolNumber));
                }
                else if (value == ScoreboardState.BlankWithTime) {
                    ScoreboardBlankWithTime?.Invoke(this, new ScoreboardEventArgs(poolNumber));
                }
            }
            _currentScoreboardState[poolNumber] = value;
        }

        /// <summary>
        /// Releases the diving data and the serial port, then skips finalization, since the
        /// finalizer has nothing left to do.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The whole per-pool list is replaced only when a different list instance is assigned;
        /// changes to single pools go through the list's own indexer.
        /// </summary>
        public List<Sport> CurrentSport {
            get => _currentSport;
            set {
                if (_currentSport != value) {
                    _currentSport = value;
                }
            }
        }

        public string ScoreboardType { get; private set; }

        public bool PortOpened { get; private set; }

        public bool ReceivingData { get; private set; }

        /// <summary>
        /// Result of the open attempt made in the constructor; later OpenPort or ClosePort calls do
        /// not update it.
        /// </summary>
        public bool PortOpen { get; private set; }

        /// <summary>
        /// Each assignment re-runs InitSettings, so every pool's diving data picks up the new
        /// number at once.
        /// </summary>
        public int TimerNumber {
            get => _timerNumber;
            set {
                _timerNumber = value;
                InitSettings();
            }
        }

        /// <summary>
        /// Passes TimerNumber to every pool's diving data and marks its leaderboard as not yet
        /// displayed.
        /// </summary>
        public void InitSettings() {
            foreach (var divingData in Gen7DivingData) {
                divingData.InitSettings(TimerNumber);
                divingData.LeaderBoardFirstTimeDisplayed = true;
            }
        }

        /// <summary>
        /// Opens the port, writes a fixed four-byte start sequence with a 1.5-second write timeout,
        /// then waits 200 ms. An exception in either step returns false. A failed write leaves the
        /// port open.
        /// </summary>
        public bool OpenPort() {
            try {
                incPort.Open();
            }
            catch (Exception) {
                return false;
            }

            try {
                byte[] initData = new byte[] { 0x80, 0x1F, 0x0F, 0x02 };
                incPort.WriteTimeout = 1500;
                incPort.Write(initData, 0, initData.Length);
                Thread.Sleep(200);
            }
            catch (Exception) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false instead of throwing when closing fails.
        /// </summary>
        public bool ClosePort() {
            try {
                incPort.Close();
                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Reports the decimal-point flag of one digit. It returns false when the pool, module or
        /// digit lies past the end of its array.
        /// </summary>
        public bool DecPointLit(int poolNumber, int module, int digit) {
            if (poolNumber < scbd.Length && module < scbd[poolNumber].BoardData.Length && digit < scbd[poolNumber]?.BoardData[module]?.ModuleData.Length) {
                return scbd[poolNumber].BoardData[module].ModuleData[digit].DecPoint;
            }

            return false;
        }

        /// <summary>
        /// When ManualEventHeatSelection is true, ManualEventNumber and ManualHeatNumber replace
        /// the received event and heat, both for display and for every MM_SW lookup.
        /// </summary>
        public bool ManualEventHeatSelection { get; set; }
        public int ManualEventNumber { get; set; }
        public int ManualHeatNumber { get; set; }

        /// <summary>
        /// Resolves one template data code to display text. The module comes from index, or else
        /// tdi.Module, and the pool from repeatOffset (0 when null). Codes starting with "SCBD"
        /// read the board model or the diving leaderboard. Codes starting with "MM" read names and
        /// titles, preferring data received from the console and falling back to the external data
        /// classes chosen by sourceToUse. Any code that matches nothing ends in an empty string.
        /// </summary>
        public string GetDataItem(int sourceToUse, string code, int? index, string options, int? repeatOffset, TemplateDataItem tdi) {
            int module = index ?? tdi.Module;
            int startDigit = tdi.StartDigit;
            int digitCount = tdi.DigitCount;
            int decimalPointPosition = tdi.DecimalPointPosition;
            int poolNumber = repeatOffset ?? 0;
            // Multiple components for diving can span multiple modules.

            if (index != tdi.Module && tdi.AdditionalModules != null) {
                foreach (var additionalModule in tdi.AdditionalModules) {
                    if (index == additionalModule[0]) {
                        startDigit = additionalModule[1];
                        digitCount = additionalModule[2];
                        decimalPointPosition = additionalModule[3];
                    }
                }
            }

            if (code.StartsWith("SCBD", StringComparison.Ordinal))
            {
                if (code.Contains("DR")) {
                    var resultsData = Gen7DivingData[poolNumber].InternalDivingResultsData;
                    // lock the diving results data so that the LeaderBoard window doesn't muck with it while we're reading information out.
                    lock (resultsData) {
                        // Returns the current number of leaderboard lines. It starts at 16 and
                        // grows when a results line arrives with a higher position.
                        if (code == "SCBD_DR_HIDDEN_LBC") {
                            return Gen7DivingData[poolNumber].InternalDivingResultsData.Count.ToString();
                        }

                        if (code.Contains("HIDDEN")) {
                            // HIDDEN codes are 1-based: with 16 lines, index 16 reads element 15
                            // and index 17 returns empty.
                            if (index == null || index > Gen7DivingData[poolNumber].InternalDivingResultsData.Count) {
                                return string.Empty;
                            }

                            // start at 1
                            switch (code) {
                                case "SCBD_DR_HIDDEN_LN":
                                    return Gen7DivingData[poolNumber].InternalDivingResultsData[index.Value - 1].LastName ?? "";
                                case "SCBD_DR_HIDDEN_FN":
                                    return Gen7DivingData[poolNumber].InternalDivingResultsData[index.Value - 1].FirstName ?? "";
                                case "SCBD_DR_HIDDEN_R":
                                    return Gen7DivingData[poolNumber].InternalDivingResultsData[index.Value - 1].Rank ?? "";
                                case "SCBD_DR_HIDDEN_C":
                                    return Gen7DivingData[poolNumber].InternalDivingResultsData[index.Value - 1].Age ?? "";
                                case "SCBD_DR_HIDDEN_TM":
                                    return Gen7DivingData[poolNumber].InternalDivingResultsData[index.Value - 1].Team ?? "";
                                case "SCBD_DR_HIDDEN_SC":
                                    return Gen7DivingData[poolNumber].InternalDivingResultsData[index.Value - 1].Time ?? "";
                            }

                            // Unknown HIDDEN codes fall through to an empty string.
                            return string.Empty;
                        }

                        // start at 0.  Don't use safe accessors because we need to completely control display what if out of bounds
                        int gen7DivingLine = Gen7DivingData[poolNumber].TranslateModule(index ?? tdi.Module);
                        // TranslateModule turns the module into a 0-based leaderboard line. A
                        // result of -1, or a line past the list's end, gives empty text rather
                        // than an exception.
                        if (gen7DivingLine == -1 || gen7DivingLine >= Gen7DivingData[poolNumber].InternalDivingResultsData.Count) {
                            return string.Empty;
                        }
                        switch (code) {
                            case "SCBD_DR_R":
                                return Gen7DivingData[poolNumber].InternalDivingResultsData[gen7DivingLine].Rank ?? "";
                            case "SCBD_DR_N":
                                return Gen7DivingData[poolNumber].InternalDivingResultsData.GetName(gen7DivingLine) ?? "";
                            case "SCBD_DR_C":
                                return Gen7DivingData[poolNumber].InternalDivingResultsData[gen7DivingLine].Age ?? "";
                            case "SCBD_DR_TM":
                                return Gen7DivingData[poolNumber].InternalDivingResultsData[gen7DivingLine].Team ?? "";
                            case "SCBD_DR_SC":
                                return Gen7DivingData[poolNumber].InternalDivingResultsData[gen7DivingLine].Time ?? "";
                        }
                    }
                }
                else {
                    // All other SCBD codes are chosen first by the template's format, then by
                    // code.
                    switch (tdi.Format) {
                        case TemplateDataFormat.String:
                            switch (code) {
                                case "SCBD_SW_EV":
                                    return GetDisplayEventNumber(poolNumber);
                                case "SCBD_SW_HT":
                                    return GetDisplayHeatNumber(poolNumber);
                                case "SCBD_DV_PRND":
                                    // Module 11, digits 4 and 5 hold the current round. The
                                    // previous round is shown, and nothing when the current round
                                    // is 1 or less. For example, "3" gives "2" and "1" gives
                                    // empty. Non-numeric text also gives empty.
                                    if (int.TryParse(GetDigits(poolNumber, 11, 4, 2, -1, -1), out var round)) {
                                        return round > 1 ? (round - 1).ToString() : string.Empty;                                        
                                    }

                                    return string.Empty;
                                case "SCBD_DV_DNP":
                                    // In synchro diving, modules 16 and 23 hold the two divers'
                                    // values at the same digit range. When both are present and
                                    // different, the result is "a / b"; otherwise it is a alone.
                                    // For example, "5152" and "5154" give "5152 / 5154". If a is
                                    // blank, the result is blank even when b is set.
                                    if (Gen7DivingData[poolNumber].IsSynchroDiving) {
                                        var a = GetDigits(poolNumber, 16, startDigit, digitCount, -1, -1).Trim();
                                        var b = GetDigits(poolNumber, 23, startDigit, digitCount, -1, -1).Trim();
                                        if (!string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(b)) {
                                            if (a != b) {
                                                return a + " / " + b;
                                            }
                                        }

                                        return a;
                                    }

                                    // Outside synchro, the template's own module is read.
                                    return GetDigits(poolNumber, module, startDigit, digitCount, -1, -1);
                                default:
                                    return GetDigits(poolNumber, module, startDigit, digitCount, -1, -1);
                            }

                        case TemplateDataFormat.Integer:
                            // Integer fields get a '.' after the digit at decimalPointPosition,
                            // but only when that digit's decimal point is lit.
                            return GetDigits(poolNumber, module, startDigit, digitCount, decimalPointPosition, -1);
                        case TemplateDataFormat.Time: {
                                // This code reads the module's own digits even when its universal
                                // flag would otherwise redirect the time to module 0.
                                if (code == "SCBD_SW_HIDDEN_TM") {
                                    return GetTime(poolNumber, module, startDigit, digitCount, false);
                                }

                                return GetTime(poolNumber, module, startDigit, digitCount);
                            }
                        case TemplateDataFormat.FourDigitString:
                            // Reads lit decimal points as flags on pool 0, whatever repeatOffset
                            // is. Indexes 1 to 10 check digits 0 to 9 of module 14, and indexes 11
                            // and 12 check digits 1 and 2 of module 18. A lit point gives "A" and
                            // anything else empty; for example, index 11 checks module 18, digit
                            // 1.
                            if (code == "SCBD_SW_HIDDEN_FARM") {
                                if (index == null || index < 1 || index > 10) {
                                    if (index != null && index <= 12 && DecPointLit(0, 18, index.Value - 10)) {
                                        return "A";
                                    }

                                    return string.Empty;
                                }

                                if (DecPointLit(0, 14, index.Value - 1)) {
                                    return "A";
                                }

                                return string.Empty;
                            }

                            if (code == "SCBD_SW_HIDDEN_UNIV") {
                                // Univ is the 0x40 bit of the module's most recent header byte.
                                if (scbd[poolNumber].BoardData[module].Univ) {
                                    return "Y";
                                }

                                return "N";
                            }

                            // HIDDEN codes return state as text. The sport always comes from pool
                            // 0, while the two diver flags come from the requested pool. Other
                            // HIDDEN codes return the template's DefaultValue when the field has
                            // any non-blank digit, and empty otherwise.
                            if (code.Contains("HIDDEN")) {
                                switch (code) {
                                    case "SCBD_SW_HIDDEN_SPORT": {
                                            var sport = CurrentSport[0];
                                            return sport.ToString();
                                        }
                                    case "SCBD_DV_HIDDEN_SHOW_SCORES": {
                                            var showScores = ShowingDiverScores[poolNumber];
                                            return showScores.ToString();
                                        }
                                    case "SCBD_DV_HIDDEN_SHOW_PRES": {
                                            var showPres = ShowingDiverPresentation[poolNumber];
                                            return showPres.ToString();
                                        }
                                    default: {
                                            if (string.IsNullOrEmpty(GetDigits(poolNumber, module, startDigit, digitCount, -1, -1).Trim())) {
                                                return string.Empty;
                                            }

                                            break;
                                        }
                                }

                                return tdi.DefaultValue;
                            }

                            switch (code) {
                                // Dive numbers are turned into upper-case descriptions by
                                // DiveDescription. Synchro follows the same pairing rule as
                                // SCBD_DV_DNP, joining both divers' descriptions with " / " when
                                // they differ.
                                case "SCBD_DV_DS":
                                    if (Gen7DivingData[poolNumber].IsSynchroDiving) {
                                        var a = GetDigits(poolNumber, 16, startDigit, digitCount, -1, -1).Trim();
                                        var b = GetDigits(poolNumber, 23, startDigit, digitCount, -1, -1).Trim();
                                        if (!string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(b)) {
                                            if (a != b) {
                                                return DiveDescription.ShortDescription(a).ToUpperInvariant() + " / " + DiveDescription.ShortDescription(b).ToUpperInvariant();
                                            }
                                        }

                                        return DiveDescription.ShortDescription(a).ToUpperInvariant();
                                    }

                                    return DiveDescription.ShortDescription(GetDigits(poolNumber, module, startDigit, digitCount, -1, -1)).ToUpperInvariant();

                                // Same as SCBD_DV_DS, but with the long description.
                                case "SCBD_DV_DL":
                                    if (Gen7DivingData[poolNumber].IsSynchroDiving) {
                                        var a = GetDigits(poolNumber, 16, startDigit, digitCount, -1, -1).Trim();
                                        var b = GetDigits(poolNumber, 23, startDigit, digitCount, -1, -1).Trim();
                                        if (!string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(b)) {
                                            if (a != b) {
                                                return DiveDescription.LongDescription(a).ToUpperInvariant() + " / " + DiveDescription.LongDescription(b).ToUpperInvariant();
                                            }
                                        }

                                        return DiveDescription.LongDescription(a).ToUpperInvariant();
                                    }

                                    return DiveDescription.LongDescription(GetDigits(poolNumber, module, startDigit, digitCount, -1, -1)).ToUpperInvariant();
                                // These two return DiveDescription output without upper-casing and
                                // without synchro pairing.
                                case "SCBD_DV_DS_ES":
                                    return DiveDescription.ShortDescription_ES(GetDigits(poolNumber, module, startDigit, digitCount, -1, -1));
                                case "SCBD_DV_DL_ES":
                                    return DiveDescription.LongDescription_ES(GetDigits(poolNumber, module, startDigit, digitCount, -1, -1));
                                // Appends "m" to the platform height; a blank field stays empty
                                // instead of showing a lone "m". A lit point inside the field, as
                                // in "7.5", gives "7.5m".
                                case "SCBD_DV_PLT": {
                                        var platform = GetDigits(poolNumber, module, startDigit, digitCount, decimalPointPosition, -1);
                                        if (string.IsNullOrEmpty(platform)) {
                                            return string.Empty;
                                        }

                                        return $"{platform}m";
                                    }
                                case "SCBD_DV_RND_XofY":
                                case "SCBD_DV_SLASH_RND_XofY": {
                                        // Takes the current round from module 11 digits 4–5,
                                        // left-padded to two characters, and the total rounds from
                                        // module 26 digits 8–9. The padding means string1 is never
                                        // empty, so only a blank total suppresses the text. For
                                        // example, "3" and "6" give " 3 of 6", or " 3/6" for the
                                        // SLASH variant.
                                        var format = code.Contains("SLASH") ? "/" : " of ";
                                        var string1 = GetDigits(poolNumber, 11, 4, 2, -1, -1).PadLeft(2);
                                        var string2 = GetDigits(poolNumber, 26, 8, 2, -1, -1);
                                        if (!string.IsNullOrEmpty(string1) && !string.IsNullOrEmpty(string2)) {
                                            return string1 + format + string2;
                                        }

                                        return string.Empty;
                                    }
                                case "SCBD_DV_DVR_XofY":
                                case "SCBD_DV_SLASH_DVR_XofY": {
                                        // Takes the current diver from module 12 and the total
                                        // divers from module 26 digits 5–7, in the same layout as
                                        // the round text. Because GetDigits skips digit 2 when it
                                        // starts at digit 1, the current diver is read from digits
                                        // 1 and 3 of module 12.
                                        var format = code.Contains("SLASH") ? "/" : " of ";
                                        var string1 = GetDigits(poolNumber, 12, 1, 2, -1, -1).PadLeft(2);
                                        var string2 = GetDigits(poolNumber, 26, 5, 3, -1, -1);
                                        if (!string.IsNullOrEmpty(string1) && !string.IsNullOrEmpty(string2)) {
                                            return string1 + format + string2;
                                        }

                                        return string.Empty;
                                    }
                                default:
                                    return string.Empty;
                            }

                        // Split times try Gen7GetSplitTime first and fall back to Sys6GetSplitTime
                        // when that gives nothing.
                        case TemplateDataFormat.SplitTime:
                            return GetSplitTime(poolNumber, module);
                        case TemplateDataFormat.SysSwimSixPlaceTime:
                            return GetSys6PCTime(poolNumber, module);
                    }
                }
            }
            else if (code.StartsWith("MM", StringComparison.Ordinal)) {
                // Event and heat come from the manual selection when it is enabled, otherwise from
                // the last values decoded from module 12 of this pool.
                if (code.Contains("SW")) {
                    int eventNumber = ManualEventHeatSelection ? ManualEventNumber : CurrentEventNumber[poolNumber];
                    int heatNumber = ManualEventHeatSelection ? ManualHeatNumber : CurrentHeatNumber[poolNumber];
                    switch (code) {
                        case "MM_SW_NM": // Get the name
                            try {
                                // The lane comes from digits 0 and 1 of the module, because a
                                // one-digit read at digit 0 returns two characters. It is parsed
                                // as hex and then normalised by GetCorrectLaneNumber; for example,
                                // "A" is 10 and becomes lane 11. Console start-list data is used
                                // only when this pool's event and heat exist and the heat has
                                // names; lanes are then indexed from 0 when FirstLaneOne is set.
                                // Otherwise SwimmingData supplies the name.
                                string laneData = GetDigits(poolNumber, module, 0, 1, -1, -1);
                                if (!string.IsNullOrEmpty(laneData) && int.TryParse(laneData, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int lane)) {
                                    lane = GetCorrectLaneNumber(lane, SwimmingData.FirstLaneOne);
                                    try {
                                        if (poolNumber >= 0 && poolNumber < Gen7SwimmingData.Length && 
                                            Gen7SwimmingData[poolNumber].Events.ContainsKey(eventNumber) && 
                                            Gen7SwimmingData[poolNumber].Events[eventNumber].Heats.ContainsKey(heatNumber) && 
                                            Gen7SwimmingData[poolNumber].Events[eventNumber].Heats[heatNumber].HasGen7Data) {
                                            return Gen7SwimmingData[poolNumber].Events[eventNumber].Heats[heatNumber][lane - (SwimmingData.FirstLaneOne ? 1 : 0)]
                                                .LastName;
                                        }
                                    }
                                    catch (KeyNotFoundException) {
                                    }

                                    return SwimmingData.GetName(sourceToUse, lane, eventNumber, heatNumber);
                                }
                            }
                            catch (KeyNotFoundException) {

                            }
                            catch (FormatException) {
                                // Need to handle errant data.  This happens rarely 
                            }
                            catch (IndexOutOfRangeException) {

                            }
                            catch (ArgumentOutOfRangeException) {

                            }

                            // Parsing or lookup failures fall through to an empty string.
                            break;
                        case "MM_SW_AF":
                            try {
                                // Same lane resolution as MM_SW_NM, but returns the team. A blank
                                // lane field returns empty without consulting any source.
                                string laneData = GetDigits(poolNumber, module, 0, 1, -1, -1);
                                if (!string.IsNullOrEmpty(laneData.Trim())) {
                                    if (int.TryParse(laneData, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int lane)) {
                                        lane = GetCorrectLaneNumber(lane, SwimmingData.FirstLaneOne);
                                        try {
                                            if (poolNumber >= 0 && poolNumber < Gen7SwimmingData.Length && 
                                                Gen7SwimmingData[poolNumber].Events.ContainsKey(eventNumber) && 
                                                Gen7SwimmingData[poolNumber].Events[eventNumber].Heats.ContainsKey(heatNumber) && 
                                                Gen7SwimmingData[poolNumber].Events[eventNumber].Heats[heatNumber].HasGen7Data) {
                                                return Gen7SwimmingData[poolNumber].Events[eventNumber].Heats[heatNumber][lane - (SwimmingData.FirstLaneOne ? 1 : 0)]
                                                    .Team;
                                            }
                                        }
                                        catch (KeyNotFoundException) {
                                        }

                                        return SwimmingData.GetTeam(sourceToUse, lane, eventNumber, heatNumber);
                                    }
                                }
                            }
                            catch (FormatException) {
                                // Need to handle errant data.  This happens rarely
                            }
                            catch (KeyNotFoundException) {
                            }
                            catch (IndexOutOfRangeException) {
                            }
                            catch (ArgumentOutOfRangeException) {
                            }

                            break;
                        case "MM_SW_ET":
                            try {
                                // A missing event raises KeyNotFoundException, which drops through
                                // to the external event title.
                                if (Gen7SwimmingData[poolNumber].Events[eventNumber].HasGen7Data) {
                                    return Gen7SwimmingData[poolNumber].Events[eventNumber].EventTitle;
                                }

                            }
                            catch (KeyNotFoundException) {

                            }
                            catch(IndexOutOfRangeException) {

                            }

                            return SwimmingData.GetEventTitle(sourceToUse, eventNumber);
                        case "MM_SW_MT":
                            try {
                                // The console's meet title is used once sub-command 0x01 has set
                                // it; otherwise the external source's title is returned.
                                if (Gen7SwimmingData[poolNumber].HasGen7Data) {
                                    return Gen7SwimmingData[poolNumber].MeetTitle;
                                }
                            }
                            catch (KeyNotFoundException) {
                            }
                            catch(IndexOutOfRangeException) {
                            }

                            return SwimmingData.GetMeetTitle(sourceToUse);
                        case "MM_SW_RTM":
                            // Record lookups always use the external data, passing the module
                            // through together with the event number.
                            return SwimmingData.GetRecordTime(sourceToUse, module, eventNumber);
                        case "MM_SW_RTG":
                            return SwimmingData.GetRecordTag(sourceToUse, module, eventNumber);
                        case "MM_SW_HIDDEN_LNM":
                            try {
                                // Last and first names use the same lane resolution as MM_SW_NM
                                // and return the separate name fields.
                                string laneData = GetDigits(poolNumber, module, 0, 1, -1, -1);
                                if (!string.IsNullOrEmpty(laneData.Trim())) {
                                    if (int.TryParse(laneData, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int lane)) {
                                        lane = GetCorrectLaneNumber(lane, SwimmingData.FirstLaneOne);
                                        try {
                                            if (poolNumber >= 0 && poolNumber < Gen7SwimmingData.Length && 
                                                Gen7SwimmingData[poolNumber].Events.ContainsKey(eventNumber) && 
                                                Gen7SwimmingData[poolNumber].Events[eventNumber].Heats.ContainsKey(heatNumber) && 
                                                Gen7SwimmingData[poolNumber].Events[eventNumber].Heats[heatNumber].HasGen7Data) {
                                                return Gen7SwimmingData[poolNumber].Events[eventNumber].Heats[heatNumber][lane - (SwimmingData.FirstLaneOne ? 1 : 0)]
                                                    .LastName;
                                            }
                                        }
                                        catch (KeyNotFoundException) {
                                        }

                                        return SwimmingData.GetLastName(sourceToUse, lane, eventNumber, heatNumber);
                                    }
                                }
                            }
                            catch (FormatException) {
                                // Need to handle errant data.  This happens rarely
                            }

                            break;
                        case "MM_SW_HIDDEN_FNM":
                            try {
                                string laneData = GetDigits(poolNumber, module, 0, 1, -1, -1);
                                if (!string.IsNullOrEmpty(laneData.Trim())) {
                                    if (int.TryParse(laneData, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int lane)) {
                                        lane = GetCorrectLaneNumber(lane, SwimmingData.FirstLaneOne);
                                        try {
                                            if (poolNumber >= 0 && poolNumber < Gen7SwimmingData.Length && 
                                                Gen7SwimmingData[poolNumber].Events.ContainsKey(eventNumber) && 
                                                Gen7SwimmingData[poolNumber].Events[eventNumber].Heats.ContainsKey(heatNumber) &&
                                                Gen7SwimmingData[poolNumber].Events[eventNumber].Heats[heatNumber].HasGen7Data) {
                                                return Gen7SwimmingData[poolNumber].Events[eventNumber].Heats[heatNumber][lane - (SwimmingData.FirstLaneOne ? 1 : 0)]
                                                    .FirstName;
                                            }
                                        }
                                        catch (KeyNotFoundException) {
                                        }

                                        return SwimmingData.GetFirstName(sourceToUse, lane, eventNumber, heatNumber);
                                    }
                                }
                            }
                            catch (FormatException) {
                                // Need to handle errant data.  This happens rarely
                            }
                            break;
                    }
                }
                else if (code.Contains("DV")) {
                    // Event titles received from the console win over external data. The long
                    // title is upper-cased, while the short one is returned as received.
                    switch (code) {
                        case "MM_DV_ET":
                            if (string.IsNullOrEmpty(Gen7DivingData[poolNumber].CurrentDivingEventTitle)) {
                                return DivingData.GetEventTitle(sourceToUse, false);
                            }
                            return Gen7DivingData[poolNumber].CurrentDivingEventTitle.ToUpperInvariant();
                        case "MM_DV_ETS":
                            if (string.IsNullOrEmpty(Gen7DivingData[poolNumber].CurrentDivingEventTitleShort)) {
                                return DivingData.GetEventTitle(sourceToUse, true);
                            }
                            return Gen7DivingData[poolNumber].CurrentDivingEventTitleShort;
                    }

                    // The diver number comes from module digits 1 and 3 (GetDigits skips digit 2
                    // when starting at digit 1). It indexes the external diver lists from 0, so
                    // diver 1 is entry 0. A non-numeric field returns empty.
                    if (int.TryParse(GetDigits(poolNumber, module, 1, 2, -1, -1), out int diverNumber)) {
                        if (code.StartsWith("MM_DV_NM")) {
                            // Only module 12 uses the names the console sent for the current
                            // diver. In synchro, both names are joined with " / " once the second
                            // name is known.
                            if (module == 12) {
                                if (string.IsNullOrEmpty(Gen7DivingData[poolNumber].CurrentDiverName)) {
                                    return DivingData.GetName(sourceToUse, diverNumber - 1);
                                }
                                if (Gen7DivingData[poolNumber].IsSynchroDiving && !string.IsNullOrEmpty(Gen7DivingData[poolNumber].CurrentDiverBName)) {
                                    return Gen7DivingData[poolNumber].CurrentDiverName + " / " + Gen7DivingData[poolNumber].CurrentDiverBName;
                                }
                                return Gen7DivingData[poolNumber].CurrentDiverName;
                            }
							
							return DivingData.GetName(sourceToUse, diverNumber - 1);
                        }
                        else if (code.StartsWith("MM_DV_AF")) {
                            // The team follows the same rule, but is joined only when the second
                            // diver is known and the teams differ, so a pair from one team shows
                            // that team once.
                            if (module == 12) {
                                if (string.IsNullOrEmpty(Gen7DivingData[poolNumber].CurrentDiverTeam)) {
                                    return DivingData.GetTeam(sourceToUse, diverNumber - 1);
                                }
                                if (Gen7DivingData[poolNumber].IsSynchroDiving && !string.IsNullOrEmpty(Gen7DivingData[poolNumber].CurrentDiverBName) &&
                                    Gen7DivingData[poolNumber].CurrentDiverTeam != Gen7DivingData[poolNumber].CurrentDiverBTeam) {
                                    return Gen7DivingData[poolNumber].CurrentDiverTeam + " / " + Gen7DivingData[poolNumber].CurrentDiverBTeam;
                                }
                                return Gen7DivingData[poolNumber].CurrentDiverTeam;
                            }
                                
                            return DivingData.GetTeam(sourceToUse, diverNumber - 1);
                        }
                    }
                }
                else if (code.Contains("WP")) {
                    // Board 2 is chosen by any 'B' in the code. Team, athlete name and cap number
                    // are read from PoloData, the last two per module.
                    bool isBoard2 = code.Contains("B");
                    if (code.Contains("AF")) {
                        return PoloData.TeamName(isBoard2, sourceToUse);
                    }
                    else if (code.Contains("NM")) {
                        return PoloData.AthleteName(isBoard2, module, sourceToUse);
                    }
                    else if (code.Contains("CP")) {
                        return PoloData.CapNumber(isBoard2, module, sourceToUse);
                    }
                }
                else if (code.Contains("SY")) {
                    // The event title needs no team. The other codes read a team number from
                    // module digits 1 and 3 and index the external synchro data from 0.
                    switch (code) {
                        case "MM_SY_ET":
                            return SynchroData.GetEventTitle(sourceToUse);
                    }

                    if (int.TryParse(GetDigits(poolNumber, module, 1, 2, -1, -1), out int teamNumber)) {
                        switch (code) {
                            case "MM_SY_TM":
                                return SynchroData.GetTeamName(sourceToUse, teamNumber - 1);
                            case "MM_SY_TA":
                                return SynchroData.GetTeamAbbrev(sourceToUse, teamNumber - 1);
                            case "MM_SY_AT1":
                                return SynchroData.GetTeamAth1(sourceToUse, teamNumber - 1);
                            case "MM_SY_AT2":
                                return SynchroData.GetTeamAth2(sourceToUse, teamNumber - 1);
                        }
                    }
                }
            }

            return string.Empty;
        }

        #region Nested type: MapState

        /// <summary>
        /// Holds the same rolling unscramble state as the instance fields. This lets a packet's
        /// inner payload be unscrambled with its own key without disturbing the outer stream's
        /// state.
        /// </summary>
        internal class MapState {
            internal bool IsOdd { get; set; }

            internal uint MapLength { get; set; }

            internal uint Mapper { get; set; }

            internal int MappingCount { get; set; }
        }

        #endregion


        /// <summary>
        /// Maps lane codes that do not fit one digit onto lanes 10 to 12: 16 becomes 10, 10 and 17
        /// become 11, and 11 and 18 become 12. 0 becomes 10 only when lanes start at one. All other
        /// values pass through; for example, hex "11" parses as 17 and becomes lane 11.
        /// </summary>
        private static int GetCorrectLaneNumber(int laneNumber, bool firstLaneOne) {
            switch (laneNumber) {
                case 0: {
                        if (firstLaneOne) {
                            return 10;
                        }
                        return 0;
                    }
                case 16:
                    return 10;
                case 10:
                case 17:
                    return 11;
                case 11:
                case 18:
                    return 12;
            }
            return laneNumber;
        }

        /// <summary>
        /// A reset is signalled by the decimal point of digit 1 on any of modules 1 to 9, or on
        /// module 15. Pools outside 0 to 3 report false.
        /// </summary>
        public bool ResetDotsLit(int poolNumber) {
            if (poolNumber < 0 || poolNumber >= 4) {
                return false;
            }

            for (int i = 1; i < 10; i++) {
                if (scbd[poolNumber].BoardData[i].ModuleData[1].DecPoint) {
                    return true;
                }
            }
            if (scbd[poolNumber].BoardData[15].ModuleData[1].DecPoint) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updated only while module 12 is parsed; both lists hold one entry per pool.
        /// </summary>
        public List<int> CurrentEventNumber { get; private set; }
        public List<int> CurrentHeatNumber { get; private set; }
        /// <summary>
        /// Set together when module 1's judge field changes in diving: a cleared field shows the
        /// presentation, and a filled field shows the scores.
        /// </summary>
        public List<bool> ShowingDiverPresentation { get; set; }
        public List<bool> ShowingDiverScores { get; set; }
        /// <summary>
        /// EventChange and HeatChange fire only for swimming pools where both numbers are non-zero.
        /// A new event raises only EventChange, even if the heat changed too.
        /// </summary>
        public event EventHandler<EventHeatChangeEventArgs> EventChange;
        public event EventHandler<EventHeatChangeEventArgs> HeatChange;
        public event EventHandler<ScoreboardEventArgs> ScoreboardReset;
        public event EventHandler<ScoreboardEventArgs> ScoreboardStart;
        public event EventHandler<ScoreboardEventArgs> ScoreboardBlank;
        public event EventHandler<ScoreboardEventArgs> ScoreboardBlankWithTime;
        public event EventHandler<ScoreboardEventArgs> NextDiver;
        public event EventHandler<ScoreboardEventArgs> DiverScores;

        #endregion

        private string GetDisplayEventNumber(int poolNumber) {
            int eventNumber = ManualEventHeatSelection ? ManualEventNumber : CurrentEventNumber[poolNumber];
            return $"{eventNumber}";
        }

        private string GetDisplayHeatNumber(int poolNumber) {
            int heatNumber = ManualEventHeatSelection ? ManualHeatNumber : CurrentHeatNumber[poolNumber];
            return $"{heatNumber}";
        }

        /// <summary>
        /// Reads digits 6 to 9 of the module and adds a colon after digit 7 only when its decimal
        /// point is lit. For example, "1234" with digit 7 lit gives "12:34", otherwise "1234".
        /// Modules above 31 give empty, and blanks are kept rather than trimmed.
        /// </summary>
        private string GetSys6PCTime(int poolNumber, int module) {
            if (module > 31) {
                return string.Empty;
            }
            var time = new StringBuilder();

            for (int i = 6; i < 10; i++) {
                if (i == 7 && DecPointLit(poolNumber, module, i)) {
                    time.Append(GetDigit(poolNumber, module, i));
                    time.Append(':');
                }
                else {
                    time.Append(GetDigit(poolNumber, module, i));
                }
            }

            return time.ToString();
        }

        private string GetSplitTime(int poolNumber, int module) {
            string time = Gen7GetSplitTime(poolNumber, module);

            if (string.IsNullOrEmpty(time)) {
                time = Sys6GetSplitTime(poolNumber, module);
            }

            return time;
        }

        /// <summary>
        /// Reads digits 12 to 16; a blank digit 15 means no split is shown. A blank digit 12 drops
        /// the minutes. For example, '1','0','5','2','3' gives "1:05.23", and ' ','5','2','1','0'
        /// gives "52.10".
        /// </summary>
        private string Gen7GetSplitTime(int poolNumber, int module) {
            var digits = new char[5];
            digits[0] = GetDigit(poolNumber, module, 12);
            digits[1] = GetDigit(poolNumber, module, 13);
            digits[2] = GetDigit(poolNumber, module, 14);
            digits[3] = GetDigit(poolNumber, module, 15);
            digits[4] = GetDigit(poolNumber, module, 16);

            if (digits[3] == ' ') {
                return string.Empty;
            }

            if (digits[0] == ' ') {
                return $"{digits[1]}{digits[2]}.{digits[3]}{digits[4]}".Trim();
            }

            return $"{digits[0]}:{digits[1]}{digits[2]}.{digits[3]}{digits[4]}".Trim();

        }

        /// <summary>
        /// Two lanes share one module from 25 upward: fromMod is floor((module-1)/2)+25. Odd
        /// modules use digits 1, 3, 4 and 5, and even modules use digits 6 to 9. For example,
        /// module 3 reads module 26 digits 1, 3, 4 and 5, and module 4 reads module 26 digits 6–9.
        /// The lit decimal point picks the format; with neither point lit, the split is empty.
        /// </summary>
        private string Sys6GetSplitTime(int poolNumber, int module) {
            int fromMod = (int)Math.Floor((module - 1) * 0.5) + 25;
            int start = module % 2 != 0 ? 0 : 6;
            var digits = new char[4];
            if (start == 0) {
                digits[0] = GetDigit(poolNumber, fromMod, 1);
                digits[1] = GetDigit(poolNumber, fromMod, 3);
                digits[2] = GetDigit(poolNumber, fromMod, 4);
                digits[3] = GetDigit(poolNumber, fromMod, 5);

                // A point at digit 4 gives m:ss.t and a point at digit 3 gives ss.hh; the minutes
                // form is checked first.
                if (DecPointLit(poolNumber, fromMod, 4)) {
                    return $"{digits[0]}:{digits[1]}{digits[2]}.{digits[3]}";
                }
                if (DecPointLit(poolNumber, fromMod, 3)) {
                    return $"{digits[0]}{digits[1]}.{digits[2]}{digits[3]}";
                }

                return string.Empty;
            }

            digits[0] = GetDigit(poolNumber, fromMod, 6);
            digits[1] = GetDigit(poolNumber, fromMod, 7);
            digits[2] = GetDigit(poolNumber, fromMod, 8);
            digits[3] = GetDigit(poolNumber, fromMod, 9);

            if (DecPointLit(poolNumber, fromMod, 8)) {
                return $"{digits[0]}:{digits[1]}{digits[2]}.{digits[3]}";
            }
            if (DecPointLit(poolNumber, fromMod, 7)) {
                return $"{digits[0]}{digits[1]}.{digits[2]}{digits[3]}";
            }

            return string.Empty;
        }

        /// <summary>
        /// Only the disposing path does any work, so a call from the finalizer does nothing. Diving
        /// data is shut down before the port is closed and disposed.
        /// </summary>
        private void Dispose(bool isDisposing) {
            if (isDisposing) {
                if (Gen7DivingData != null) {
                    foreach (var divingData in Gen7DivingData) {
                        divingData?.Shutdown();
                    }
                }

                // Cleanup
                incPort?.Close();
                incPort?.Dispose();
            }
        }

        ~WelvanixEnhancedScoreboard() {
            Dispose(false);
        }

        /// <summary>
        /// Runs on the SerialPort event thread and reads whatever BytesToRead reports at that
        /// moment; bytes arriving later raise another event. A port that was closed between the
        /// event and this check is ignored.
        /// </summary>
        private void DataRcvd(object sender, SerialDataReceivedEventArgs e) {
            if (incPort.IsOpen == false) {
                return;
            }
            var buffer = new byte[incPort.BytesToRead];
            incPort.Read(buffer, 0, buffer.Length);
            ProcessBytes(buffer);
        }

        /// <summary>
        /// Decodes bytes as they came from the console's port.
        /// </summary>
        internal void ProcessBytes(byte[] buffer) {
            // Each raw byte first goes through the stream RemapByte. A header byte (bit 7 set)
            // starts a frame, the next byte is the length N, and then N data bytes follow. The
            // byte after them must equal the 7-bit sum of header, length and data. For example,
            // header 0x9F, length 3 and data 0x11 0x01 0x05 sum to 0xB9, so the checksum byte must
            // be 0x39. Non-header bytes outside a frame are dropped.
            foreach (byte nByte in buffer) {
                byte tmp = RemapByte(nByte);
                if (inPacket) {
                    // A header inside a frame abandons the partial packet and starts a new one
                    // from this byte.
                    if ((tmp & 0x80) != 0) {
                        incomingWritePtr = 0;
                        incomingData[incomingWritePtr++] = tmp;
                        calculatedChecksum = tmp;
                        // Error
                        inPacket = false;
                        waitingOnLength = true;
                    }
                    else {
                        dataCount++;
                        if (dataCount > expecetdDataCount) {
                            // Only seven bits are compared because the checksum byte, like every
                            // data byte that reaches this branch, has bit 7 clear.
                            calculatedChecksum &= 0x7F;
                            if (calculatedChecksum == tmp) {
                                // Packets whose header is 0x9F and whose first data byte is 0x11
                                // or 0x13 wrap a payload scrambled a second time. Byte 2 is the
                                // 1-based pool, and byte 3, with bit 7 forced on, is the inner
                                // header. Then come the inner length, the payload and a final
                                // inner checksum. The inner length is summed but not forwarded;
                                // the inner header is forwarded and becomes the module header in
                                // ParseEnhancedByte.
                                if (incomingData[incomingReadPtr] == 0x9F &&
                                    (incomingData[incomingReadPtr + 1] == 0x11 || incomingData[incomingReadPtr + 1] == 0x13)) {
                                    // un-mangle the data
                                    var mapState = new MapState();
                                    // Pool byte 1 maps to index 0. A result outside 0–3 discards
                                    // the packet after it has been decoded.
                                    var poolNumber = incomingData[incomingReadPtr + 2] - 1;
                                    var inByte = (byte)(incomingData[incomingReadPtr + 3] | 0x80);
                                    IList<byte> remapBytes = new List<byte>();
                                    var nextByte = RemapByte(inByte, mapState);
                                    remapBytes.Add(nextByte);
                                    var cs = nextByte;
                                    // The loop runs over buffer positions 4 to dataCount-2, which
                                    // is everything between the inner header and the inner
                                    // checksum in the last stored position.
                                    for (var i = 1; i < dataCount - 4; i++) {
                                        var curByte = RemapByte(incomingData[incomingReadPtr + 3 + i], mapState);
                                        if (i != 1) {
                                            remapBytes.Add(curByte);
                                        }
                                        cs += curByte;
                                    }
                                    var checkSum = RemapByte(incomingData[incomingReadPtr + dataCount - 1], mapState);

                                    cs &= 0x7F;
                                    // The inner sum covers the inner header, length and payload,
                                    // and is compared on seven bits like the outer checksum.
                                    if (cs == checkSum && poolNumber >= 0 && poolNumber < scbd.Length) {
                                        foreach (var remapByte in remapBytes) {
                                            ParseEnhancedByte(remapByte, poolNumber);
                                        }
                                    }

                                    // The buffer counts as consumed whether or not the inner
                                    // checksum matched.
                                    incomingReadPtr = incomingWritePtr;
                                }
                                else {
                                    // Other packets replay every stored byte into pool 0, header
                                    // included, so the header selects the module just as a plain
                                    // header byte would.
                                    while (incomingReadPtr != incomingWritePtr) {
                                        ParseEnhancedByte(incomingData[incomingReadPtr++], 0);
                                    }
                                }
                            }
                            else {
                                // On a checksum mismatch, the whole frame is dropped.
                                incomingWritePtr = incomingReadPtr = 0;
                            }
                            inPacket = false;
                            waitingOnLength = false;
                        }
                        else {
                            incomingData[incomingWritePtr++] = tmp;
                            calculatedChecksum += tmp;
                        }
                    }
                }
                else {
                    // The length byte is added to the checksum and opens the data phase with the
                    // count reset.
                    if (waitingOnLength) {
                        waitingOnLength = false;
                        inPacket = true;
                        expecetdDataCount = tmp;
                        calculatedChecksum += tmp;
                        dataCount = 0;
                        continue;
                    }
                    // Only a header byte starts a new frame. The buffer is reset and the header
                    // becomes its first byte.
                    if ((tmp & 0x80) != 0) {
                        incomingWritePtr = incomingReadPtr = 0;
                        incomingData[incomingWritePtr++] = tmp;
                        calculatedChecksum = nByte;
                        waitingOnLength = true;
                    }
                }
            }
        }

        /// <summary>
        /// A header byte (above 0x7F) is returned unchanged; it selects the key _mappings[src &amp;
        /// 0x1F], sets the rotate direction from its parity and resets the count. The first byte
        /// after it is XORed with the key and masked to seven bits, and that result is both
        /// returned and kept as the step. The next byte is XORed with GetLowest7F of the key
        /// rotated by step × 1, the one after by step × 2, and so on: right for odd headers, left
        /// for even. For example, with header 0x83 and step 5 the rotations are 5, then 10.
        /// </summary>
        private byte RemapByte(byte src) {
            byte map;
            if (src > 0x7F) {
                _mappingCount = 0;
                map = src;
                _mapper = _mappings[src & 0x1F];
                _isOdd = (src % 2 == 1);
                return map;
            }

            if (_mappingCount == 0) {
                _mapLength = (src ^ _mapper) & 0x7F;
                map = (byte)_mapLength;
                _mappingCount++;
                return map;
            }

            byte map2;
            if (_isOdd) {
                map2 = (_mapper.RotateRight((int)(_mapLength * (uint)_mappingCount))).GetLowest7F();
            }
            else {
                map2 = (_mapper.RotateLeft((int)(_mapLength * (uint)_mappingCount))).GetLowest7F();
            }

            map = (byte)(src ^ map2);
            _mappingCount++;

            return map;
        }

        /// <summary>
        /// Same algorithm as the instance RemapByte, but all state lives in the MapState passed in,
        /// so it can run over a buffered packet without touching the stream state.
        /// </summary>
        private static byte RemapByte(byte src, MapState state) {
            byte map;
            if (src > 0x7F) {
                state.MappingCount = 0;
                map = src;
                state.Mapper = WelvanixEnhancedScoreboard._mappings[src & 0x1F];
                state.IsOdd = (src % 2 == 1);
                return map;
            }

            if (state.MappingCount == 0) {
                state.MapLength = (src ^ state.Mapper) & 0x7F;
                map = (byte)state.MapLength;
                state.MappingCount++;
                return map;
            }

            byte map2;
            if (state.IsOdd) {
                map2 = (state.Mapper.RotateRight((int)(state.MapLength * (uint)state.MappingCount))).GetLowest7F();
            }
            else {
                map2 = (state.Mapper.RotateLeft((int)(state.MapLength * (uint)state.MappingCount))).GetLowest7F();
            }

            map = (byte)(src ^ map2);
            state.MappingCount++;

            return map;
        }

        /// <summary>
        /// A byte with bit 7 set closes the current module, running its completion checks, and
        /// opens module inc &amp; 0x1F, recording the header's universal (0x40) and horn (0x20)
        /// bits. Other bytes come in pairs. An address byte sets currentDigit from its low five
        /// bits, along with that digit's decimal point (0x40) and segment-mapped (0x20) flags, and
        /// the following value byte stores the character. Under module 0x1F, bytes are collected
        /// for ParseNonModuleCommand instead.
        /// </summary>
        private void ParseEnhancedByte(byte inc, int poolNumber) {
            // Start of command?
            if ((inc & 0x80) == 0x80) {
                // When module 15 completes, lit reset dots in swimming mean Reset. Otherwise an
                // explicit blank state wins, and in swimming the board counts as running.
                if (currentModule == 15) {
                    if (ResetDotsLit(poolNumber) && CurrentSport[poolNumber] == Sport.Swimming) {
                        SetCurrentScorboardState(poolNumber, ScoreboardState.Reset);
                    }
                    else {
                        var bs = scbd[poolNumber].BlankState();
                        // Prefer blank to running because these are explicitly set
                        if (bs == ScoreboardState.BlankWithTime || bs == ScoreboardState.TotalBlank) {
                            SetCurrentScorboardState(poolNumber, bs);
                        }
                        else if (CurrentSport[poolNumber] == Sport.Swimming) {
                            SetCurrentScorboardState(poolNumber, ScoreboardState.Running);
                        }
                    }
                }
                else if (currentModule >= 1 && currentModule <= 10) {
                    // In diving, module 1 digits 7–8 going from filled to blank means the next
                    // diver is up, and going from blank to filled means scores are shown. For
                    // example, "" before and "8" now raises DiverScores. Other changes raise
                    // nothing.
                    if (currentModule == 1) {
                        if (CurrentSport[poolNumber] == Sport.Diving) {
                            string firstJudgeTime = GetDigits(poolNumber, 1, 7, 2, -1, -1).Trim();
                            if (firstJudgeTime == string.Empty && judge1[poolNumber] != string.Empty) {
                                NextDiver?.Invoke(this, new ScoreboardEventArgs(poolNumber));
                                ShowingDiverPresentation[poolNumber] = true;
                                ShowingDiverScores[poolNumber] = false;
                            }
                            else if (firstJudgeTime != string.Empty && judge1[poolNumber] == string.Empty) {
                                DiverScores?.Invoke(this, new ScoreboardEventArgs(poolNumber));
                                ShowingDiverPresentation[poolNumber] = false;
                                ShowingDiverScores[poolNumber] = true;
                            }
                            judge1[poolNumber] = firstJudgeTime;
                        }
                        // Sport detection runs after every completed module 1, in any sport, so
                        // the detected sport can change at any time.
                        DetectCurrentSport(poolNumber);
                    }
                }
                else if (currentModule == 12) {
                    // The event number comes from module 12 digits 1, 3 and 4 (GetDigits skips
                    // digit 2 when starting at digit 1), and the heat from digits 7 to 9. Blank
                    // text gives 0, and so does text that Convert cannot parse, such as a blank
                    // inside the digits.
                    int eventNumber;
                    try {
                        var s = GetDigits(poolNumber, 12, 1, 3, -1, -1);
                        eventNumber = s == string.Empty ? 0 : Convert.ToInt32(s, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException) {
                        // Must have gibberish, so do nothing
                        eventNumber = 0;
                    }

                    int heatNumber;
                    try {
                        var s = GetDigits(poolNumber, 12, 7, 3, -1, -1);
                        heatNumber = s == string.Empty ? 0 : Convert.ToInt32(s, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException) {
                        // Must have gibberish, so do nothing
                        heatNumber = 0;
                    }

                    // Both numbers are always stored, but an event is raised only in swimming with
                    // both numbers non-zero. A new event number stores the heat too and raises
                    // only EventChange.
                    if (CurrentEventNumber[poolNumber] != eventNumber) {
                        CurrentEventNumber[poolNumber] = eventNumber;
                        CurrentHeatNumber[poolNumber] = heatNumber;
                        if (CurrentEventNumber[poolNumber] != 0 && CurrentHeatNumber[poolNumber] != 0 && EventChange != null && CurrentSport[poolNumber] == Sport.Swimming) {
                            EventChange.Invoke(this, new EventHeatChangeEventArgs(poolNumber, CurrentEventNumber[poolNumber], CurrentHeatNumber[poolNumber]));
                        }
                    }
                    else if (CurrentHeatNumber[poolNumber] != heatNumber) {
                        CurrentEventNumber[poolNumber] = eventNumber;
                        CurrentHeatNumber[poolNumber] = heatNumber;
                        if (CurrentEventNumber[poolNumber] != 0 && CurrentHeatNumber[poolNumber] != 0 && HeatChange != null && CurrentSport[poolNumber] == Sport.Swimming) {
                            HeatChange.Invoke(this, new EventHeatChangeEventArgs(poolNumber, CurrentEventNumber[poolNumber], CurrentHeatNumber[poolNumber]));
                        }
                    }
                }
                else {
                    // The command collected since the last 0x1F header is complete now that
                    // another header has arrived.
                    if (currentModule == 0x1F) {
                        ParseNonModuleCommand(_moduleCommandData);
                    }
                }

                currentModule = inc & 0x1F;
                // A 0x1F header starts a new command; its flag bits are not recorded.
                if (currentModule == 0x1F) {
                    _inModuleCommand = true;
                    _moduleCommandData.Clear();
                    return;
                }

                // Module numbers past the board's array are still accepted; their digit bytes are
                // parsed but not stored.
                if (currentModule < scbd[poolNumber].BoardData.Length) {
                    scbd[poolNumber].BoardData[currentModule].Univ = (inc & 0x40) == 0x40;
                    scbd[poolNumber].BoardData[currentModule].Horn = (inc & 0x20) == 0x20;
                }
                dataByte1 = true;
                inCommand = false;
                _inModuleCommand = false;
                return;
            }
            // While a command is being collected, every byte goes to the command list and skips
            // digit decoding.
            if (_inModuleCommand) {
                _moduleCommandData.Add(inc);
                return;
            }
            if (inCommand == false) {
                // byte 1/2
                if (dataByte1) {
                    currentDigit = inc & 0x1F;
                    // The flags are written as soon as the address byte arrives, before the value
                    // byte.
                    if (currentModule < scbd[poolNumber].BoardData.Length && currentDigit < scbd[poolNumber].BoardData[currentModule].ModuleData.Length) {
                        scbd[poolNumber].BoardData[currentModule].ModuleData[currentDigit].DecPoint = (inc & 0x40) == 0x40;
                        scbd[poolNumber].BoardData[currentModule].ModuleData[currentDigit].SegmentMapped = (inc & 0x20) == 0x20;
                    }
                    dataByte1 = false;
                    // Address 0x1F switches to command mode, so later bytes in this module are
                    // ignored until the next header.
                    if (currentDigit == 0x1F) {
                        inCommand = true;
                    }
                }
                else {
                    // byte 2/2
                    if (currentModule < scbd[poolNumber].BoardData.Length && currentDigit < scbd[poolNumber].BoardData[currentModule].ModuleData.Length) {
                        // A zero value is stored as 0x20, a space, so GetDigit shows it as blank.
                        if (inc == 0) {
                            inc = 0x20;
                        }
                        scbd[poolNumber].BoardData[currentModule].ModuleData[currentDigit].Value = inc & 0x7F;
                    }
                    dataByte1 = true;
                }
            }
        }

        /// <summary>
        /// Parses one collected command: cmd[0] is the command and cmd[1] the 1-based controller,
        /// which indexes the per-pool diving and swimming data as controller minus one. Command
        /// 0x08 updates diving data and 0x12 updates swimming data. Any exception from short or
        /// malformed input is caught at the end, so a bad command is dropped but keeps the fields
        /// it set before failing.
        /// </summary>
        private void ParseNonModuleCommand(IList<byte> cmd) {
            try {
                // need at least the command number and the controller number
                if (cmd.Count <= 1) {
                    return;
                }

                // cmd[0] is the command number, cmd[1] is the controller number
                int controllerNumber = cmd[1];

                // Diving controller number can start at 1, so allow the index for controller number == Gen7DivingData.Count
                if (Gen7DivingData.Count < controllerNumber) {
                    return;
                }
                var commandNumber = cmd[0];
                switch (commandNumber) {
                    case 0x08: { // diving commands - 08 <controller number> <sub-command byte==7F> <sub-command number>...
                            // A diving command needs the command, controller, 0x7F marker and
                            // sub-command bytes.
                            if (cmd.Count < 4) {
                                return;
                            }

                            if (cmd[2] != 0x7F) {
                                return;
                            }
                            var subCommandNumber = cmd[3];
                            switch (subCommandNumber) {
                                case 0x04: // diver name/team information - 08 <controller> 7F 04 <2-byte length> <20-byte name> <5-byte team>
                                    // The name is bytes 6–25 and the team bytes 26–30; the two
                                    // length bytes after the sub-command are not read.
                                    Gen7DivingData[controllerNumber - 1].CurrentDiverName = cmd.SubString(6, 20).Trim();
                                    Gen7DivingData[controllerNumber - 1].CurrentDiverTeam = cmd.SubString(26, 5).Trim();
                                    break;

                                case 0x07: // diver synchro information - 08 <controller> 7F 07 <1-byte choice>
                                    // 1 selects individual diving and 2 selects synchro; other
                                    // values keep the current mode.
                                    if (cmd[4] == 1) { // diver
                                        Gen7DivingData[controllerNumber - 1].IsSynchroDiving = false;
                                    }
                                    else if (cmd[4] == 2) { // synchro
                                        Gen7DivingData[controllerNumber - 1].IsSynchroDiving = true;
                                    }
                                    break;

                                case 0x0c: // diving results data - 08 <controller> 7F 0C <Type><rest is data>
                                    if (cmd.Count < 5) {
                                        return;
                                    }
                                    // Type 0 empties the leaderboard and marks it for first
                                    // display. Both happen under the list lock, so a reader sees
                                    // either the old list or the empty one.
                                    if (cmd[4] == 0) {
                                        // clear
                                        var res = Gen7DivingData[controllerNumber - 1].InternalDivingResultsData;
                                        // lock the diving results data so other windows reading from it in their paint method can't get in its way.
                                        lock (res) {
                                            Gen7DivingData[controllerNumber - 1].InternalDivingResultsData.Clear();
                                            Gen7DivingData[controllerNumber - 1].LeaderBoardFirstTimeDisplayed = true;
                                        }

                                        break;
                                    }
                                    // Type != 00 - line data

                                    if (cmd.Count < 6) {
                                        return;
                                    }
                                    // put in try/catch in case parsing causes problems.
                                    try {
                                        // Rank is byte 5 as a decimal number. The six time
                                        // characters starting at byte 6 get a point before the
                                        // last two, so "012345" becomes "0123.45". The name is
                                        // bytes 12–43 and the team bytes 44–48, both kept
                                        // untrimmed.
                                        var res = new SwimmingResult();
                                        // cmd[4] holds the line flags; only the age/universal bit is used.
                                        res.Rank = cmd[5].ToString();
                                        var tmp = cmd.SubString(6, 6);
                                        tmp = tmp.Insert(tmp.Length - 2, ".");
                                        res.Time = tmp;

                                        res.LastName = cmd.SubString(12, 32);
                                        res.FirstName = string.Empty;
                                        res.Team = cmd.SubString(44, 5);

                                        var divingResultsData = Gen7DivingData[controllerNumber - 1].InternalDivingResultsData;
                                        // locking so we don't partialy write to the Leaderboard list while the LeaderBoard UI is trying to read it.
                                        lock (divingResultsData) {

                                            if (cmd.Count > 50) {
                                                res.Age = ((cmd[4] & 0x40) == 0x40) ? "ü" : string.Empty;
                                                var index = cmd[50] & 0x7F;
                                                while (Gen7DivingData[controllerNumber - 1].InternalDivingResultsData.Count < index) {
                                                    var resultData = new SwimmingResult {
                                                        Rank = string.Empty, Time = string.Empty, LastName = string.Empty, FirstName = string.Empty, Age = string.Empty, Team = string.Empty
                                                    };
                                                    Gen7DivingData[controllerNumber - 1].InternalDivingResultsData.Add(resultData);
                                                }

                                                // Use the index provided by the diving results data to insert the diving score at the correct location.
                                                if (Gen7DivingData[controllerNumber - 1].InternalDivingResultsData.Count > index - 1) {
                                                    Gen7DivingData[controllerNumber - 1].InternalDivingResultsData[index - 1] = res;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception) {
                                        // A parsing failure drops only this line.
                                        break;
                                    }

                                    break;

                                case 0x0d: // second synchro diver name/team information
                                    // Second diver of a synchro pair, in the same layout as
                                    // sub-command 0x04.
                                    Gen7DivingData[controllerNumber - 1].CurrentDiverBName = cmd.SubString(6, 20).Trim();
                                    Gen7DivingData[controllerNumber - 1].CurrentDiverBTeam = cmd.SubString(26, 5).Trim();
                                    break;

                                case 0x13: // short event title
                                    // The short title is bytes 4–28 and the long title
                                    // (sub-command 0x20) bytes 4–53, both trimmed.
                                    Gen7DivingData[controllerNumber - 1].CurrentDivingEventTitleShort = cmd.SubString(4, 25).Trim();
                                    break;

                                case 0x20: // event title
                                    Gen7DivingData[controllerNumber - 1].CurrentDivingEventTitle = cmd.SubString(4, 50).Trim();
                                    break;
                            }
                        }
                        break;

                    case 0x12:  // swimming commands
                        // Swimming commands carry their sub-command in byte 2.
                        if (cmd.Count <= 2) {
                            return;
                        }

                        var swimmingCommandNumber = cmd[2];
                        switch (swimmingCommandNumber) {
                            case 0x01:
                                // meet title
                                var titleLength = cmd[3];
                                // Byte 3 gives the title length, with the text starting at byte 4.
                                // Setting HasGen7Data makes MM_SW_MT prefer this title.
                                Gen7SwimmingData[controllerNumber - 1].MeetTitle = cmd.SubStringUTF8(4, titleLength);
                                Gen7SwimmingData[controllerNumber - 1].HasGen7Data = true;
                                break;
                            case 0x02: // Start list, event
                                // Event and heat are 16-bit big-endian values; for example, bytes
                                // 0x01 0x02 give 258. They are kept in fields because the swimmer
                                // (0x03) and completion (0x04) commands that follow carry no event
                                // or heat of their own.
                                _startListEventNumber = (ushort)((cmd[3] << 8) | cmd[4]);
                                _startListHeatNumber = (ushort)((cmd[5] << 8) | cmd[6]);

                                var titleLength2 = cmd[7];

                                // Create new event if it doesn't exist in the dictionary
                                SwimmingEvent swimEvent;
                                // Events and heats are created on first mention and reused
                                // afterwards, so a repeated start list updates in place.
                                if (!Gen7SwimmingData[controllerNumber - 1].Events.TryGetValue(_startListEventNumber, out swimEvent)) {
                                    swimEvent = new SwimmingEvent();
                                    Gen7SwimmingData[controllerNumber - 1].Events.Add(_startListEventNumber, swimEvent);
                                }

                                // Create new heat if it doesn't exist in the dictionary
                                Heat heat;
                                if (!swimEvent.Heats.TryGetValue(_startListHeatNumber, out heat)) {
                                    heat = new Heat();
                                    swimEvent.Heats.Add(_startListHeatNumber, heat);
                                }

                                // Set the event name
                                swimEvent.EventTitle = cmd.SubStringUTF8(8, titleLength2);

                                break;
                            case 0x03: // Start list, swimmer
                                // The lane byte indexes the heat directly, while readers subtract
                                // one when FirstLaneOne is set. The name starts at byte 7 with
                                // length nameLen, the team follows it, and byte 6 is not read. The
                                // heat's HasGen7Data is recomputed over all lanes, so it turns
                                // true with the first named swimmer.
                                var lane = cmd[3];
                                var nameLen = cmd[4];
                                var teamLen = cmd[5];
                                try {
                                    var l = Gen7SwimmingData[controllerNumber - 1].Events[_startListEventNumber].Heats[_startListHeatNumber][lane];
                                    l.LastName = cmd.SubStringUTF8(7, nameLen);
                                    l.Team = cmd.SubStringUTF8(7 + nameLen, teamLen);

                                    // we don't necessarily receive the event/heat before the swimmer names, so check all lanes in the heat for a name
                                    Gen7SwimmingData[controllerNumber - 1].Events[_startListEventNumber].Heats[_startListHeatNumber].HasGen7Data =
                                        Gen7SwimmingData[controllerNumber - 1].Events[_startListEventNumber].Heats[_startListHeatNumber]
                                            .Any(entry => !string.IsNullOrWhiteSpace(entry.LastName));
                                }
                                catch (KeyNotFoundException) {
                                    // sometime the scoreboard control passes out data before loading the swimming event structures, just ignore.
                                }
                                catch (IndexOutOfRangeException) {
                                }
                                break;
                            case 0x04: // Start list, event complete;
                                try {
                                    // The event is marked as having console data when any of its
                                    // heats has names.
                                    if (controllerNumber - 1 >= 0 && controllerNumber - 1 < Gen7SwimmingData.Length &&
                                        Gen7SwimmingData[controllerNumber - 1].Events.ContainsKey(_startListEventNumber) && Gen7SwimmingData[controllerNumber - 1].Events[_startListEventNumber].Heats != null) {
                                        Gen7SwimmingData[controllerNumber - 1].Events[_startListEventNumber].HasGen7Data =
                                            Gen7SwimmingData[controllerNumber - 1].Events[_startListEventNumber].Heats
                                                .Any(h => h.Value.HasGen7Data);
                                    }
                                }
                                catch (KeyNotFoundException) {
                                    // sometime the scoreboard control passes out data before loading the swimming event structures, just ignore.
                                }
                                catch (IndexOutOfRangeException) {
                                }
                                break;
                            case 0x05: // Results
                                // Skip 4 bytes
                                var eventLaneCount = cmd.SubStringUTF8(7, 3);
                                // Results header: bytes 7–9 set ThruHeat, bytes 11–13 give the
                                // number of entries to expect, and the rest is the title. Existing
                                // results are cleared and the received count restarts. An entry
                                // count that cannot be parsed becomes 0, so the completion refresh
                                // never runs.
                                int.TryParse(cmd.SubStringUTF8(11, 3), out _gen7ResultsCount);

                                var title = cmd.SubStringUTF8(14, cmd.Count - 14);
                                SwimmingResults.Results.ThruHeat = int.TryParse(eventLaneCount, out var numLanes) ? numLanes : 0;
                                SwimmingResults.Results.Title = title.Trim();
                                SwimmingResults.Results.Clear();
                                _gen7ResultsReceivedCount = 0;
                                break;
                            case 0x06: // Result Entry
                                // Read data and stuff it into the results
                                var data = cmd.SubStringUTF8(3, cmd.Count - 3).Split(',');
                                var result = new SwimmingResult {
                                    Rank = data[0].Trim(), LastName = data[1].Trim(), FirstName = MeetManagerComPort.TitleCaseString(data[2].Trim()), Age = data[3].Trim(), Team = data[4].Trim(), Time = data[5].Trim()
                                };
                                SwimmingResults.Results.Add(result);
                                _gen7ResultsReceivedCount++;
                                // if this is the last result entry, set the flags.
                                if (_gen7ResultsReceivedCount == _gen7ResultsCount) {
                                    (ParentInput._sportWindows["Results"] as Form_Results)?.SetResults();
                                    SwimmingResults.FirstTimeDisplayed = true;
                                }

                                break;
                            case 0x07: // Team Scores
                                // Team score header: bytes 3–6 give ScoreThru, byte 7 selects
                                // combined (C), men's (M) or women's (W) scores, and bytes 8–10
                                // give the entry count. Any other letter leaves no target list, so
                                // the entries that follow fail and are dropped.
                                var theTitle = cmd.SubStringUTF8(3, 4);
                                var combined = cmd.SubStringUTF8(7, 1);
                                int.TryParse(cmd.SubStringUTF8(8, 3), out _gen7ScoresCount);
                                switch (combined) {
                                    case "C":
                                        _gen7TeamScores = TeamScores.CombinedScores;
                                        break;
                                    case "M":
                                        _gen7TeamScores = TeamScores.MensScores;
                                        break;
                                    case "W":
                                        _gen7TeamScores = TeamScores.WomensScores;
                                        break;
                                    default:
                                        _gen7TeamScores = null;
                                        break;
                                }

                                if (_gen7TeamScores != null) {
                                    _gen7TeamScores.Clear();
                                    _gen7ScoresReceivedCount = 0;
                                    int.TryParse(theTitle, out int scoreThru);
                                    _gen7TeamScores.ScoreThru = scoreThru;
                                }

                                break;
                            case 0x08: // Team Entries
                                var teamData = cmd.SubStringUTF8(3, cmd.Count - 3).Split(',');
                                // Entries are rank, name, abbreviation and score, and a score that
                                // cannot be parsed becomes 0. They go to the list chosen by the
                                // last 0x07 header.
                                double.TryParse(teamData[3], out double score);
                                var team = new TeamData {
                                    Rank = teamData[0],
                                    Name = teamData[1],
                                    Abbreviation = teamData[2],
                                    Score = score
                                };
                                _gen7TeamScores.Add(team);
                                _gen7ScoresReceivedCount++;
                                // set the flags if this is the last entry
                                if (_gen7ScoresReceivedCount == _gen7ScoresCount) {
                                    (ParentInput._sportWindows["Team Scores"] as Form_TeamScores)?.SetTeamScores();
                                    TeamScores.FirstTimeDisplayed = true;
                                }

                                break;
                        }

                        break;
                }
            }
            catch (Exception) {
                // ignored
            }
        }

        /// <summary>
        /// Guesses the sport from the board content, checking diving, then swimming, then water
        /// polo; if none matches, the sport stays as it was. Diving means module 1 digits 1 and 4
        /// are blank and digit 3 is '1'. Swimming means module 0's time reads exactly ": 0.0", that
        /// is, digits 4–6 and 9 blank and digits 7 and 8 zero. Water polo means module 1 digit 1 is
        /// blank and modules 1 and 3 both hold time-like text.
        /// </summary>
        private void DetectCurrentSport(int poolNumber) {
            char firstColon = GetDigit(poolNumber, 1, 1);
            char firstDigit = GetDigit(poolNumber, 1, 3);
            char firstSeparator = GetDigit(poolNumber, 1, 4);

            if (firstColon == ' ' && firstSeparator == ' ' && firstDigit == '1') {
                CurrentSport[poolNumber] = Sport.Diving;
                return;
            }

            if (GetTime(poolNumber, 0, 4, 6) == ": 0.0") {
                CurrentSport[poolNumber] = Sport.Swimming;
                return;
            }

            bool b2ClockCheck = GetDigit(poolNumber, 1, 1) == ' ';
            string b2TeamScore = GetDigit(poolNumber, 3, 1).ToString(CultureInfo.InvariantCulture);
            string b1ClockWP = GetTime(poolNumber, 1, 4, 6);
            string b2ClockWP = GetTime(poolNumber, 3, 4, 6);

            if (b2ClockCheck && !string.IsNullOrEmpty(b2TeamScore) && IsTimeString(b1ClockWP) && IsTimeString(b2ClockWP)) {
                CurrentSport[poolNumber] = Sport.WaterPolo;
                return;
            }
        }

        /// <summary>
        /// Time-like means starting with a digit and containing ':' or '.', as in "8:00" or "7.5";
        /// ":30" does not count.
        /// </summary>
        private bool IsTimeString(string s) {
            if (string.IsNullOrEmpty(s)) {
                return false;
            }

            if (char.IsDigit(s, 0)) {
                if (s.Contains(':') || s.Contains('.')) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Value codes 0 and 0x0F render as blank; everything else is taken as a character code.
        /// </summary>
        private static char DataToChar(int data, bool spec) {
            if (data == 0x0 || data == 0xF) {
                return ' ';
            }
            return (char)data;
        }

        /// <summary>
        /// Positions past the end of any array read as a blank, so layouts can probe digits without
        /// their own bounds checks.
        /// </summary>
        private char GetDigit(int poolNumber, int module, int digit) {
            if (poolNumber < scbd.Length && module < scbd[poolNumber].BoardData.Length && digit < scbd[poolNumber]?.BoardData[module]?.ModuleData.Length) {
                return DataToChar(scbd[poolNumber].BoardData[module].ModuleData[digit].Value, false);
            }
            return ' ';
        }

        /// <summary>
        /// Builds a time digit by digit, starting at startdigit. A colon goes before the third
        /// digit when this is module 0, or when its point is lit and the digit before it is not
        /// blank; a '.' follows the fourth digit when lit or on module 0, and the second digit when
        /// lit. Digits come from module 0 when the module's universal flag is set and
        /// fillWithUniversal is true, but points are always read from the module itself. For
        /// example, "123456" with points lit at the third and fourth digits gives "12:34.56".
        /// </summary>
        private string GetTime(int poolNumber, int module, int startdigit, int count, bool fillWithUniversal = true) {
            if (module > 30) {
                return string.Empty;
            }

            int boardToCheck;
            var time = new StringBuilder();
            if (fillWithUniversal && scbd[poolNumber].BoardData[module].Univ) {
                boardToCheck = 0;
            }
            else {
                boardToCheck = module;
            }
            for (int i = startdigit; i < startdigit + count; i++) {
                if (i == startdigit + 2) {
                    if (module == 0 || (DecPointLit(poolNumber, module, i) && GetDigit(poolNumber, boardToCheck, i - 1) != ' ')) {
                        time.Append(':');
                    }
                    time.Append(GetDigit(poolNumber, boardToCheck, i));
                }
                else {
                    if (i == startdigit + 3) {
                        if (DecPointLit(poolNumber, module, i) || module == 0) {
                            time.Append(GetDigit(poolNumber, boardToCheck, i));
                            time.Append('.');
                            continue;
                        }
                    }
                    if (i == startdigit + 1 && DecPointLit(poolNumber, module, i)) {
                        time.Append(GetDigit(poolNumber, boardToCheck, i));
                        time.Append('.');
                    }
                    else {
                        time.Append(GetDigit(poolNumber, boardToCheck, i));
                    }
                }
            }

            return time.ToString().Trim();
        }

        /// <summary>
        /// Copies digits for a score, redirecting to module 0 for universal modules only when
        /// startDigit is above 3. On modules 25–30 starting at digit 0, positions 0 and 2 are
        /// skipped without advancing the read index, so four positions read only digits 0 and 1.
        /// When both the first and the second digit have lit points, "1" is added in front.
        /// </summary>
        private string GetScoreDigits(int poolNumber, int module, int startDigit, int numDigits) {
            if (module > 30 || startDigit + numDigits > 30) {
                return string.Empty;
            }

            int boardToCheck;
            if (scbd[poolNumber].BoardData[module].Univ && startDigit > 3) {
                boardToCheck = 0;
            }
            else {
                boardToCheck = module;
            }

            var scoreDigits = new StringBuilder();
            int index = startDigit;
            for (int i = startDigit; i < startDigit + numDigits; i++) {
                if (boardToCheck >= 25 && boardToCheck <= 30 && startDigit == 0) {
                    switch (i) {
                        case 0:
                        case 2: {
                                continue;
                            }
                    }
                }
                scoreDigits.Append(GetDigit(poolNumber, boardToCheck, index));
                index++;
            }

            if (scoreDigits.ToString().Trim() == ".") {
                return string.Empty;
            }


            if (scbd[poolNumber].BoardData[module].ModuleData[startDigit].DecPoint && scbd[poolNumber].BoardData[module].ModuleData[startDigit + 1].DecPoint) {
                scoreDigits.Insert(0, "1");
            }

            return scoreDigits.ToString().Trim();
        }

        /// <summary>
        /// A one-digit read at digit 0 or 2 returns that digit and the next one together. Universal
        /// modules redirect to module 0 only for start digits 4 to 9. Starting at digit 1 skips
        /// digit 2, so a 3-digit read from digit 1 reads digits 1, 3 and 4. Colons and points are
        /// added only where requested and lit on the module itself. Modules 25–30 starting at 0
        /// skip positions 0 and 2. A module above 30, or a range ending past 30, returns empty.
        /// </summary>
        private string GetDigits(int poolNumber, int module, int startDigit, int numDigits, int decPointPos, int colonPos) {
            if (module > 30 || startDigit + numDigits > 30) {
                return string.Empty;
            }

            int boardToCheck;
            if (scbd[poolNumber].BoardData[module].Univ && startDigit > 3 && startDigit < 10) {
                boardToCheck = 0;
            }
            else {
                boardToCheck = module;
            }

            if (startDigit == 0 || startDigit == 2) {
                if (numDigits == 1) {
                    return $"{GetDigit(poolNumber, boardToCheck, startDigit)}{GetDigit(poolNumber, boardToCheck, startDigit + 1)}".Trim();
                }
            }

            var digits = new StringBuilder();
            int index = startDigit;
            for (int i = startDigit; i < startDigit + numDigits; i++) {
                if (colonPos >= 0 && i == colonPos) {
                    // Show colon if field at colon position is lit
                    if (DecPointLit(poolNumber, module, index)) {
                        digits.Append(':');
                    }
                }

                if (boardToCheck >= 25 && boardToCheck <= 30 && startDigit == 0) {
                    switch (i) {
                        case 0:
                        case 2: {
                                continue;
                            }
                    }
                }

                digits.Append(GetDigit(poolNumber, boardToCheck, index));

                if (decPointPos >= 0 && i == decPointPos) {
                    // Show decimal point ONLY if field at decimal point position is lit
                    if (DecPointLit(poolNumber, module, index)) {
                        digits.Append('.');
                    }
                }

                if (index == 1 && startDigit == 1) {
                    index++;
                }
                index++;
            }

            // A field holding only its decimal point counts as empty.
            if (digits.ToString().Trim() == ".") {
                return string.Empty;
            }
            return digits.ToString().Trim();
        }

        /// <summary>
        /// Shows segment flags as repeated characters. If the digit is segment-mapped, its value is
        /// shifted left one with the decimal point as bit 0, then tested two bits per segment with
        /// the mask 0xC0 &gt;&gt; (2 × segment). TrueCharacter is appended when either bit is set.
        /// For example, value 0x30 with the point off gives 0x60: segments 0 and 1 are set, 2 and 3
        /// are not, so two characters result. Options that are not ExtraDataOtpions give empty.
        /// </summary>
        private string GetCharacterString(int poolNumber, int module, int digit, int count, TemplateDataItem tdi) {
            if (scbd[poolNumber].BoardData[module].ModuleData[digit].SegmentMapped == false) {
                return string.Empty;
            }

            var other = tdi.Options as ExtraDataOtpions;
            if (other != null) {
                StringBuilder sb = new StringBuilder();
                char set = other.TrueCharacter;
                int startingSegment = other.StartingSegment ?? 0;// default this to 0
                int numberSegments = other.SegmentCount;
                int dataAndSegmentMap = scbd[poolNumber].BoardData[module].ModuleData[digit].Value;
                dataAndSegmentMap = dataAndSegmentMap << 1;
                dataAndSegmentMap = dataAndSegmentMap | (scbd[poolNumber].BoardData[module].ModuleData[digit].DecPoint ? 1 : 0);
                for (int i = startingSegment; i < startingSegment + numberSegments; i++) {
                    if ((dataAndSegmentMap & (0xC0 >> (i * 2))) != 0) {
                        sb.Append(set);
                    }
                }
                return sb.ToString().Trim();
            }
            return string.Empty;

        }
    }
}
