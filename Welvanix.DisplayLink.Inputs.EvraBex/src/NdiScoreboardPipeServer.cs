/*
 * Serves live scoreboard data to one local client over a named pipe, as length-prefixed protobuf
 * messages. A reader thread creates the pipe server and waits for a client. It then sends an API
 * version and reads messages that switch pool/timer pairs on or off or ask it to stop; after a
 * broken or malformed stream it drops the connection and listens again. Two timers poll the core's
 * data items for every active pair: a 95 ms periodic one pushes running clocks, and a
 * self-rearming 250 ms one pushes event, lane, diving, leaderboard and water polo data. The reader
 * thread and both timers share _activePools, and every write goes through SendViaPipe, which locks
 * on the current stream. StartPipeThread must run before anything is sent, and Dispose stops the
 * timers and closes the pipe.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using Welvanix.DisplayLink.CentralCore;
using LanviTia.StreamingScoreboard.CommonNetStd;
using ProtoBuf;

namespace Welvanix.DisplayLink.Inputs.EvraBex
{
    public class NdiScoreboardPipeServer : IDisposable
    {
        /// <summary>
        /// Maps each pool/timer pair to whether the client asked for its data. StartPipeThread adds
        /// every key, all set to false. After that, ProcessMessage only flips existing values and
        /// never adds keys, while both timer callbacks read the map from their own threads.
        /// </summary>
        private Dictionary<PoolAndTimer, bool> _activePools = new Dictionary<PoolAndTimer, bool>();

        /// <summary>
        /// Holds the stream for the current connection. PipeReadThread replaces it on every
        /// connection cycle, so other methods must read it each time rather than keep a reference.
        /// </summary>
        private NamedPipeServerStream _pipeToServer;
        /// <summary>
        /// Passed by ref into PipeReadThread, so it holds the result of the last ProcessMessage
        /// call (true after a quit request).
        /// </summary>
        private bool _needToExit;
        private Timer _runningTimeTimer;

        /// <summary>
        /// One-shot timer. OnLaneDataTimer rearms it after each pass, so lane/event passes never
        /// run at the same time and start 250 ms after the previous one ends.
        /// </summary>
        private Timer _laneDataTimer;

        private DisplayLinkCore _core;

        private Thread _readThread;

        public NdiScoreboardPipeServer()
        {
            // Only fetches the shared core. No pipe, thread or timer exists until StartPipeThread
            // is called.
            _core = DisplayLinkCore.GetDisplayLinkCore();
        }

        /// <summary>
        /// Shared write path for the reader thread (the version message) and both timer callbacks.
        /// The lock keeps their length-prefixed frames from interleaving on the stream. If no
        /// client is connected the message is dropped, and any exception is swallowed so a
        /// disconnect during a pass does not end the timer callback.
        /// </summary>
        private void SendViaPipe(MessageBase message)
        {
            try
            {
                lock (_pipeToServer)
                {
                    if (_pipeToServer?.IsConnected == true)
                    {
                        // Base128 length prefixing matches DeserializeWithLengthPrefix in
                        // PipeReadThread, so both directions use the same framing.
                        Serializer.SerializeWithLengthPrefix(_pipeToServer, message, PrefixStyle.Base128);
                    }
                }
            }
            catch (ObjectDisposedException ode)
            {
            }
            catch (InvalidOperationException ioe)
            {
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Sends the slower-changing data for every active pair: pool event details and 12 lanes
        /// for swimming, the dive, judges and an optional leaderboard for diving, and scores,
        /// exclusions and timeouts for water polo. Aquatic pools come first, then multisport pools.
        /// </summary>
        private void OnLaneDataTimer(object state)
        {
            try
            {
                // Disarms the timer for the length of the pass. If the timer has already been
                // disposed by Dispose, the pass is skipped entirely.
                _laneDataTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            catch (ObjectDisposedException ode)
            {
                return;
            }

            var sw = System.Diagnostics.Stopwatch.StartNew();

            try
            {
                // The filter relies on enum order: only pairs that are active and lie between
                // Aquatics1 and Aquatics4 inclusive are taken. ToList makes the loop run over a
                // copy rather than over the live dictionary.
                foreach (var pool in _activePools.Where(x=>x.Value && x.Key.PoolIdentifier >= PoolIdentifier.Aquatics1 && x.Key.PoolIdentifier <= PoolIdentifier.Aquatics4).ToList())
                {
                    // Aquatic pools pass the raw enum value as the pool number, unlike the
                    // multisport loop below, which rebases it.
                    var poolId = (int) pool.Key.PoolIdentifier;
                    // The core's timer argument is zero-based, while keys use 1 to 4, so
                    // TimerNumber 1 reads timer 0 and TimerNumber 4 reads timer 3.
                    var timer = pool.Key.TimerNumber - 1;
                    // This value picks the branch. Any other value, including null or empty, sends
                    // nothing for this pair in this pass.
                    var hiddenSport = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_SW_HIDDEN_SPORT", poolId, null, timer);

                    if (hiddenSport == "Swimming")
                    {
                        var swimmingDataMessage = new SwimmingDataMessage()
                        {
                            PoolId = pool.Key.PoolIdentifier,
                            TimerNumber = pool.Key.TimerNumber,
                            MeetTitle = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "MM_SW_MT", poolId, null, timer),
                            EventTitle = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "MM_SW_ET", poolId, null, timer),
                            EventNumber = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_SW_EV", poolId, null, timer),
                            HeatNumber = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_SW_HT", poolId, null, timer),
                        };

                        // The event-level message is sent before the 12 lane messages for the same
                        // pool and timer.
                        SendViaPipe(swimmingDataMessage);

                        for (int lane = 1; lane <= 12; lane++)
                        {
                            // Lanes 1 to 10 read the data item at the same index, while lanes 11
                            // and 12 read indices 23 and 24 (lane + 12).
                            var laneIndex = lane <= 10 ? lane : lane + 12;
                            // RealLaneNumber is the loop number, while every data item is read at
                            // laneIndex. IsFinishArmed is true only for the exact string "A", and
                            // IsShowingSplit only for "N"; any other value, including null, gives
                            // false.
                            var laneDataMessage = new LaneDataMessage()
                            {
                                PoolId = pool.Key.PoolIdentifier,
                                TimerNumber = pool.Key.TimerNumber,
                                RealLaneNumber = lane,
                                DisplayLaneNumber = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_SW_LN", poolId, laneIndex, timer),
                                Place = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_SW_PL", poolId, laneIndex, timer),
                                Time = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_SW_HIDDEN_TM", poolId, laneIndex, timer),
                                SplitTime = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_SW_SPL", poolId, laneIndex, timer),
                                LastName = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "MM_SW_HIDDEN_LNM", poolId, laneIndex, timer),
                                FirstName = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "MM_SW_HIDDEN_FNM", poolId, laneIndex, timer),
                                Team = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "MM_SW_AF", poolId, laneIndex, timer),
                                IsFinishArmed = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_SW_HIDDEN_FARM", poolId, laneIndex, timer) == "A",
                                IsShowingSplit = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_SW_HIDDEN_UNIV", poolId, laneIndex, timer) == "N",
                                LengthsCompleted = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_SW_LANE_LENGTHS", poolId, laneIndex, timer),
                            };

                            SendViaPipe(laneDataMessage);
                        }
                    }
                    else if (hiddenSport == "Diving")
                    {
                        var divingDataMessage = new DivingDataMessage()
                        {
                            PoolId = pool.Key.PoolIdentifier,
                            TimerNumber = pool.Key.TimerNumber,
                            TotalDivers = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_TDIV", poolId, null, timer),
                            CurrentRound = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_RND", poolId, null, timer),
                            TotalRounds = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_TRND", poolId, null, timer),
                            EventTitle = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "MM_DV_ET", poolId, null, timer),
                            EventTitleShort = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "MM_DV_ETS", poolId, null, timer),
                            DiveNumber = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_DNP", poolId, null, timer),
                            DegreeOfDifficulty = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_DD", poolId, null, timer),
                            CurrentDiverTotal = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_CDT", poolId, null, timer),
                            DiveDescription = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_DL", poolId, null, timer),
                            DiveDescriptionShort = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_DS", poolId, null, timer),
                            AwardToOvertakeLeader = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_OS", poolId, null, timer),
                            PointsToOvertakeLeader = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_OP", poolId, null, timer),
                            CurrentDiverScore = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_AWD", poolId, null, timer),
                            IsScoreData = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_HIDDEN_SHOW_SCORES", poolId, null, timer) == "True",
                            IsPresentationData = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_HIDDEN_SHOW_PRES", poolId, null, timer) == "True",
                            CurrentDiverNumber = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_CDN", poolId, null, timer),
                            CurrentDiverTeam = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "MM_DV_AF", poolId, null, timer),
                            CurrentDiverName = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "MM_DV_NM", poolId, null, timer),
                            CurrentRank = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_HIDDEN_CRNK", poolId, null, timer),
                            PreviousRoundRank = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_HIDDEN_LRNK", poolId, null, timer),
                            PreviousRound = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_HIDDEN_PRND", poolId, null, timer),
                        };

                        // Each builder collects 11 comma-separated entries, one per judge, in
                        // judge order.
                        StringBuilder sbJudgeScores = new StringBuilder();
                        StringBuilder sbJudgeCasts = new StringBuilder();

                        var judgeIndex = 1;
                        while (judgeIndex <= 11)
                        {
                            // Judges 1 to 9 read the index of the same number, while judges 10 and
                            // 11 read indices 27 and 28 (judgeIndex + 17).
                            var actualDisplayedJudgeIndex = judgeIndex < 10 ? judgeIndex : judgeIndex + 17;
                            sbJudgeScores.AppendFormat("{0},", _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_JA", poolId, actualDisplayedJudgeIndex, timer));
                            // Writes "True" when the item equals "none" ignoring case and "False"
                            // otherwise. The invariant culture keeps the text the same on any
                            // machine locale.
                            sbJudgeCasts.AppendFormat("{0},", string.Equals(_core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DV_CAST", poolId, actualDisplayedJudgeIndex, timer), "none", StringComparison.OrdinalIgnoreCase).ToString(CultureInfo.InvariantCulture));
                            judgeIndex++;
                        }

                        // TrimEnd removes every trailing comma, not just the last. If judges 10
                        // and 11 return empty strings, "…,8.0,,," becomes "…,8.0" with 9 entries.
                        // The cast-out string never shrinks this way, since each of its entries is
                        // "True" or "False".
                        divingDataMessage.JudgesAwards = sbJudgeScores.ToString().TrimEnd(',');
                        divingDataMessage.JudgesCastOut = sbJudgeCasts.ToString().TrimEnd(',');

                        SendViaPipe(divingDataMessage);

                        // No leaderboard messages at all are sent unless the count parses as an
                        // integer. A count of 0 or below still sends the header and footer with no
                        // rows between them.
                        if (int.TryParse(_core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DR_HIDDEN_LBC", poolId, null, timer), out var count))
                        {
                            // Let's not overload the communication channel.
                            count = Math.Min(count, 100);

                            // Send a leaderboard header with a -1 Rank
                            SendViaPipe(new LeaderboardMessage
                                        {
                                            Rank = "-1",
                                            PoolId = pool.Key.PoolIdentifier,
                                            TimerNumber = pool.Key.TimerNumber
                                        });

                            // Rows are read at 1-based indices 1..count, so with a count of 250
                            // only rows 1 to 100 go out.
                            for (int index = 1; index <= count; index++)
                            {
                                var leaderBoardMessage = new LeaderboardMessage()
                                {
                                    PoolId = pool.Key.PoolIdentifier,
                                    TimerNumber = pool.Key.TimerNumber,
                                    Rank = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DR_HIDDEN_R", poolId, index, timer),
                                    LastName = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DR_HIDDEN_LN", poolId, index, timer),
                                    FirstName = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DR_HIDDEN_FN", poolId, index, timer),
                                    Age = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DR_HIDDEN_C", poolId, index, timer),
                                    Team = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DR_HIDDEN_TM", poolId, index, timer),
                                    TimeOrScore = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_DR_HIDDEN_SC", poolId, index, timer),
                                };

                                SendViaPipe(leaderBoardMessage);
                            }
                            
                            // Send a leaderboard footer with 999
                            SendViaPipe(new LeaderboardMessage
                                        {
                                            Rank = "999",
                                            PoolId = pool.Key.PoolIdentifier,
                                            TimerNumber = pool.Key.TimerNumber
                                        });
                        }
                    }
                    else if (hiddenSport == "WaterPolo")
                    {
                        // The aquatic water polo message gets only scores, exclusion players, full
                        // timeouts and team names. Period and partial timeouts stay at their
                        // defaults here; only the multisport branch sets them.
                        var wpDataMessage = new WaterPoloDataMessage()
                        {
                            PoolId = pool.Key.PoolIdentifier,
                            TimerNumber = pool.Key.TimerNumber,
                        };

                        wpDataMessage.HomeScore = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_SB", poolId, null, timer);
                        wpDataMessage.GuestScore = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_SW", poolId, null, timer);

                        wpDataMessage.HomeExclusionPlayerA = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_BPA", poolId, null, timer);
                        wpDataMessage.HomeExclusionPlayerB = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_BPB", poolId, null, timer);
                        wpDataMessage.HomeExclusionPlayerC = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_BPC", poolId, null, timer);

                        wpDataMessage.GuestExclusionPlayerA = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_WPA", poolId, null, timer);
                        wpDataMessage.GuestExclusionPlayerB = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_WPB", poolId, null, timer);
                        wpDataMessage.GuestExclusionPlayerC = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_WPC", poolId, null, timer);

                        wpDataMessage.HomeFullTimeouts = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_TOB", poolId, null, timer);
                        wpDataMessage.GuestFullTimeouts = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_TOW", poolId, null, timer);

                        wpDataMessage.HomeTeamName = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "MM_WP_BAF", poolId, null, timer);
                        wpDataMessage.GuestTeamName = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "MM_WP_WAF", poolId, null, timer);

                        SendViaPipe(wpDataMessage);
                    }
                }

                // Now do the multisport timer
                foreach (var pool in _activePools.Where(x => x.Value && x.Key.PoolIdentifier >= PoolIdentifier.MultiSport1 && x.Key.PoolIdentifier <= PoolIdentifier.MultiSport5).ToList())
                { 
                    // Multisport pools are rebased to 1: MultiSport1 becomes 1 and MultiSport3 becomes 3.
                    var poolId = (int?)(pool.Key.PoolIdentifier - PoolIdentifier.MultiSport1 + 1);
                    var timer = pool.Key.TimerNumber - 1;
                    // Multisport pairs read a different data class with its own sport key, and
                    // only water polo is sent for them.
                    var hiddenSport = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_HIDDEN_SPORT", poolId, null, timer);

                    if (hiddenSport == "WaterPolo")
                    {
                        var wpDataMessage = new WaterPoloDataMessage()
                        {
                            PoolId = pool.Key.PoolIdentifier,
                            TimerNumber = pool.Key.TimerNumber
                        };

                        // Fields are read in turn, each with its own call to the core, so one
                        // message can mix values from slightly different moments.
                        wpDataMessage.Period = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_Period", poolId, null, timer);
                        wpDataMessage.HomeScore = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_HomeScore", poolId, null, timer);
                        wpDataMessage.GuestScore = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_GuestScore", poolId, null, timer);
                        wpDataMessage.HomeExclusionPlayerA = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_HomeExclAPlayer", poolId, null, timer);
                        wpDataMessage.HomeExclusionPlayerB = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_HomeExclBPlayer", poolId, null, timer);
                        wpDataMessage.HomeExclusionPlayerC = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_HomeExclCPlayer", poolId, null, timer);
                        wpDataMessage.GuestExclusionPlayerA = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_GuestExclAPlayer", poolId, null, timer);
                        wpDataMessage.GuestExclusionPlayerB = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_GuestExclBPlayer", poolId, null, timer);
                        wpDataMessage.GuestExclusionPlayerC = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_GuestExclCPlayer", poolId, null, timer);

                        wpDataMessage.HomeFullTimeouts = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_HomeTOL", poolId, null, timer);
                        wpDataMessage.GuestFullTimeouts = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_GuestTOL", poolId, null, timer);
                        wpDataMessage.HomePartialTimeouts = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_HomePTOL", poolId, null, timer);
                        wpDataMessage.GuestPartialTimeouts = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_GuestPTOL", poolId, null, timer);

                        wpDataMessage.HomeTeamName = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSG_WP_HomeTeamName", poolId, null, timer);
                        wpDataMessage.GuestTeamName = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSG_WP_GuestTeamName", poolId, null, timer);

                        SendViaPipe(wpDataMessage);
                    }
                }
            }
            catch (InvalidOperationException e)
            {
                // An InvalidOperationException anywhere in either loop is written to the console
                // and ends the pass early. The timer is still rearmed below, so the next pass
                // starts normally.
                Console.WriteLine(e);
            }

            sw.Stop();

            try
            {
                // A period of -1 ms makes this a one-shot timer that fires 250 ms after the pass
                // ends. If Dispose has already disposed the timer, the exception is ignored and no
                // more passes run.
                _laneDataTimer.Change(new TimeSpan(0, 0, 0, 0, 250), new TimeSpan(0, 0, 0, 0, -1));
            }
            catch (ObjectDisposedException ode)
            {
            }
        }

        public void StartPipeThread()
        {
            // Passing the field by ref lets ProcessMessage results, assigned inside
            // PipeReadThread, be stored directly in _needToExit.
            _readThread = new Thread(() =>
                                        {
                                            PipeReadThread(ref _needToExit);
                                        });
            _readThread.Start();

            // Fires first after 5 seconds, then every 95 ms. Unlike the lane timer it is never
            // disarmed during a pass.
            _runningTimeTimer = new Timer(OnRunningTimeTimerRefresh, null, new TimeSpan(0, 0, 0, 5, 0), new TimeSpan(0, 0, 0, 0, 95));
            _laneDataTimer = new Timer(OnLaneDataTimer, null, new TimeSpan(0, 0, 0, 0, 250), new TimeSpan(0, 0, 0, 0, -1));

            // Every pool except None gets timers 1-4, and all start inactive. Only an
            // ActivatePoolMessage from the client turns a pair on.
            foreach (PoolIdentifier pi in Enum.GetValues(typeof(PoolIdentifier)))
            {
                if (pi == PoolIdentifier.None)
                    continue;

                for (int i = 1; i <= 4; i++)
                {
                    // Dictionary.Add throws on a key that already exists, so a second call to
                    // StartPipeThread fails here.
                    _activePools.Add(new PoolAndTimer(pi, i), false);
                }
            }
        }

        /// <summary>
        /// Sends the fast-changing clocks for every active pair: the running time for aquatic
        /// swimming, and game, shot, timeout and exclusion times for water polo. Diving pairs and
        /// any other sport produce nothing here.
        /// </summary>
        private void OnRunningTimeTimerRefresh(object state)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();

            try
            {
                foreach (var pool in _activePools.Where(x => x.Value && x.Key.PoolIdentifier >= PoolIdentifier.Aquatics1 && x.Key.PoolIdentifier <= PoolIdentifier.Aquatics4).ToList())
                {
                    var poolId = (int?) pool.Key.PoolIdentifier;
                    var timer = pool.Key.TimerNumber - 1;
                    var hiddenSport = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_SW_HIDDEN_SPORT", poolId, null, timer);

                    if (hiddenSport == "Swimming")
                    {
                        // The running time is read with index 0, where every other pool-level item
                        // in this file passes null.
                        var time = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_SW_RUN", poolId, 0, timer);
                        var message = new RunningTimeMessage()
                        {
                            PoolId = pool.Key.PoolIdentifier,
                            TimerNumber = pool.Key.TimerNumber,
                            RunningTime = time
                        };

                        SendViaPipe(message);
                    }
                    else if (hiddenSport == "WaterPolo")
                    {
                        // The aquatic path never sets TimeoutState; only the multisport branch
                        // below fills it.
                        var millisecondGameTime = new WaterPoloTimesMessage()
                        {
                            PoolId = pool.Key.PoolIdentifier,
                            TimerNumber = pool.Key.TimerNumber,
                        };

                        millisecondGameTime.GameTime = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_GT", poolId, null, timer);
                        millisecondGameTime.ShotTime = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_ST", poolId, null, timer);
                        millisecondGameTime.TimeoutTime = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_TOT", poolId, null, timer);

                        millisecondGameTime.HomeExclusionTimeA = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_BTA", poolId, null, timer);
                        millisecondGameTime.HomeExclusionTimeB = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_BTB", poolId, null, timer);
                        millisecondGameTime.HomeExclusionTimeC = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_BTC", poolId, null, timer);

                        millisecondGameTime.GuestExclusionTimeA = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_WTA", poolId, null, timer);
                        millisecondGameTime.GuestExclusionTimeB = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_WTB", poolId, null, timer);
                        millisecondGameTime.GuestExclusionTimeC = _core.GetDataItemFromClass("WELVANIX Aquatic Sports", "SCBD_WP_WTC", poolId, null, timer);

                        SendViaPipe(millisecondGameTime);
                    }
                }

                // Now do the multisport timer
                foreach (var pool in _activePools.Where(x => x.Value && x.Key.PoolIdentifier >= PoolIdentifier.MultiSport1 && x.Key.PoolIdentifier <= PoolIdentifier.MultiSport5).ToList())
                {
                    // Uses the same rebasing as the lane pass: MultiSport2 reads pool 2 of the
                    // multisport class.
                    var poolId = (int?)(pool.Key.PoolIdentifier - PoolIdentifier.MultiSport1 + 1);
                    var timer = pool.Key.TimerNumber - 1;
                    var hiddenSport = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_HIDDEN_SPORT", poolId, null, timer);

                    if (hiddenSport == "WaterPolo")
                    {
                        var millisecondGameTime = new WaterPoloTimesMessage()
                        {
                            PoolId = pool.Key.PoolIdentifier,
                            TimerNumber = pool.Key.TimerNumber,
                        };

                        millisecondGameTime.GameTime = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_GameTime", poolId, null, timer);
                        millisecondGameTime.ShotTime = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_ShotTime", poolId, null, timer);
                        millisecondGameTime.TimeoutTime = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_TimeOutTime", poolId, null, timer);

                        millisecondGameTime.HomeExclusionTimeA = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_HomeExclATime", poolId, null, timer);
                        millisecondGameTime.HomeExclusionTimeB = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_HomeExclBTime", poolId, null, timer);
                        millisecondGameTime.HomeExclusionTimeC = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_HomeExclCTime", poolId, null, timer);
                        millisecondGameTime.GuestExclusionTimeA = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_GuestExclATime", poolId, null, timer);
                        millisecondGameTime.GuestExclusionTimeB = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_GuestExclBTime", poolId, null, timer);
                        millisecondGameTime.GuestExclusionTimeC = _core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_GuestExclCTime", poolId, null, timer);

                        // Home takes priority. When both home and guest timeout times are
                        // non-blank the state is "Home", and when both are blank TimeoutState is
                        // left unset.
                        if (!string.IsNullOrWhiteSpace(_core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_HomeTimeoutTime", poolId, null, timer)))
                        {
                            millisecondGameTime.TimeoutState = "Home";
                        }
                        else if (!string.IsNullOrWhiteSpace(_core.GetDataItemFromClass("WELVANIX MultiSport", "MSD_WP_GuestTimeoutTime", poolId, null, timer)))
                        {
                            millisecondGameTime.TimeoutState = "Guest";
                        }

                        SendViaPipe(millisecondGameTime);
                    }
                }
            }
            catch (InvalidOperationException e)
            {
                Console.WriteLine(e);
            }

            sw.Stop();
        }

        /// <summary>
        /// Runs one connection at a time on its own thread. Each cycle creates the server stream,
        /// blocks until a client connects, then reads messages until the stream fails or ends, and
        /// then closes the stream and starts the next cycle. It leaves the loop when a connect wait
        /// fails, after a quit, or when a read finds the stream disposed.
        /// </summary>
        private void PipeReadThread(ref bool shouldExit)
        {
            // _closing is checked only here, so a thread blocked in WaitForConnection or in a read
            // leaves only when Dispose closing the stream makes that call throw.
            while (!_closing)
            {
                try
                {
                    // Allows one server instance in message mode. A new stream is created for
                    // every client, since the previous one is disposed at the end of each cycle.
                    _pipeToServer = new NamedPipeServerStream("LanviTia.StreamingScoreboard.DLPipe",
                                                              PipeDirection.InOut,
                                                              1,
                                                              PipeTransmissionMode.Message,
                                                              PipeOptions.Asynchronous);
                }
                catch (IOException)
                {
                    // An IOException while creating the stream (for example, if the instance
                    // cannot be made) is retried every 500 ms.
                    Thread.Sleep(500);
                    continue;
                }

                try
                {
                    _pipeToServer.WaitForConnection();
                }
                catch
                {
                    // Any failure while waiting, including the stream being closed by Dispose,
                    // ends the thread rather than retrying.
                    break;
                }

                // now tell the client our version.
                SendViaPipe(new ApiVersionNumberMessage() {VersionNumber = "7"});

                // Reads stop at the first failure: malformed protobuf, a truncated frame or a null
                // message all drop this client and lead back to listening.
                while (true)
                {
                    MessageBase message;
                    try
                    {
                        // Blocks until a full length-prefixed frame arrives, using the same
                        // Base128 framing that SendViaPipe writes.
                        message = Serializer.DeserializeWithLengthPrefix<MessageBase>(_pipeToServer, PrefixStyle.Base128);
                    }
                    catch (ObjectDisposedException ode)
                    {
                        // A disposed stream means Dispose ran, so the thread ends at once without
                        // reaching the close calls below.
                        return;
                    }
                    catch (ProtoException pe)
                    {
                        break;
                    }
                    catch (EndOfStreamException eose)
                    {
                        // protobuf-net throws this for a frame cut short by a client that went away:
                        // the same case.
                        break;
                    }

                    if (message == null)
                        break;

                    // Each message overwrites the flag, and it is checked only after this loop
                    // ends. So a quit takes effect only if no later message resets it before the
                    // stream breaks.
                    shouldExit = ProcessMessage(message);
                }

                // On quit the thread ends without closing this stream; Dispose is what closes it.
                if (shouldExit)
                {
                    break;
                }

                // Releases this connection's stream before the next cycle replaces the field with
                // a new one.
                _pipeToServer.Close();
                _pipeToServer.Dispose();
            }
        }

        /// <summary>
        /// Null-safe, so it reads false before the first stream exists.
        /// </summary>
        internal bool IsConnected
        {
            get { return _pipeToServer?.IsConnected == true; }
        }

        /// <summary>
        /// Set by Dispose and read by the reader loop on another thread.
        /// </summary>
        private bool _closing = false;

        /// <summary>
        /// Returns true only for a quit request. Activation messages are checked first, so an
        /// ActivatePoolMessage whose Data is "quit" still only changes activation.
        /// </summary>
        private bool ProcessMessage(MessageBase message)
        {
            if (message is ActivatePoolMessage apm)
            {
                var key = new PoolAndTimer(apm.PoolId, apm.TimerNumber);

                // Keys are matched by PoolAndTimer's own equality. A pair that StartPipeThread
                // never added, such as pool None or timer 5, is ignored rather than added.
                if (_activePools.ContainsKey(key))
                {
                    _activePools[key] = apm.IsActive;
                }
            }
            else if (string.Equals(message.Data, "quit", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            else
            {
                // Any other message's Data is written to the console, with null printed as an
                // empty line.
                Console.WriteLine(message.Data ?? "");
            }

            return false;
        }

        /// <summary>
        /// Steps run in order: mark closing, close the pipe to wake the reader thread, stop the
        /// clock timer, wait 300 ms, then dispose the lane timer. A lane pass that meets the
        /// disposed timer at either Change call stops there through its ObjectDisposedException
        /// handlers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _closing = true;
                // Closing the current stream makes a pending WaitForConnection or read throw,
                // which is how the reader thread leaves its loop.
                _pipeToServer?.Close();
                _pipeToServer?.Dispose();
                _runningTimeTimer?.Dispose();

                Thread.Sleep(300);
                _laneDataTimer?.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Standard dispose pattern: Dispose(true) runs the cleanup above and finalization is
            // suppressed for this instance.
            GC.SuppressFinalize(this);
        }
    }
}
