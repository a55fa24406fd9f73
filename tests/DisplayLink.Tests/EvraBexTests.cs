/*
 * Tests the scoreboard pipe server's message handling and data passes without a real client. The
 * constructor swaps two boards into the core's InputModules and keeps what was there for Dispose
 * to restore. It stops the server's own thread and timers and hands the server a connected pipe
 * whose client end the tests read. Private fields and methods are reached by reflection through
 * Set and Call. Pass runs one timer callback directly, then reads length-prefixed protobuf
 * messages up to an end mark, so each test sees exactly what one pass wrote.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Threading;
using LanviTia.StreamingScoreboard.CommonNetStd;
using ProtoBuf;
using WeifenLuo.WinFormsUI.Docking;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Inputs.EvraBex;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Xunit;

namespace DisplayLink.Tests
{
    /// <summary>
    /// The pipe server behind its pipe: Mono refuses the message-mode pipe the server makes, so the
    /// tests hand it a byte-mode pipe with a reader at the other end and run its passes themselves.
    /// </summary>
    [Collection("Input modules")]
    public class EvraBexTests : IDisposable
    {
        /// <summary>A scoreboard module that answers code|index, or the value set for the code.</summary>
        sealed class Board : IDataInput
        {
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
            public Dictionary<string, TemplateDataItem> ItemList { get; } = new Dictionary<string, TemplateDataItem>();
            public List<string> OptionPanelList => new List<string>();
            public List<string> WindowList => new List<string>();
            public string Authenticate(string hostAuth) => string.Empty;
            public TemplateDataFormat? GetDataFormat(string code) => null;
            /// <summary>
            /// Unless a value is set, the answer is "code|index", so assertions show which code and
            /// which index the server asked for; a null index leaves nothing after the bar.
            /// </summary>
            public string GetDataItem(string code, int? source, int? index, int? repeatOffset, string options) => Values.TryGetValue(code, out var v) ? v : code + "|" + index;
            public Bitmap GetDataItemBMP(string code, int? source, int? index, int? repeatOffset, string options) => null;
            public string GetDataItemDefault(string code, int? source, int? index, int? repeatOffset, string options) => string.Empty;
            public string GetItemDescription(string code) => string.Empty;
            public Bitmap GetModuleIcon(string module) => null;
            public Welvanix.DisplayLink.Interfaces.Inputs.OptionPanel GetOptionPanel(string optionPanel) => null;
            public void LoadDataFromDisk() { }
            public void SaveDataToDisk() { }
            public void ShowWindow(string winToShow, DockPanel dockPanel) { }
        }

        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        readonly DisplayLinkCore core = InputTestCore.Get();
        readonly Board aquatics = new Board(), multiSport = new Board();
        /// <summary>
        /// Holds the modules found under the two keys before the swap, with null where none
        /// existed, so Dispose can restore or remove each entry.
        /// </summary>
        readonly Dictionary<string, IDataInput> replaced = new Dictionary<string, IDataInput> { { "WELVANIX Aquatic Sports", null }, { "WELVANIX MultiSport", null } };
        readonly NdiScoreboardPipeServer server = new NdiScoreboardPipeServer();
        readonly NamedPipeServerStream pipe;
        readonly NamedPipeClientStream reader;

        public EvraBexTests()
        {
            // The keys are copied first because assigning through the dictionary while enumerating
            // its Keys would throw.
            foreach (var key in replaced.Keys.ToList())
                replaced[key] = core.InputModules.TryGetValue(key, out var module) ? module : null;
            core.InputModules["WELVANIX Aquatic Sports"] = aquatics;
            core.InputModules["WELVANIX MultiSport"] = multiSport;
            // The read thread ends at once, leaving the pool table and the timers StartPipeThread sets up.
            Set("_closing", true);
            server.StartPipeThread();
            // StartPipeThread's timers are disposed and replaced by Timers built without a
            // schedule, which never fire, so a pass runs only when a test calls it.
            foreach (var timer in new[] { "_runningTimeTimer", "_laneDataTimer" })
            {
                ((Timer)typeof(NdiScoreboardPipeServer).GetField(timer, Private).GetValue(server)).Dispose();
                Set(timer, new Timer(_ => { }));
            }
            // A fresh name per test instance keeps pipes from different tests apart.
            var name = "EvraBexTests." + Guid.NewGuid().ToString("N");
            pipe = new NamedPipeServerStream(name, PipeDirection.InOut, 1, PipeTransmissionMode.Byte);
            reader = new NamedPipeClientStream(".", name, PipeDirection.InOut);
            // WaitForConnection blocks, so it runs on its own thread while this thread connects
            // the client with a 5-second limit. Join makes sure the server end is connected before
            // the server is given it.
            var connect = new Thread(() => pipe.WaitForConnection());
            connect.Start();
            reader.Connect(5000);
            connect.Join();
            Set("_pipeToServer", pipe);
        }

        public void Dispose()
        {
            foreach (var module in replaced)
            {
                if (module.Value == null)
                    core.InputModules.Remove(module.Key);
                else
                    core.InputModules[module.Key] = module.Value;
            }
            reader.Dispose();
            pipe.Dispose();
        }

        void Set(string field, object value) => typeof(NdiScoreboardPipeServer).GetField(field, Private).SetValue(server, value);

        object Call(string method, params object[] args) => typeof(NdiScoreboardPipeServer).GetMethod(method, Private).Invoke(server, args);

        /// <summary>
        /// Sends an activation for the pool and timer, and returns ProcessMessage's result, which
        /// is true only when the message ends the server.
        /// </summary>
        bool Activate(PoolIdentifier pool, int timer) => (bool)Call("ProcessMessage", new ActivatePoolMessage(pool, timer, true));

        /// <summary>Runs a pass, then reads what reached the pipe up to an end mark the test sends after it.</summary>
        List<MessageBase> Pass(string method)
        {
            // The timer callback's state argument is passed as null.
            Call(method, new object[] { null });
            Call("SendViaPipe", new RunningTimeMessage { Data = "end" });
            var messages = new List<MessageBase>();
            // Reads with the same Base128 length prefix, stopping at the end mark or when nothing
            // more can be read.
            for (var message = Serializer.DeserializeWithLengthPrefix<MessageBase>(reader, PrefixStyle.Base128); message != null && message.Data != "end"; message = Serializer.DeserializeWithLengthPrefix<MessageBase>(reader, PrefixStyle.Base128))
                messages.Add(message);
            return messages;
        }

        [Fact]
        public void TheCoreLoadsTheConnectorUnderItsButtonSettingsName()
        {
            var inputs = new Dictionary<string, IDataInput>();
            PluginLoader.GetAllInputs(inputs, new string[0]);
            using (var connector = Assert.IsType<CTStreamConnectorInput>(inputs["CTStream Connector"]))
                Assert.Equal(new[] { "CTStream Connector" }, connector.WindowList);
        }

        [Fact]
        public void ActivatePoolTurnsAKnownPairOnAndIgnoresOthers()
        {
            // Activation does not end the server.
            Assert.False(Activate(PoolIdentifier.Aquatics2, 3));
            // The None pool and timer 5 are ignored. Only Aquatics2 with timer 3 stays on in the
            // table, which holds 36 pairs in all.
            Activate(PoolIdentifier.None, 1);
            Activate(PoolIdentifier.Aquatics1, 5);
            var pools = (Dictionary<PoolAndTimer, bool>)typeof(NdiScoreboardPipeServer).GetField("_activePools", Private).GetValue(server);
            Assert.Equal(new[] { new PoolAndTimer(PoolIdentifier.Aquatics2, 3) }, pools.Where(p => p.Value).Select(p => p.Key));
            Assert.Equal(9 * 4, pools.Count);
        }

        [Theory]
        [InlineData("quit", true)]
        [InlineData("QUIT", true)]
        [InlineData("hello", false)]
        public void QuitEndsTheServer(string data, bool ends)
        {
            // The quit check ignores case; any other text leaves the server running.
            Assert.Equal(ends, (bool)Call("ProcessMessage", new RunningTimeMessage { Data = data }));
        }

        [Fact]
        public void SwimmingPassSendsSwimmingDataThenTwelveLanes()
        {
            // The board's sport value decides which data the pass sends for the active pool.
            aquatics.Values["SCBD_SW_HIDDEN_SPORT"] = "Swimming";
            aquatics.Values["SCBD_SW_HIDDEN_FARM"] = "A";
            Activate(PoolIdentifier.Aquatics2, 1);
            var messages = Pass("OnLaneDataTimer");
            // One SwimmingDataMessage followed by one LaneDataMessage per lane, for lanes 1 to 12.
            Assert.Equal(13, messages.Count);
            var swimming = Assert.IsType<SwimmingDataMessage>(messages[0]);
            Assert.Equal(new object[] { PoolIdentifier.Aquatics2, 1, "MM_SW_MT|", "SCBD_SW_EV|" }, new object[] { swimming.PoolId, swimming.TimerNumber, swimming.MeetTitle, swimming.EventNumber });
            var lanes = messages.Skip(1).Select(m => Assert.IsType<LaneDataMessage>(m)).ToList();
            Assert.Equal(Enumerable.Range(1, 12), lanes.Select(l => l.RealLaneNumber));
            // Place for lane 11 is asked with index 23, while LastName for lane 3 uses index 3, so
            // the codes do not share one indexing rule.
            Assert.Equal("SCBD_SW_PL|23", lanes[10].Place);
            Assert.Equal("MM_SW_HIDDEN_LNM|3", lanes[2].LastName);
            Assert.True(lanes[0].IsFinishArmed);
        }

        [Fact]
        public void DivingPassSendsDivingDataAndAFramedLeaderboard()
        {
            aquatics.Values["SCBD_SW_HIDDEN_SPORT"] = "Diving";
            // With a leaderboard count of 2, the pass sends two ranked rows framed by rows with
            // ranks -1 and 999.
            aquatics.Values["SCBD_DR_HIDDEN_LBC"] = "2";
            Activate(PoolIdentifier.Aquatics1, 2);
            var messages = Pass("OnLaneDataTimer");
            var diving = Assert.IsType<DivingDataMessage>(messages[0]);
            Assert.Equal("SCBD_DV_DD|", diving.DegreeOfDifficulty);
            // JudgesAwards joins many indexed values, starting at index 1 and reaching at least
            // 27.
            Assert.StartsWith("SCBD_DV_JA|1,", diving.JudgesAwards);
            Assert.Contains("SCBD_DV_JA|27", diving.JudgesAwards);
            Assert.Equal(new[] { "-1", "SCBD_DR_HIDDEN_R|1", "SCBD_DR_HIDDEN_R|2", "999" }, messages.Skip(1).Select(m => Assert.IsType<LeaderboardMessage>(m).Rank));
        }

        [Fact]
        public void WaterPoloPassesSendWaterPoloDataForAquaticAndMultiSportPools()
        {
            aquatics.Values["SCBD_SW_HIDDEN_SPORT"] = "WaterPolo";
            multiSport.Values["MSD_HIDDEN_SPORT"] = "WaterPolo";
            Activate(PoolIdentifier.Aquatics1, 1);
            Activate(PoolIdentifier.MultiSport2, 1);
            var messages = Pass("OnLaneDataTimer");
            // One water polo message per active pool. The MultiSport pool reads its codes from the
            // multiSport board.
            Assert.Equal(2, messages.Count);
            Assert.Equal("SCBD_WP_SB|", Assert.IsType<WaterPoloDataMessage>(messages[0]).HomeScore);
            var multi = Assert.IsType<WaterPoloDataMessage>(messages[1]);
            Assert.Equal(new object[] { PoolIdentifier.MultiSport2, "MSD_WP_Period|", "MSG_WP_GuestTeamName|" }, new object[] { multi.PoolId, multi.Period, multi.GuestTeamName });
        }

        [Fact]
        public void RunningTimePassSendsRunningTime()
        {
            aquatics.Values["SCBD_SW_HIDDEN_SPORT"] = "Swimming";
            aquatics.Values["SCBD_SW_RUN"] = "1:02.3";
            Activate(PoolIdentifier.Aquatics4, 4);
            // A running-time pass sends exactly one message carrying the board's running-time
            // value with its pool and timer.
            var time = Assert.IsType<RunningTimeMessage>(Assert.Single(Pass("OnRunningTimeTimerRefresh")));
            Assert.Equal(new object[] { PoolIdentifier.Aquatics4, 4, "1:02.3" }, new object[] { time.PoolId, time.TimerNumber, time.RunningTime });
        }
    }
}
