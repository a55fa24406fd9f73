/*
 * Tests for the ZalbeTra input module, which decodes swimming, diving and water polo console
 * streams for several pools. Each test builds a fresh ZalbeTraInput after the shared core is
 * started and feeds it packets from InputTestCore.Packet, keyed from the scoreboard type's static
 * _mappings table. Values are read back through GetDataItem, and packets for another pool are
 * wrapped by Nested. Scoreboard events, per-pool sport detection, dropped packets, dive
 * descriptions and loading through the core are checked as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Inputs.ZalbeTra;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Xunit;

namespace DisplayLink.Tests
{
    [Collection("Input modules")]
    public class ZalbeTraTests : IDisposable
    {
        readonly ZalbeTraInput module;

        public ZalbeTraTests()
        {
            // xUnit creates a new instance per test, so every test gets its own module, disposed
            // afterwards. The core is started before the module is constructed.
            InputTestCore.Get();
            module = new ZalbeTraInput();
        }

        public void Dispose() => module.Dispose();

        /// <summary>
        /// This scoreboard keeps _mappings in a static field, read without an instance from the
        /// type looked up by name. The key is picked by header &amp; 0x1F, so 0x9F uses entry 31.
        /// </summary>
        static byte[] Packet(int header, params int[] data) =>
            InputTestCore.Packet(((uint[])typeof(ZalbeTraInput).Assembly.GetType("Welvanix.DisplayLink.Inputs.ZalbeTra.WelvanixEnhancedScoreboard")
                .GetField("_mappings", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))[header & 0x1F], header, data);

        /// <summary>A packet for another pool (0-based): a 0x9F 0x11 packet carrying the pool and the inner packet in its own key.</summary>
        static byte[] Nested(int pool, byte[] packet) =>
            Packet(0x9F, new[] { 0x11, pool + 1, packet[0] & 0x7F }.Concat(packet.Skip(1).Select(b => (int)b)).ToArray());


        /// <summary>Command bytes: numbers as they are, text as its characters.</summary>
        static int[] Cmd(params object[] parts) => parts.SelectMany(p => p is string s ? s.Select(c => (int)c) : new[] { (int)p }).ToArray();

        /// <summary>A resting swimming board (running time 0.0), lane 1 and the event/heat module, closed by a lane-2 header.</summary>
        static byte[][] SwimStream(int eventNumber, int heat) => new[]
        {
            Packet(0x80, InputTestCore.Digits(4, "   00 ")),
            Packet(0x81, InputTestCore.Digits(0, " 1 2 10.2.45   3245")),
            Packet(0x8C, InputTestCore.Digits(1, " ").Concat(InputTestCore.Digits(3, eventNumber.ToString().PadLeft(2))).Concat(InputTestCore.Digits(7, heat.ToString().PadLeft(3))).ToArray()),
            Packet(0x82, InputTestCore.Digits(0, " 2")),
        };

        /// <summary>
        /// Reads through the module itself rather than the core. The index selects a lane or list
        /// entry and pool selects a pool, both null when not given.
        /// </summary>
        string Item(string code, int? index = null, int? pool = null) => module.GetDataItem(code, 1, index, pool, null);

        /// <summary>
        /// All packets go to ProcessBytes as one joined buffer, so the decoder must find each
        /// packet's boundaries itself.
        /// </summary>
        void Feed(IEnumerable<byte[]> packets) => module.Scoreboard.ProcessBytes(packets.SelectMany(p => p).ToArray());

        [Fact]
        public void ASwimmingStreamGivesEventHeatLaneTimePlaceSplitAndStartListNames()
        {
            Feed(SwimStream(5, 2));
            // The 0x9F 0x12 commands send the event title and the start-list entry WALKERUSA. The
            // test expects that entry back as name WALKER and affiliation USA, six and three
            // characters. A lane-1 packet follows them.
            Feed(new[]
            {
                Packet(0x9F, Cmd(0x12, 1, 0x02, 0, 5, 0, 2, 11, "Men 100 Fly")),
                Packet(0x9F, Cmd(0x12, 1, 0x03, 0, 6, 3, 0, "WALKERUSA")),
                Packet(0x9F, Cmd(0x12, 1, 0x04)),
                Packet(0x81, InputTestCore.Digits(0, " 1")),
            });
            // In the lane-1 packet, digits 5 to 9 carry 1, 0, 2, 4, 5 with points on digits 6 and
            // 7, expected as 1:02.45. Digits 13 to 16 carry 3245, expected as split 32.45. Lane 2
            // got only its header, so its time is empty.
            var expected = new (string code, int? index, string value)[]
            {
                ("SCBD_SW_HIDDEN_SPORT", null, "Swimming"), ("SCBD_SW_EV", null, "5"), ("SCBD_SW_HT", null, "2"), ("SCBD_SW_LN", 1, "1"), ("SCBD_SW_PL", 1, "2"),
                ("SCBD_SW_TM", 1, "1:02.45"), ("SCBD_SW_HIDDEN_TM", 1, "1:02.45"), ("SCBD_SW_SPL", 1, "32.45"), ("SCBD_SW_RUN", 0, ": 0.0"),
                ("SCBD_SW_TM", 2, ""), ("MM_SW_NM", 1, "WALKER"), ("MM_SW_AF", 1, "USA"), ("MM_SW_ET", null, "Men 100 Fly"), ("SCBD_NO_SUCH", 1, ""),
            };
            foreach (var item in expected)
                Assert.Equal(item.value, Item(item.code, item.index));
            // GetDataFormat gives Time and SplitTime for the two timing codes and null for an
            // unknown code.
            Assert.Equal(new TemplateDataFormat?[] { TemplateDataFormat.Time, TemplateDataFormat.SplitTime, null }, new[] { "SCBD_SW_TM", "SCBD_SW_SPL", "SCBD_NO_SUCH" }.Select(module.GetDataFormat));
            // Defaults asked for index 3 give Name3 for the name and 1:02.45 for the time.
            Assert.Equal(new[] { "Name3", "1:02.45" }, new[] { "MM_SW_NM", "SCBD_SW_TM" }.Select(c => module.GetDataItemDefault(c, null, 3, null, null)));
        }

        [Fact]
        public void ADivingStreamGivesDiverRoundScoresAndLeaderboard()
        {
            var scores = new List<int>();
            var board = module.Scoreboard;
            // Records the pool of each DiverScores event. The stream must raise it exactly once,
            // for pool 0.
            board.DiverScores += (s, e) => scores.Add(e.PoolNumber);
            // The two 0x9F 0x08 commands carry the diver's name and country and a leaderboard row.
            // The digit packets after them are expected back as round 3, dive 105B, difficulty
            // 3.2, award 76.80 and total 345.60.
            Feed(new[]
            {
                Packet(0x9F, Cmd(0x08, 1, 0x7F, 0x04, 0, 25, "Jane Diver".PadRight(20), "CAN  ")),
                Packet(0x9F, Cmd(0x08, 1, 0x7F, 0x0C, 0x40, 1, "034560", "JANE DIVER".PadRight(32), "CAN  ", 0, 1)),
                Packet(0x81, InputTestCore.Digits(3, "1")), Packet(0x8B, InputTestCore.Digits(4, " 3")),
                Packet(0x8C, InputTestCore.Digits(1, " ").Concat(InputTestCore.Digits(3, "7")).ToArray()), Packet(0x8D, InputTestCore.Digits(4, "345.60")),
                Packet(0x90, InputTestCore.Digits(4, " 105B")), Packet(0x91, InputTestCore.Digits(4, "3.2")), Packet(0x93, InputTestCore.Digits(4, " 76.80")),
                Packet(0x81, InputTestCore.Digits(3, "1   8.5")), Packet(0x82, InputTestCore.Digits(3, "2")),
            });
            Assert.Equal(new[] { 0 }, scores);
            var expected = new Dictionary<string, string>
            {
                { "SCBD_SW_HIDDEN_SPORT", "Diving" }, { "MM_DV_NM", "Jane Diver" }, { "MM_DV_AF", "CAN" }, { "SCBD_DV_CDN", "7" },
                { "SCBD_DV_RND", "3" }, { "SCBD_DV_PRND", "2" }, { "SCBD_DV_CDT", "345.60" }, { "SCBD_DV_DNP", "105B" },
                { "SCBD_DV_DS", "FWD 2 1/2 SOM PK" }, { "SCBD_DV_DL", "FORWARD 2 1/2 SOMERSAULTS PIKE" }, { "SCBD_DV_DD", "3.2" },
                { "SCBD_DV_AWD", "76.80" }, { "SCBD_DV_HIDDEN_SHOW_SCORES", "True" }, { "SCBD_DR_HIDDEN_LBC", "16" },
            };
            foreach (var item in expected)
                Assert.Equal(item.Value, Item(item.Key));
            // Entry 1 of the indexed items is read. The leaderboard score keeps the leading zero
            // sent in "034560".
            Assert.Equal(new[] { "8.5", "JANE DIVER", "0345.60", "ü" }, new[] { "SCBD_DV_JA", "SCBD_DR_N", "SCBD_DR_SC", "SCBD_DR_HIDDEN_C" }.Select(c => Item(c, 1)));
        }

        [Theory]
        [InlineData("105B", "Forward 2 1/2 Somersaults Pike", "Adelante 2 1/2 Mortales Carpa")]
        [InlineData("5253B", "Back 2 1/2 Somersaults 1 1/2 Twists Pike", "Atrás 2 1/2 Mortales 1 1/2 Tirabuzones Carpa")]
        [InlineData("612B", "Armstand Forward 1 Somersault Pike", "Equilibrio Adelante 1 Mortal Carpa")]
        [InlineData("1 1 2 C", "Flying Forward 1 Somersault Tuck", "Lanzado Adelante 1 Mortal Agrupado")]
        [InlineData("101A", "Forward Dive Straight", "Adelante Salto Recto")]
        [InlineData("105E", "", "")]
        [InlineData("5230D", "", "")]
        [InlineData("", "", "")]
        public void DiveNumbersAreDescribed(string dive, string english, string spanish)
        {
            // Unknown dive codes and an empty string describe as empty in both languages. Spaced
            // input such as "1 1 2 C" is still described.
            Assert.Equal(english, DiveDescription.LongDescription(dive));
            Assert.Equal(spanish, DiveDescription.LongDescription_ES(dive));
        }

        [Fact]
        public void AWaterPoloStreamGivesScoreAndClocks()
        {
            // Digits(4, " 80.0") puts 8, 0, 0 on digits 5 to 7 with a point on digit 6, and the
            // game time is expected as 8:00.
            Feed(new[]
            {
                Packet(0x82, InputTestCore.Digits(0, " 3 5")), Packet(0x83, InputTestCore.Digits(4, "25.3")),
                Packet(0x81, InputTestCore.Digits(4, " 80.0")), Packet(0x84, InputTestCore.Digits(0, " 1 2")),
            });
            var expected = new Dictionary<string, string>
            {
                { "SCBD_SW_HIDDEN_SPORT", "WaterPolo" }, { "SCBD_WP_GT", "8:00" }, { "SCBD_WP_ST", "25.3" }, { "SCBD_WP_SB", "3" },
                { "SCBD_WP_SW", "5" }, { "SCBD_WP_TOB", "1" }, { "SCBD_WP_TOW", "2" },
            };
            foreach (var item in expected)
                Assert.Equal(item.Value, Item(item.Key));
        }

        [Fact]
        public void TheSportIsDetectedPerPoolAndEventAndHeatChangesAreRaised()
        {
            var changes = new List<string>();
            var board = module.Scoreboard;
            board.EventChange += (s, e) => changes.Add($"event {e.PoolNumber} {e.EventNumber} {e.HeatNumber}");
            board.HeatChange += (s, e) => changes.Add($"heat {e.PoolNumber} {e.EventNumber} {e.HeatNumber}");
            // Pool 1 gets only diving digit packets. Pool 2 gets a full swim stream, then the last
            // two packets of a heat-3 stream. Pools 0 and 3 get nothing and stay SportLoader.
            Feed(new[] { Packet(0x81, InputTestCore.Digits(3, "1")), Packet(0x82, InputTestCore.Digits(3, "2")) }.Select(p => Nested(1, p)));
            Feed(SwimStream(5, 2).Select(p => Nested(2, p)));
            Feed(SwimStream(5, 3).Skip(2).Select(p => Nested(2, p)));
            // CurrentSport holds one entry per pool, four on this board.
            Assert.Equal(new[] { Sport.SportLoader, Sport.Diving, Sport.Swimming, Sport.SportLoader }, board.CurrentSport.ToArray());
            // The first stream raises only an event change (event 5, heat 2) and the second only a
            // heat change. Pool 1's diving packets raise neither.
            Assert.Equal(new[] { "event 2 5 2", "heat 2 5 3" }, changes);
            // Pool 2 reads heat 3 and the lane time, while the untouched pool 0 reads heat 0.
            Assert.Equal(new[] { "3", "1:02.45", "0" }, new[] { Item("SCBD_SW_HT", null, 2), Item("SCBD_SW_TM", 1, 2), Item("SCBD_SW_HT", null, 0) });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void APacketWithABadChecksumIsDropped(bool nested)
        {
            var packet = Packet(0x8C, InputTestCore.Digits(1, " ").Concat(InputTestCore.Digits(3, " 9")).ToArray());
            packet[packet.Length - 1] ^= 1;
            // The event packet's checksum is broken, whether it is sent alone or wrapped for pool
            // 0. It must be dropped while the round packet after it still decodes, so the event
            // reads 0 and the round reads 3.
            Feed(new[] { nested ? Nested(0, packet) : packet, Packet(0x8B, InputTestCore.Digits(4, " 3")), Packet(0x82, InputTestCore.Digits(0, " 2")) });
            Assert.Equal(new[] { "0", "3" }, new[] { Item("SCBD_SW_EV"), Item("SCBD_DV_RND") });
        }

        [Fact]
        public void APacketForAPoolTheBoardLacksIsDropped()
        {
            // Nested(4, ...) sends pool byte 5, beyond the board's four pools. The event packet is
            // dropped and the event stays 0.
            Feed(new[] { Nested(4, Packet(0x8C, InputTestCore.Digits(1, " ").Concat(InputTestCore.Digits(3, " 9")).ToArray())), Packet(0x82, InputTestCore.Digits(0, " 2")) });
            Assert.Equal("0", Item("SCBD_SW_EV"));
        }

        [Fact]
        public void DataArrivingAfterThePortClosedIsLeft() =>
            module.Scoreboard.GetType().GetMethod("DataRcvd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(module.Scoreboard, new object[] { null, null });

        [Fact]
        public void ThroughTheCoreTheLicensedModuleAnswersWhatTheConsoleSent()
        {
            var core = InputTestCore.Get();
            var unlicensed = new Dictionary<string, IDataInput>();
            PluginLoader.GetAllInputs(unlicensed, new string[0]);
            Assert.False(unlicensed.ContainsKey("WELVANIX Aquatic Sports"));
            var inputs = new Dictionary<string, IDataInput>();
            PluginLoader.GetAllInputs(inputs, new[] { "WELVANIX Aquatic Sports" });
            var loaded = Assert.IsType<ZalbeTraInput>(inputs["WELVANIX Aquatic Sports"]);
            loaded.Scoreboard.ProcessBytes(SwimStream(7, 4).SelectMany(p => p).ToArray());
            // Registered without keeping any earlier entry. The finally block removes it and
            // disposes the loaded module, which the per-test Dispose does not cover.
            core.InputModules["WELVANIX Aquatic Sports"] = loaded;
            try
            {
                // Only the time codes ask for lane 1; the others pass a null index. All reads are
                // for pool 0.
                Assert.Equal(new[] { "Swimming", "7", "4", "1:02.45" }, new[] { "SCBD_SW_HIDDEN_SPORT", "SCBD_SW_EV", "SCBD_SW_HT", "SCBD_SW_HIDDEN_TM" }
                    .Select(c => core.GetDataItemFromClass("WELVANIX Aquatic Sports", c, 1, c.EndsWith("TM") ? 1 : null, 0)));
            }
            finally
            {
                core.InputModules.Remove("WELVANIX Aquatic Sports");
                loaded.Dispose();
            }
        }
    }
}
