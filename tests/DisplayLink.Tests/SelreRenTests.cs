/*
 * Tests for the SelreRen input module, plus the helpers both input test classes share.
 * InputTestCore starts the display core once under a temporary config folder. It also builds
 * console packets in the masked form the decoders unmask, using each module's key read by
 * reflection from the scoreboard's private _mappings table. Each scoreboard test feeds such bytes
 * through ProcessBytes and reads items back, either directly or through the core after swapping
 * the licensed module into its InputModules table. CryptoService is checked for round trips and
 * for refusing empty arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Inputs.SelreRen;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Xunit;

namespace DisplayLink.Tests
{
    /// <summary>The core as the input modules' tests use it: started once, its folders under a temporary folder.</summary>
    static class InputTestCore
    {
        public static DisplayLinkCore Get()
        {
            // Locks on the type so two test classes starting together cannot both see a null
            // Config and initialize the shared core twice.
            lock (typeof(InputTestCore))
            {
                var core = DisplayLinkCore.GetDisplayLinkCore();
                // A null Config marks a core not yet initialized. Only then is XDG_CONFIG_HOME
                // pointed at a new temporary folder, and it is set before InitCore so the core
                // starts with it.
                if (core.Config == null)
                {
                    Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "InputTests" + Guid.NewGuid().ToString("N")));
                    DisplayLinkCore.InitCore(false);
                }
                return core;
            }
        }

        /// <summary>
        /// A packet as a console sends it: the header (0x80 | module, 0x40 universal, 0x20 horn),
        /// the length, the bytes and the 7-bit checksum, each byte after the header masked with the
        /// header's key as the decoders unmask it.
        /// </summary>
        public static byte[] Packet(uint mapper, int header, int[] data)
        {
            var length = (uint)data.Length;
            // The checksum is the low 7 bits of header, length and all data summed. For header
            // 0x80 with data {3, 4} it is (128 + 2 + 7) & 0x7F = 9, so plain becomes {3, 4, 9}.
            var plain = data.Concat(new[] { (header + data.Length + data.Sum()) & 0x7F }).ToArray();
            // The header goes out unmasked, and the length byte is masked with the key's low 7
            // bits.
            var sent = new List<byte> { (byte)header, (byte)(length ^ (mapper & 0x7F)) };
            for (var k = 1; k <= plain.Length; k++)
            {
                // Byte k, counted from 1 with the checksum included, uses the key rotated by
                // length × k: rightward for odd headers, leftward for even ones. In the example
                // above under header 0x80, the three bytes use left rotations by 2, 4 and 6.
                var rotated = header % 2 == 1 ? mapper.RotateRight((int)(length * k)) : mapper.RotateLeft((int)(length * k));
                sent.Add((byte)(plain[k - 1] ^ rotated.GetLowest7F()));
            }
            return sent.ToArray();
        }

        /// <summary>Digit/value pairs from the given digit on; '.' lights the previous digit's point, ' ' is blank.</summary>
        public static int[] Digits(int start, string text)
        {
            var pairs = new List<int>();
            foreach (var c in text)
            {
                // A '.' adds no pair. It ORs 0x40 into the digit number of the pair before it, so
                // it needs a character before it. Digits(0, "10.0") gives {0, '1', 0x41, '0', 2,
                // '0'}.
                if (c == '.')
                {
                    pairs[pairs.Count - 2] |= 0x40;
                    continue;
                }
                pairs.Add(start++);
                // Every other character, blank or not, takes the next digit number. A blank sends
                // value 0 and any other character sends its character code.
                pairs.Add(c == ' ' ? 0 : c);
            }
            return pairs.ToArray();
        }
    }

    /// <summary>
    /// Shares a collection with the ZalbeTra tests, since both register modules in the core's
    /// single InputModules table.
    /// </summary>
    [Collection("Input modules")]
    public class SelreRenTests
    {
        /// <summary>
        /// A packet as the console sends it: the header (0x80 | module, 0x40 universal, 0x20 horn),
        /// the length, the bytes and the checksum, each byte after the header masked as the
        /// decoder unmasks it.
        /// </summary>
        static byte[] Packet(WelvanixEnhancedScoreboard board, int header, params int[] data) =>
            InputTestCore.Packet(((uint[])typeof(WelvanixEnhancedScoreboard).GetField("_mappings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(board))[header & 0x1F], header, data);


        /// <summary>A team-name command: seven characters a group, then the group's high bits.</summary>
        static int[] TeamName(char team, string name) => new int[] { 7, 1, team }.Concat(name.PadRight(7, '\0').Select(c => (int)c)).Concat(new[] { 0 }).ToArray();

        [Fact]
        public void ThroughTheCoreTheLicensedModuleAnswersWhatTheConsoleSent()
        {
            // With no licence names the module must be left out, and naming it must load a
            // SelreRenInput. Its scoreboard is then fed one joined stream of six packets before it
            // is placed in the core.
            var core = InputTestCore.Get();
            var unlicensed = new Dictionary<string, IDataInput>();
            PluginLoader.GetAllInputs(unlicensed, new string[0]);
            Assert.False(unlicensed.ContainsKey("WELVANIX MultiSport"));
            var inputs = new Dictionary<string, IDataInput>();
            PluginLoader.GetAllInputs(inputs, new[] { "WELVANIX MultiSport" });
            var module = Assert.IsType<SelreRenInput>(inputs["WELVANIX MultiSport"]);
            var board = module.Scoreboard;
            // In " 7303 512", digits 1 to 8 carry 7, 3, 0, 3, blank, 5, 1, 2. From these the test
            // expects game time 7:30, period 3 and scores 5 and 12. The two 0x9F packets carry the
            // H and G team names.
            board.ProcessBytes(Packet(board, 0x80, InputTestCore.Digits(0, " 7303 512")).Concat(Packet(board, 0x80, 0x1F, 5, 0x15))
                .Concat(Packet(board, 0x9F, TeamName('H', "SHARKS"))).Concat(Packet(board, 0x9F, TeamName('G', "ORCAS")))
                .Concat(Packet(board, 0x81, InputTestCore.Digits(0, " 10.0").Concat(InputTestCore.Digits(9, "21101")).ToArray()))
                .Concat(Packet(board, 0x84, InputTestCore.Digits(0, "1102.0"))).ToArray());
            // Any module already registered is kept so the finally block can put it back, leaving
            // the core as it was for later tests.
            core.InputModules.TryGetValue("WELVANIX MultiSport", out var replaced);
            core.InputModules["WELVANIX MultiSport"] = module;
            try
            {
                var expected = new Dictionary<string, string>
                {
                    { "MSD_HIDDEN_SPORT", "WaterPolo" }, { "MSD_WP_GameTime", "7:30" }, { "MSD_WP_Period", "3" },
                    { "MSD_WP_HomeScore", "5" }, { "MSD_WP_GuestScore", "12" }, { "MSG_WP_HomeTeamName", "SHARKS" },
                    { "MSG_WP_GuestTeamName", "ORCAS" }, { "MSD_WP_TimeOutTime", "1:00" }, { "MSD_WP_HomeTimeoutTime", "1:00" },
                    { "MSD_WP_GuestTimeoutTime", "" }, { "MSD_WP_HomeTOL", "2" }, { "MSD_WP_GuestPTOL", "0" },
                    { "MSD_WP_GuestExclAPlayer", "11" }, { "MSD_WP_GuestExclATime", "0:20" }, { "MSD_NO_SUCH_ITEM", "" },
                };
                // Each item is read through the core by module name. An unknown code such as
                // MSD_NO_SUCH_ITEM answers an empty string rather than throwing.
                foreach (var item in expected)
                    Assert.Equal(item.Value, core.GetDataItemFromClass("WELVANIX MultiSport", item.Key, 1, null, 0));
            }
            finally
            {
                if (replaced == null)
                    core.InputModules.Remove("WELVANIX MultiSport");
                else
                    core.InputModules["WELVANIX MultiSport"] = replaced;
            }
        }

        /// <summary>
        /// Each row gives expected text, format, first digit, digit count, options and repeat
        /// offset. All rows are read from the same packet the theory sends.
        /// </summary>
        public static TheoryData<string, TemplateDataFormat, int, int, ExtraDataOtpions, int?> Formats() => new TheoryData<string, TemplateDataFormat, int, int, ExtraDataOtpions, int?>
        {
            { "12.34", TemplateDataFormat.DataDigits, 0, 4, null, null },
            { "1:23", TemplateDataFormat.DataTime, 0, 3, null, null },
            { "13", TemplateDataFormat.DataNumber, 1, 4, null, 7 },
            { "1234", TemplateDataFormat.DataCharacters, 0, 4, null, null },
            { "**", TemplateDataFormat.DataCharacters2, 6, 1, new ExtraDataOtpions { TrueCharacter = '*', StartingSegment = 0, SegmentCount = 3 }, null },
            { "", TemplateDataFormat.DataCharacters2, 5, 1, new ExtraDataOtpions { TrueCharacter = '*', SegmentCount = 3 }, null },
            { "34", TemplateDataFormat.ExtraData, 0, 2, new ExtraDataOtpions { RepeatPattern = new RepeatPattern { RepeatMode = RepeatMode._ByRecord, DigitOffset = 2 } }, 1 },
            { "3", TemplateDataFormat.ExtraData, 3, 3, new ExtraDataOtpions { IsPackedData = true, RepeatPattern = new RepeatPattern { RepeatMode = RepeatMode._ByRecord } }, 7 },
            { "P5", TemplateDataFormat.ExtraData, 4, 1, new ExtraDataOtpions { PrefixText = "P" }, null },
            { "199", TemplateDataFormat.ExtraData, 8, 2, new ExtraDataOtpions { IsScoreType = true }, null },
            { "12-34", TemplateDataFormat.ExtraData, 0, 4, new ExtraDataOtpions { IsSetScoreType = true }, null },
            { "", TemplateDataFormat.DataNone, 0, 4, null, null },
        };

        [Theory]
        [MemberData(nameof(Formats))]
        public void ConsoleDigitsAnswerPerFormatAndOptions(string expected, TemplateDataFormat format, int startDigit, int count, ExtraDataOtpions options, int? repeatOffset)
        {
            using (var board = new WelvanixEnhancedScoreboard(null))
            {
                // Header 0x85 addresses module 5 (0x85 & 0x1F). Digits 0 to 4 carry 1, 2, 3, 4, 5
                // with the point on digit 1, and digit 6 goes out with 0x20 on its number. Digits
                // 8 and 9 each carry 9 with a point. Digit 5 is never sent, so the DataCharacters2
                // row starting there expects an empty string.
                board.ProcessBytes(Packet(board, 0x85, InputTestCore.Digits(0, "12.345").Concat(new[] { 6 | 0x20, 0x66, 7, 0x5A }).Concat(InputTestCore.Digits(8, "9.9.")).ToArray()));
                // The item names module 5, matching the packet header, along with the row's first
                // digit, count, format and options. DecimalPointPosition stays 1 across all rows.
                var item = new TemplateDataItem("item", false, "Test", "", false, 5, startDigit, count, format) { DecimalPointPosition = 1, Options = options };
                Assert.Equal(expected, board.GetDataItem(0, "MSD_TEST", null, null, repeatOffset, item));
            }
        }

        [Fact]
        public void AFormatTheConsoleHasNotThrowsAndABadChecksumIsDropped()
        {
            using (var board = new WelvanixEnhancedScoreboard(null))
            {
                // Text is a format the console has no data for, so GetDataItem throws
                // ArgumentOutOfRangeException.
                Assert.Throws<ArgumentOutOfRangeException>(() => board.GetDataItem(0, "MSD_TEST", null, null, null, new TemplateDataItem("item", false, "Test", "", false, 5, 0, 2, TemplateDataFormat.Text)));
                var packet = Packet(board, 0x85, InputTestCore.Digits(0, "42"));
                // Flipping the low bit of the last byte breaks the checksum. The packet is
                // dropped, and the two digits it carried read back as an empty string.
                packet[packet.Length - 1] ^= 1;
                board.ProcessBytes(packet);
                Assert.Equal("", board.GetDataItem(0, "MSD_TEST", null, null, null, new TemplateDataItem("item", false, "Test", "", false, 5, 0, 2, TemplateDataFormat.DataDigits) { DecimalPointPosition = -1 }));
            }
        }

        [Fact]
        public void DataArrivingAfterThePortClosedIsLeft()
        {
            // The private DataRcvd handler is invoked with null sender and arguments after
            // Dispose. The test passes only if it returns quietly, since any throw would surface
            // here as TargetInvocationException.
            using (var board = new WelvanixEnhancedScoreboard(null))
                typeof(WelvanixEnhancedScoreboard).GetMethod("DataRcvd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(board, new object[] { null, null });
        }

        [Fact]
        public void CryptoServiceRoundTripsWithItsSecretOnly()
        {
            var crypto = new CryptoService();
            var cipher = crypto.EncryptStringAES("scoreboard 42", "secret");
            // The cipher text must differ from the input, and the same secret must bring the input
            // back.
            Assert.NotEqual("scoreboard 42", cipher);
            Assert.Equal("scoreboard 42", crypto.DecryptStringAES(cipher, "secret"));
            string withOtherSecret;
            // A wrong secret may either fail with CryptographicException, caught here as null, or
            // decrypt to other text. Either way the plain text must not come back.
            try
            {
                withOtherSecret = crypto.DecryptStringAES(cipher, "other");
            }
            catch (CryptographicException)
            {
                withOtherSecret = null;
            }
            Assert.NotEqual("scoreboard 42", withOtherSecret);
        }

        [Theory]
        [InlineData(null, "secret")]
        [InlineData("", "secret")]
        [InlineData("text", null)]
        [InlineData("text", "")]
        public void CryptoServiceRefusesEmptyArguments(string text, string secret)
        {
            var crypto = new CryptoService();
            // A null or empty text or secret must throw ArgumentNullException from both encryption
            // and decryption.
            Assert.Throws<ArgumentNullException>(() => crypto.EncryptStringAES(text, secret));
            Assert.Throws<ArgumentNullException>(() => crypto.DecryptStringAES(text, secret));
        }
    }
}
