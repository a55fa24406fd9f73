/*
 * Reads a scoreboard controller's serial feed, keeps the latest value and flags of each module
 * digit in an EnhancedScoreboard, and answers template data requests from that state. Received
 * bytes go from DataRcvd to ProcessBytes. ProcessBytes first undoes a per-packet byte remapping in
 * RemapByte, then frames packets by header byte, length and checksum. It hands each checked
 * packet's bytes to ParseEnhancedByte, which writes digit values and flags or collects command
 * bytes for team names and the sport. GetDataItem reads that state according to the template
 * item's format, through the digit, time, score and character helpers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Welvanix.DisplayLink.Interfaces.Inputs;
using TemplateDataFormat = Welvanix.DisplayLink.Interfaces.DataInput.TemplateDataFormat;

namespace Welvanix.DisplayLink.Inputs.SelreRen
{
    /// <summary>
    /// Multisport Enhanced Serial data wrapper
    /// </summary>
    internal class WelvanixEnhancedScoreboard : IDisposable
    {
        #region Fields

        private SerialPort incPort;
        private EnhancedScoreboard scbd;
        /// <summary>
        /// Team names taken from module-31 commands, keyed by the template code that DataText items
        /// ask for.
        /// </summary>
        private readonly Dictionary<string, string> TextItems = new Dictionary<string, string>();
        /// <summary>
        /// One key for each value of a header byte's low five bits; filled by the constructor.
        /// </summary>
        private readonly uint[] _mappings;
        /// <summary>
        /// Bytes that follow a header for module 31. They are parsed as a command when the next
        /// header byte arrives.
        /// </summary>
        private readonly IList<byte> _moduleCommandData = new List<byte>();
        /// <summary>
        /// Bytes that follow a digit byte whose digit number is 31. They are read as a command when
        /// the next header byte arrives.
        /// </summary>
        private readonly IList<byte> _digitCommandData = new List<byte>();
        /// <summary>
        /// Set from a digit command to "WaterPolo" or "Other"; null until such a command has been
        /// parsed.
        /// </summary>
        private string CurrentSport;

        /// <summary>
        /// Four 64-character hex strings. The constructor joins them in the order 2, 1, 4, 3 and
        /// reads 32 eight-character words from the 256-character result.
        /// </summary>
        private const string DigitMapping1 = "178C9A44414B16BC351AE48C30EA2D3839F009BCBC7F3AE4DECACED82AA0D794";
        private const string DigitMapping2 = "F37C65B454BD061AC3E2161EEBB26E8EEC95883E5CAB118EF3D7D3ACC6DA3754";
        private const string DigitMapping3 = "FB0805F6E18DC550B61F577EC4FAEF9C9395C310EF23508067C46C28843F4A36";
        private const string DigitMapping4 = "7A02E6B088BA6B4EA63D2E4463E1780A574169B4D0258F42023E04D0D0D19CF6";

        #endregion Fields

        #region Constructor/Destructor

        public WelvanixEnhancedScoreboard(string portName)
        {
            _mappings = new uint[32];
            // The first 128 characters fill the odd slots of _mappings and the last 128 fill the
            // even slots.
            var mapStr = DigitMapping2 + DigitMapping1;
            mapStr += DigitMapping4;
            mapStr += DigitMapping3;
            for (var i = 0; i < 16; i++)
            {
                // For example, i = 0 reads characters 0–7 into slot 1, and i = 15 reads characters
                // 120–127 into slot 31.
                var m = uint.Parse(mapStr.Substring(i * 8, 8), NumberStyles.HexNumber);
                _mappings[i * 2 + 1] = m;
            }

            for (var i = 0; i < 16; i++)
            {
                // For example, i = 0 reads characters 128–135 into slot 0, and i = 15 reads
                // characters 248–255 into slot 30.
                var m = uint.Parse(mapStr.Substring(128 + i * 8, 8), NumberStyles.HexNumber);
                _mappings[i * 2] = m;
            }

            // The port is set to 115200 baud, 8 data bits, no parity and one stop bit. It is
            // opened only when the name begins with "COM". Otherwise it stays closed and PortOpen
            // is false, though ProcessBytes can still be fed bytes directly.
            incPort = new SerialPort();
            scbd = new EnhancedScoreboard();
            incPort.BaudRate = 115200;
            incPort.DataBits = 8;
            incPort.Parity = Parity.None;
            incPort.StopBits = StopBits.One;
            incPort.DataReceived += DataRcvd;
            if (portName == null || string.IsNullOrEmpty(portName) || !portName.StartsWith("COM", StringComparison.Ordinal))
            {
                PortOpen = false;
            }
            else
            {
                incPort.PortName = portName;
                PortOpen = OpenPort();
            }
        }

        #region IDisposable Support
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                incPort.Dispose();
            }
        }

        /// <summary>
        /// The finalizer calls Dispose(false), which touches nothing, so the port is disposed only
        /// through Dispose().
        /// </summary>
        ~WelvanixEnhancedScoreboard()
        {
            Dispose(false);
        }
        #endregion
        #endregion Constructor/Destructor

        #region Properties

        /// <summary>
        /// Set only by the constructor. Later OpenPort and ClosePort calls leave it as it was.
        /// </summary>
        public bool PortOpen { get; private set; }

        #region TimerNumber
        public int TimerNumber { get; set; }
        #endregion

        #endregion Properties

        #region Methods

        #region UIPortOpenClose
        /// <summary>
        /// After opening the port, sends a four-byte message that asks the controller to start
        /// sending. An exception from either the open or the write returns false.
        /// </summary>
        public bool OpenPort()
        {
            byte[] enableMessages;
            try
            {
                incPort.Open();
                enableMessages = new byte[4];
                enableMessages[0] = 0x80; // 'start packed messages' screen module
                enableMessages[1] = 0x1f; // all modules
                enableMessages[2] = 0x0f; // opcode '7'
                enableMessages[3] = 0x02; // length byte
                incPort.Write(enableMessages, 0, enableMessages.Length);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false instead of throwing when Close fails.
        /// </summary>
        public bool ClosePort()
        {
            try
            {
                incPort.Close();
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion UIPortOpenClose

        #region MessagingSystemInterface

        /// <summary>
        /// Returns the text for one template item. The module is the template's index when one is
        /// given, otherwise the item's own Module. The repeat offset serves as a digit-offset
        /// multiplier for repeating items, or as the digit number itself for packed values.
        /// </summary>
        public string GetDataItem(
            int sourceToUse,
            string code,
            int? index,
            string options,
            int? repeatOffset,
            TemplateDataItem tdi)
        {
            int moduleToUse = index ?? tdi.Module;
            var offset = repeatOffset ?? 0;
            var startDigit = tdi.StartDigit;
            var numDigits = tdi.DigitCount;
            var decPointPos = tdi.DecimalPointPosition;

            switch (tdi.Format)
            {
                // For ExtraData options the checks run in this order: repeat pattern, prefix,
                // score, set score, then plain digits. The first match wins.
                case TemplateDataFormat.DataCharacters:
                case TemplateDataFormat.ExtraData:
                    // This is a Score, Set Score, or non-repeating number, no set score option
                    if (tdi.Options is ExtraDataOtpions)
                    {
                        // repeating digits, no prefix or suffix or Score
                        if ((tdi.Options as ExtraDataOtpions).RepeatPattern != null &&
                            (tdi.Options as ExtraDataOtpions).RepeatPattern.RepeatMode != RepeatMode._None)
                        {
                            var repeatDetails = (tdi.Options as ExtraDataOtpions).RepeatPattern;

                            if (repeatDetails.RepeatMode == RepeatMode._ByRecord)
                            {
                                if ((tdi.Options as ExtraDataOtpions).IsPackedData)
                                {
                                    // Takes a bit field from one digit's raw value. For example,
                                    // value 0x5A (1011010) with StartDigit 3 and DigitCount 2
                                    // gives 0x5A >> 3 = 11, then 11 & 3 = 3, so "3".
                                    int packed = this.GetDigitRaw(moduleToUse, repeatOffset ?? 0);
                                    packed >>= tdi.StartDigit; // shift by field position
                                    packed &= (int)Math.Pow(2, tdi.DigitCount) - 1; // mask by field length
                                    return packed.ToString();
                                }
                                else
                                {
                                    // Each repeat moves the start by DigitOffset digits. For
                                    // example, start 4, DigitOffset 3 and repeat offset 2 read
                                    // from digit 10.
                                    var digitOffset = repeatDetails.DigitOffset ?? 0;
                                    return GetDigits(moduleToUse, startDigit + (digitOffset * offset), numDigits, -1, -1);
                                }
                            }

                            // Any repeat mode other than by-record gives an empty string.
                            return string.Empty;
                        }
                        //Non Repeating Single digits with prefix or set score
                        else if (!string.IsNullOrEmpty((tdi.Options as ExtraDataOtpions).PrefixText))
                        {
                            var graphicValue = GetDigits(moduleToUse, startDigit, numDigits, -1, -1);
                            // Returns empty rather than showing the prefix on its own when the
                            // digits are blank.
                            if (string.IsNullOrEmpty(graphicValue))
                            {
                                return string.Empty;
                            }

                            return (tdi.Options as ExtraDataOtpions).PrefixText + graphicValue;
                        }
                        else if ((tdi.Options as ExtraDataOtpions).IsScoreType)
                        {
                            return GetScoreDigits(moduleToUse, startDigit, numDigits);
                        }
                        else if ((tdi.Options as ExtraDataOtpions).IsSetScoreType)
                        {
                            return GetSetScoreDigits(moduleToUse, startDigit, numDigits);
                        }

                        return GetDigits(moduleToUse, startDigit, numDigits, -1, -1);
                    }

                    return GetDigits(moduleToUse, startDigit, numDigits, -1, -1);

                case Interfaces.DataInput.TemplateDataFormat.DataDigits:
                    return GetDigits(moduleToUse, startDigit, numDigits, decPointPos, -1);
                case Interfaces.DataInput.TemplateDataFormat.DataTime:
                    {
                        // Digit 13 of module 1 holds '1' or '2' to say whose timeout is running.
                        // The other team's timeout time comes back empty.
                        if (code.Contains("HomeTimeoutTime"))
                        {
                            return GetDigit(1, 13) == '1' ? GetTime(moduleToUse, startDigit, numDigits) : string.Empty;
                        }
                        if (code.Contains("GuestTimeoutTime"))
                        {
                            return GetDigit(1, 13) == '2' ? GetTime(moduleToUse, startDigit, numDigits) : string.Empty;
                        }
                        return GetTime(moduleToUse, startDigit, numDigits);
                    }

                case TemplateDataFormat.DataText:
                    {
                        string textValue;
                        // Team names come from TextItems, trimmed. A code containing HIDDEN_SPORT
                        // returns CurrentSport, which may be null.
                        if (TextItems.TryGetValue(code, out textValue))
                        {
                            return textValue.Trim();
                        }
                        if (code.Contains("HIDDEN_SPORT"))
                        {
                            return CurrentSport;
                        }
                    }
                    return string.Empty;
                case TemplateDataFormat.DataNone:
                    return string.Empty;
                case TemplateDataFormat.DataCharacters2:
                    return GetCharacterString(moduleToUse, startDigit, numDigits, tdi);
                case TemplateDataFormat.DataNumber:
                    // The same bit-field extraction as packed ExtraData. The digit read is the
                    // repeat offset, not the start digit.
                    var packedVal = this.GetDigitRaw(moduleToUse, repeatOffset ?? 0);
                    packedVal >>= tdi.StartDigit; // shift by field position
                    packedVal &= (int)Math.Pow(2, tdi.DigitCount) - 1; // mask by field length
                    return packedVal.ToString();
                default:
                    // Any format without a case here throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion MessagingSystemInterface

        #region GetDigitLogic

        /// <summary>
        /// Returns empty when the module is above 31 or the digits run past 30. A module flagged
        /// Univ reads its digits from module 0 once the start digit is above 3. A '-' goes in after
        /// the first two digits: start 4 with count 4 gives d4 d5 - d6 d7.
        /// </summary>
        private string GetSetScoreDigits(int module, int startDigit, int numDigits)
        {
            // Sets are all handled by the buzzer module, digits 0-9, which stacks as univ
            if (module > 31 || startDigit + numDigits > 30)
            {
                return string.Empty;
            }

            int mod;
            if (scbd.BoardData[module].Univ && startDigit > 3)
            {
                mod = 0;
            }
            else
            {
                mod = module;
            }

            var ret = new StringBuilder();
            var dgt = startDigit;
            for (var x = startDigit; x < startDigit + numDigits; x++)
            {
                ret.Append(GetDigit(mod, dgt));
                dgt++;
                if (dgt == startDigit + 2)
                {
                    ret.Append('-');
                }
            }
            
            // Blank digits trim away to a lone "-", which is returned as empty.
            return ret.ToString().Trim() == "-" ? string.Empty : ret.ToString().Trim();
        }
        #endregion GetDigitLogic

        #region SerialPortLogic

        /// <summary>
        /// Runs on the serial port's event thread and passes on every byte waiting at that moment.
        /// A partial packet carries over to the next call through the framing state.
        /// </summary>
        private void DataRcvd(object sender, SerialDataReceivedEventArgs e)
        {
            if (!incPort.IsOpen)
            {
                return;
            }
            var data = new byte[incPort.BytesToRead];

            incPort.Read(data, 0, data.Length);
            ProcessBytes(data);
        }

        /// <summary>
        /// A state machine over remapped bytes: header (bit 7 set), length, that many data bytes,
        /// then a checksum byte. The checksum is the byte sum of header, length and data, cut to
        /// seven bits. For example, header 0x81, length 2 and data 0x10, 0x20 sum to 0xB3; 0xB3
        /// &amp; 0x7F = 0x33, so a checksum byte of 0x33 passes.
        /// </summary>
        internal void ProcessBytes(byte[] data)
        {
            for (var i = 0; i < data.Length; i++)
            {
                var preProc = data[i];
                var inc = RemapByte(preProc);
                if (inPacket)
                {
                    // A header inside a packet drops the unfinished packet and starts a new one.
                    if ((inc & 0x80) != 0)
                    {
                        incomingWritePtr = 0;
                        incomingData[incomingWritePtr++] = inc;
                        calculatedChecksum = inc;
                        inPacket = false;
                        waitingOnLength = true;
                    }
                    else
                    {
                        dataCount++;
                        // The byte after the expected count of data bytes is the checksum byte and
                        // is not stored.
                        if (dataCount > expecetdDataCount)
                        {
                            calculatedChecksum &= 0x7f;
                            if (calculatedChecksum == inc)
                            {
                                // Passes the header and data bytes, but not the length byte, to
                                // the parser in the order they arrived.
                                while (incomingReadPtr != incomingWritePtr)
                                {
                                    ParseEnhancedByte(incomingData[incomingReadPtr++]);
                                }
                            }
                            else
                            {
                                // A packet with a bad checksum is dropped whole.
                                incomingWritePtr = incomingReadPtr = 0;
                            }
                            inPacket = false;
                            waitingOnLength = false;
                        }
                        else
                        {
                            incomingData[incomingWritePtr++] = inc;
                            calculatedChecksum = (byte)(calculatedChecksum + inc);
                        }
                    }
                }
                else
                {
                    if (waitingOnLength)
                    {
                        waitingOnLength = false;
                        inPacket = true;
                        expecetdDataCount = inc;
                        calculatedChecksum = (byte)(calculatedChecksum + inc);
                        dataCount = 0;
                    }
                    else if ((inc & 0x80) != 0)
                    {
                        // The length after remapping is at most 0x7F. A packet therefore stores at
                        // most 128 bytes (header plus data), well within the 256-entry buffer.
                        incomingWritePtr = incomingReadPtr = 0;
                        incomingData[incomingWritePtr++] = inc;
                        // Header bytes pass through RemapByte unchanged, so preProc here equals
                        // inc.
                        calculatedChecksum = preProc;
                        waitingOnLength = true;
                    }
                }
            }
        }

        private byte[] incomingData = new byte[256];
        private int incomingWritePtr;
        private int incomingReadPtr;
        private bool waitingOnLength;
        private bool inPacket;
        private int expecetdDataCount;
        private int dataCount;
        private byte calculatedChecksum;

        /// <summary>
        /// Undoes the per-packet remapping. A header byte is returned as it is and picks the key
        /// (_mappings at its low five bits) and the rotation direction (odd or even header). The
        /// first byte after it is XORed with the key's low seven bits and becomes the packet
        /// length. Each later byte n is XORed with GetLowest7F of the key rotated by length × n.
        /// For example, header 0x83 is odd and uses slot 3; with length 5, the first data byte uses
        /// RotateRight by 5 and the second by 10.
        /// </summary>
        private byte RemapByte(byte src)
        {
            byte tmpPos;
            if (src > 0x7f)
            {
                _mappingCount = 0;
                tmpPos = src;
                _mapper = _mappings[src & 0x1F];
                _isOdd = src % 2 == 1;
            }
            else
            {
                if (_mappingCount == 0)
                {
                    // In C#, & binds tighter than ^, so this is src ^ (_mapper & 0x7F).
                    _mapLength = src ^ _mapper & 0x7fU;
                    tmpPos = (byte)_mapLength;
                    _mappingCount++;
                }
                else
                {
                    byte mapper7;
                    if (_isOdd) // CW rotation
                    {
                        mapper7 = _mapper.RotateRight((int)(_mapLength * _mappingCount)).GetLowest7F();
                    }
                    else // CCW rotation
                    {
                        mapper7 = _mapper.RotateLeft((int)(_mapLength * _mappingCount)).GetLowest7F();
                    }
                    tmpPos = (byte)(src ^ mapper7);
                    _mappingCount++;
                }
            }
            return tmpPos;
        }

        /// <summary>
        /// Per-packet remapping state, reset by every header byte.
        /// </summary>
        private uint _mapper;
        private int _mappingCount;
        private bool _isOdd;
        private uint _mapLength;

        #endregion SerialPortLogic

        #region MsgParser

        /// <summary>
        /// Rebuilds 8-bit text from 7-bit bytes. In each group of eight, the eighth byte gives the
        /// high bits of the seven before it, lowest bit first. For example, an eighth byte of 0x05
        /// sets 0x80 on the first and third bytes of the group. A count that is not a multiple of
        /// eight ends in the catch and returns empty.
        /// </summary>
        private string UnstuffPackedString(IList<byte> data)
        {
            try
            {
                var unpacked = new byte[data.Count];
                var length = 0;
                for (var i = 0; i < data.Count; i += 8)
                {
                    // every eighth byte carries the high bits of the seven bytes before it
                    var highBits = data[i + 7];
                    for (var j = 0; j < 7; j++)
                    {
                        unpacked[length] = data[i + j];
                        if ((highBits & 1) == 1)
                        {
                            unpacked[length] |= 0x80;
                        }
                        highBits >>= 1;
                        length++;
                    }
                }

                // The text is decoded as UTF-8, with whitespace and NUL characters trimmed from
                // both ends.
                return Encoding.UTF8.GetString(unpacked, 0, length).Trim().Trim('\0');
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Handles command bytes 7, 1, then 72 or 71, followed by the packed name from the fourth
        /// byte onward. Other commands are ignored.
        /// </summary>
        private void ParseNonModuleCommand(IList<byte> cmd)
        {
            // 7, 1 = upt2, at newEvent = write team names
            if (cmd[0] == 7 && cmd[1] == 1)
            {
                var s = UnstuffPackedString(cmd.Skip(3).ToList());
                if (cmd[2] == 72) // H
                {
                    TextItems["MSG_WP_HomeTeamName"] = s;
                }
                else if (cmd[2] == 71) // G
                {
                    TextItems["MSG_WP_GuestTeamName"] = s;
                }
            }
        }
        /// <summary>
        /// Module of the most recent header. Read again at the next header to finish a module-31
        /// command.
        /// </summary>
        private int currentModule;

        /// <summary>
        /// True when the next non-header byte is a digit byte rather than a value byte.
        /// </summary>
        private bool dataByte1;
        private int currentDigit;
        private bool inCommand;
        private int cmdCount;
        private bool _inModuleCommand;

        /// <summary>
        /// A header byte first finishes any pending digit or module-31 command and then selects the
        /// module. Other bytes come in pairs: a digit byte (digit number in the low five bits, bit
        /// 6 the decimal point, bit 5 segment-mapped) and a value byte. For example, 0xC2, 0x43,
        /// 0x35 sets module 2 Univ, lights the decimal point on digit 3, and gives digit 3 the
        /// value 0x35 ('5').
        /// </summary>
        private void ParseEnhancedByte(byte inc)
        {
            if ((inc & 0x80) == 0x80)
            {
                // A command collected after digit 31 is only read once the next header arrives. A
                // command with first byte 5 sets the sport from its second byte.
                if (inCommand && _digitCommandData != null && _digitCommandData.Any())
                {
                    if (_digitCommandData[0] == 5)
                    {
                        // sport detection
                        if (_digitCommandData[1] == 0x15 || _digitCommandData[1] == 0x1B)
                        {
                            CurrentSport = "WaterPolo";
                        }
                        else
                        {
                            CurrentSport = "Other";
                        }
                    }
                }
                // Still refers to the previous header's module, since currentModule is replaced
                // only below.
                if (currentModule == 31)
                {
                    ParseNonModuleCommand(_moduleCommandData);
                }

                // Module 31 carries commands only, so it gets no Univ or Horn flags and none of
                // the digit writes below.
                currentModule = inc & 0x1f;
                if (currentModule == 31)
                {
                    _inModuleCommand = true;
                    _moduleCommandData.Clear();
                    return;
                }
                else if (currentModule != 31)
                {
                    scbd.BoardData[currentModule].Univ = (inc & 0x40) == 0x40;
                    scbd.BoardData[currentModule].Horn = (inc & 0x20) == 0x20;
                }

                dataByte1 = true;
                inCommand = false;
                _inModuleCommand = false;
            }
            else if (_inModuleCommand)
            {
                _moduleCommandData.Add(inc);
            }
            else if (inCommand == false)
            {
                // A digit number of 31 starts a digit command, and every byte after it up to the
                // next header is collected.
                if (dataByte1)
                {
                    currentDigit = inc & 0x1f;
                    if (currentModule != 31 && currentDigit != 31)
                    {
                        scbd.BoardData[currentModule].ModuleData[currentDigit].DecPoint = (inc & 0x40) == 0x40;
                        scbd.BoardData[currentModule].ModuleData[currentDigit].SegmentMapped = (inc & 0x20) == 0x20;
                    }

                    dataByte1 = false;

                    if (currentDigit == 31)
                    {
                        _digitCommandData.Clear();
                        inCommand = true;
                    }
                }
                else
                {
                    if (currentModule != 31 && currentDigit != 31)
                    {
                        // Only the low seven bits are stored as the digit's value.
                        scbd.BoardData[currentModule].ModuleData[currentDigit].Value = inc & 0x7f;
                    }
                    dataByte1 = true;
                }
            }
            else if (inCommand)
            {
                _digitCommandData.Add(inc);
            }
        }

        #endregion MsgParser

        #region ScoreboardLibAdptr

        /// <summary>
        /// Values are used as character codes, except 0, which shows as a blank.
        /// </summary>
        private static char DataToChar(int data, bool spec)
        {
            if (data == 0x00)
            {
                return ' ';
            }
            else
            {
                return (char)data;
            }
        }
        private char GetDigit(int module, int digit)
        {
            return DataToChar(scbd.BoardData[module].ModuleData[digit].Value, false);
        }
        /// <summary>
        /// The raw stored 7-bit value, used for the bit-field reads.
        /// </summary>
        public int GetDigitRaw(int module, int digit)
        {
            return scbd.BoardData[module].ModuleData[digit].Value;
        }
        private bool DecPointLit(int module, int digit)
        {
            return scbd.BoardData[module].ModuleData[digit].DecPoint;
        }
        /// <summary>
        /// A module flagged Univ reads all its digits from module 0, whatever the start digit. The
        /// decimal-point flags are still read from the requested module. With four digits, a colon
        /// goes before the third digit when the module is 0, or when that digit's point is lit and
        /// the one before it is not blank: "1234" becomes "12:34". With three digits, a lit point
        /// on the second digit gives "1:23".
        /// </summary>
        private string GetTime(int module, int startdigit, int count)
        {
            if (module > 31)
            {
                return string.Empty;
            }

            int mod;
            var ts = new StringBuilder();

            if (scbd.BoardData[module].Univ)
            {
                mod = 0;
            }
            else
            {
                mod = module;
            }
            for (var y = startdigit; y < startdigit + count; y++)
            {
                // This branch always appends the third digit, with or without a colon before it.
                if (count == 4 && y == startdigit + 2) // special case where osd stacks the times heh
                {
                    if ((module == 0) || ((DecPointLit(module, y) && (GetDigit(mod, y - 1) != ' '))))
                    {
                        ts.Append(':');
                    }
                    ts.Append(GetDigit(mod, y));
                }
                else if ((count == 3) && (y == (startdigit + 1)) && DecPointLit(module, y))
                {
                    ts.Append(':');
                    ts.Append(GetDigit(mod, y));
                }
                else if (y == startdigit + 1 && DecPointLit(module, y))
                {
                    // Decimal on second digit like XX.X
                    ts.Append(GetDigit(mod, y));
                    ts.Append('.');
                }
                else if (y == startdigit && DecPointLit(module, y))
                {
                    // Decimal on first digit like .XXX
                    ts.Append(GetDigit(mod, y));
                    ts.Append('.');
                }
                else
                {
                    ts.Append(GetDigit(mod, y));
                }
            }

            return ts.ToString().Trim();
        }

        /// <summary>
        /// Uses the same bounds and Univ rule as GetSetScoreDigits.
        /// </summary>
        private string GetScoreDigits(int module, int startDigit, int numDigits)
        {
            if (module > 31 || (startDigit + numDigits) > 30)
            {
                return string.Empty;
            }

            int mod;
            if (scbd.BoardData[module].Univ && startDigit > 3)
            {
                mod = 0;
            }
            else
            {
                mod = module;
            }

            var ret = new StringBuilder();
            var dgt = startDigit;
            for (var x = startDigit; x < (startDigit + numDigits); x++)
            {
                // For modules 25–30 starting at digit 0, skipping positions 0 and 2 also holds
                // back dgt. A count of 4 therefore appends only digits 0 and 1.
                if (mod >= 25 && mod <= 30 && startDigit == 0)
                {
                    if (x == 0 || x == 2)
                    {
                        continue; // no decimal points
                    }
                }

                ret.Append(GetDigit(mod, dgt));
                dgt++;
            }

            if (ret.ToString().Trim() == ".")
            {
                return string.Empty;
            }

            // When the first two digits of the requested module both have their points lit, a "1"
            // is put in front. For example, "25" becomes "125".
            if (scbd.BoardData[module].ModuleData[startDigit].DecPoint && scbd.BoardData[module].ModuleData[startDigit + 1].DecPoint)
            {
                ret.Insert(0, "1");
            }
            return ret.ToString().Trim();
        }
        /// <summary>
        /// Joins digits from start to start plus count. It uses the same bounds, Univ rule and
        /// module 25–30 skipping as GetScoreDigits.
        /// </summary>
        private string GetDigits(
            int module,
            int startDigit,
            int numDigits,
            int decPointPos,
            int colonPos)
        {

            if (module > 31 || startDigit + numDigits > 30)
            {
                return string.Empty;
            }

            int mod;
            if (scbd.BoardData[module].Univ && startDigit > 3)
            {
                mod = 0;
            }
            else
            {
                mod = module;
            }

            var ret = new StringBuilder();
            var dgt = startDigit;
            for (var x = startDigit; x < (startDigit + numDigits); x++)
            {
                // colonPos and decPointPos are absolute digit numbers compared with x. Both
                // compare against the requested module's decimal-point flags.
                if (colonPos >= 0 && x == colonPos && DecPointLit(module, dgt))
                {
                    ret.Append(':');
                }
                if (mod >= 25 && mod <= 30 && startDigit == 0)
                {
                    if (x == 0 || x == 2)
                    {
                        continue; // no decimal points
                    }
                }
                ret.Append(GetDigit(mod, dgt));
                // For example, start 0, count 3 and decPointPos 1 with the point lit on digit 1
                // turn "123" into "12.3".
                if (decPointPos >= 0 && x == decPointPos && DecPointLit(module, dgt))
                {
                    ret.Append('.');
                }
                dgt++;
            }
            if (ret.ToString().Trim() == ".")
            {
                return string.Empty;
            }

            return ret.ToString().Trim();
        }

        /// <summary>
        /// Returns empty unless the digit is flagged segment-mapped. The count parameter is not
        /// read; the number of segments comes from the options.
        /// </summary>
        private string GetCharacterString(int module, int digit, int count, TemplateDataItem tdi)
        {
            // base on the segmentation based on count and digit
            if (!scbd.BoardData[module].ModuleData[digit].SegmentMapped)
            {
                return string.Empty;
            }

            var extraDataOptions = tdi.Options as ExtraDataOtpions;
            if (extraDataOptions != null)
            {
                // based on the starting segment and count get the extra dada segmented characters
                var ret = new StringBuilder();

                // base the characters on the configured true character
                var charToUse = extraDataOptions.TrueCharacter;

                var startingSegment = extraDataOptions.StartingSegment ?? 0;
                var seqmentCount = extraDataOptions.SegmentCount;
                var moduleData = scbd.BoardData[module].ModuleData[digit].Value;
                // The value and the decimal point together form eight bits, with the point as bit
                // 0.
                moduleData <<= 1; //make room for decimal point
                moduleData |= (scbd.BoardData[module].ModuleData[digit].DecPoint) ? 0x0001 : 0x0000;
                //mark as true if the bit
                for (var x = startingSegment; x < (startingSegment + seqmentCount); x++)
                {
                    // Segment x tests a pair of bits: x = 0 uses 0xC0, 1 uses 0x30, 2 uses 0x0C
                    // and 3 uses 0x03. For example, value 0x50 with no point becomes 0xA0, which
                    // lights segments 0 and 1 and appends two characters.
                    if ((moduleData & (0xC0 >> (x * 2))) != 0)
                    {
                        ret.Append(charToUse);
                    }
                }

                return ret.ToString().Trim();
            }
            return string.Empty;

        }

        #endregion ScoreboardLibAdptr

        #endregion Methods
    }
}
