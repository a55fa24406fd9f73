/*
 * Tests the two track-and-field input modules by feeding hand-built packets to ProcessBytes and
 * reading fields back through GetDataItem, using a field code and a 1-based result index. The
 * helpers build packets in each module's layout: fixed-width result lines padded to exact column
 * widths, wrapped in start and end control bytes. Every test calls InputTestCore.Get first, and
 * the shared xUnit collection keeps these tests from running in parallel with the other tests in
 * it. One test reads while another thread re-feeds the same packets. One reaches a private handler
 * by reflection. One checks that the plug-in loader leaves the module out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Inputs.FLTrackAndField;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Xunit;

namespace DisplayLink.Tests
{
    [Collection("Input modules")]
    public class FLTrackTests
    {
        /// <summary>A FinishLynx packet: CR, two bytes, the kind ('0' results, '1' running time), four bytes, the body, EOT.</summary>
        static byte[] FinishLynx(char kind, string body) => Encoding.UTF8.GetBytes("\rAA" + kind + "    " + body + "\u0004");

        /// <summary>
        /// Each line is 70 characters: rank 3, name 40, lane 2, team 16 and time 9. A shorter value
        /// is padded, so "Gay, Tyson" fills the name column with trailing spaces, and the test
        /// expects them gone.
        /// </summary>
        static string FinishLynxLine(string rank, string name, string lane, string team, string time) =>
            rank.PadRight(3) + name.PadRight(40) + lane.PadRight(2) + team.PadRight(16) + time.PadRight(9);

        /// <summary>
        /// The body starts with SOH (0x01) and its lines are joined by CR LF. The last line also
        /// ends in CR LF before the EOT.
        /// </summary>
        static byte[] HyTek(params string[] lines) => Encoding.UTF8.GetBytes("\u0001" + string.Join("\r\n", lines) + "\r\n\u0004");

        /// <summary>
        /// Place takes 4 characters, name 30 and team 20; the result is left unpadded at the end of
        /// the line.
        /// </summary>
        static string HyTekLine(string place, string name, string team, string result) => place.PadRight(4) + name.PadRight(30) + team.PadRight(20) + result;

        [Fact]
        public void FinishLynxResultsGiveTitleOfficialFlagAndLinesByCode()
        {
            InputTestCore.Get();
            var input = new FinishLynxInput("");
            // The 30-character header holds the title and the official flag split at '|'. The two
            // 70-character lines follow it directly.
            input.ProcessBytes(FinishLynx('0', "100m Dash Final|OFFICIAL".PadRight(30)
                + FinishLynxLine("1", "Bolt, Usain", "4", "Jamaica", "9.58") + FinishLynxLine("2", "Gay, Tyson", "5", "USA", "9.71")));
            Assert.Equal("100m Dash Final", input.EventTitle);
            Assert.Equal("OFFICIAL", input.ResultsOfficial);
            Assert.Equal(2, input.Results.Count);
            var expected = new Dictionary<string, string>
            {
                { "FLHT_FL_PL", "2" }, { "FLHT_FL_NM", "Gay, Tyson" }, { "FLHT_FL_LN", "5" }, { "FLHT_FL_AF", "USA" },
                { "FLHT_FL_TM", "9.71" }, { "FLHT_FL_ET", "100m Dash Final" }, { "FLHT_FL_OF", "OFFICIAL" },
            };
            // Index 2 picks the second line, so every per-row code reads Gay's row, while the
            // title and flag codes give the same value at any index.
            foreach (var item in expected)
                Assert.Equal(item.Value, input.GetDataItem(item.Key, null, 2, null));
            // Index 3 lies past the two results and yields an empty string rather than an
            // exception.
            Assert.Equal("", input.GetDataItem("FLHT_FL_NM", null, 3, null));
        }

        [Fact]
        public void FinishLynxRunningTimePacketGivesTheRunningTime()
        {
            InputTestCore.Get();
            var input = new FinishLynxInput("");
            // Kind '1' carries only the running time and must leave Results empty.
            input.ProcessBytes(FinishLynx('1', "12.3"));
            Assert.Equal("12.3", input.GetDataItem("FLHT_FL_RT", null, null, null));
            Assert.Empty(input.Results);
        }

        [Fact]
        public void HyTekResultsGivePlaceNameTeamResultTitleAndDescription()
        {
            InputTestCore.Get();
            var input = new HyTekTrackInput("");
            // The first two lines become the title and the description; the remaining lines become
            // result rows in order.
            input.ProcessBytes(HyTek("Womens Triple Jump", "Complete Results Finals", HyTekLine("1", "Smith, Ann", "Central High", "12.41m"), HyTekLine("2", "Jones, Bea", "North", "12.02m")));
            var expected = new Dictionary<string, string>
            {
                { "FLHT_HT_PL", "1" }, { "FLHT_HT_NM", "Smith, Ann" }, { "FLHT_HT_AF", "Central High" }, { "FLHT_HT_TM", "12.41m" },
                { "FLHT_HT_ET", "Womens Triple Jump" }, { "FLHT_HT_RD", "Complete Results Finals" },
            };
            foreach (var item in expected)
                Assert.Equal(item.Value, input.GetDataItem(item.Key, null, 1, null));
            Assert.Equal("Jones, Bea", input.GetDataItem("FLHT_HT_NM", null, 2, null));
        }

        /// <summary>
        /// With DisplayMode 0 all three results can be addressed. With DisplayMode 1, two results
        /// per frame and DisplayTime 0, only indexes 1 and 2 of the first frame answer, and index 0
        /// or 3 gives "".
        /// </summary>
        [Theory]
        [InlineData(0, 3, "3")]
        [InlineData(1, 2, "2")]
        [InlineData(1, 3, "")]
        [InlineData(1, 0, "")]
        public void PagingShowsResultsPerFrameFromTheFirstPage(int displayMode, int index, string expectedPlace)
        {
            InputTestCore.Get();
            var input = new HyTekTrackInput("");
            input.ProcessBytes(HyTek("Title", "Desc", HyTekLine("1", "A", "T", "1"), HyTekLine("2", "B", "T", "2"), HyTekLine("3", "C", "T", "3")));
            input.DisplayMode = displayMode;
            input.ResultsPerFrame = 2;
            input.DisplayTime = 0;
            Assert.Equal(expectedPlace, input.GetDataItem("FLHT_HT_PL", null, index, null));
        }

        /// <summary>Results read on the display's thread while the same packet keeps arriving are always whole.</summary>
        [Fact]
        public void ResultsReadWhileTheyAreReplacedAreWhole()
        {
            InputTestCore.Get();
            var finishLynx = new FinishLynxInput("");
            var hyTek = new HyTekTrackInput("");
            var packets = new Dictionary<TrackAndFieldInputBase, byte[]>
            {
                { finishLynx, FinishLynx('0', "Final".PadRight(30) + FinishLynxLine("1", "A", "4", "T", "9.58") + FinishLynxLine("2", "B", "5", "T", "9.71")) },
                { hyTek, HyTek("Title", "Desc", HyTekLine("1", "A", "T", "1"), HyTekLine("2", "B", "T", "2")) },
            };
            // Both inputs are filled once before the writer starts, so the very first read already
            // expects "B".
            foreach (var input in packets)
                input.Key.ProcessBytes(input.Value);
            var end = DateTime.Now.AddSeconds(1);
            var writer = Task.Run(() =>
            {
                while (DateTime.Now < end)
                    foreach (var input in packets)
                        input.Key.ProcessBytes(input.Value);
            });
            // Both values go into one assertion, so a half-replaced result list in either module
            // fails the test the same way.
            while (DateTime.Now < end)
                Assert.Equal("B|B", finishLynx.GetDataItem("FLHT_FL_NM", null, 2, null) + "|" + hyTek.GetDataItem("FLHT_HT_NM", null, 2, null));
            // Wait rethrows any exception from the writer's ProcessBytes calls, wrapped in an
            // AggregateException.
            writer.Wait();
        }

        [Fact]
        public void DataArrivingAfterThePortClosedIsLeft()
        {
            InputTestCore.Get();
            var input = new FinishLynxInput("");
            // IncPort and DataRcvd are non-public members of TrackAndFieldInputBase, so they are
            // reached by reflection.
            var port = typeof(TrackAndFieldInputBase).GetField("IncPort", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(input);
            // The handler is called with the input's own port and null as its second argument;
            // nothing may reach Results.
            typeof(TrackAndFieldInputBase).GetMethod("DataRcvd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(input, new[] { port, null });
            Assert.Empty(input.Results);
        }

        [Fact]
        public void TheModuleDoesNotLoadUnderAProgramWithoutItsKey()
        {
            InputTestCore.Get();
            var inputs = new Dictionary<string, IDataInput>();
            // Asks the loader for inputs with the name "TrackField"; the module must not appear in
            // the dictionary under that key.
            PluginLoader.GetAllInputs(inputs, new[] { "TrackField" });
            Assert.False(inputs.ContainsKey("TrackField"));
        }
    }
}
