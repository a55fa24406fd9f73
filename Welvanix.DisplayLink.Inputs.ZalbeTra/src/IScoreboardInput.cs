namespace Welvanix.DisplayLink.Inputs.ZalbeTra {
    using System;
    using System.Collections.Generic;
    using Interfaces.DataInput;

    /// <summary>
    /// The sport a pool's console is running, as detected from its board. Pipe clients compare
    /// the names as text.
    /// </summary>
    public enum Sport {
        SportLoader,
        Swimming,
        Diving,
        WaterPolo
    }

    /// <summary>
    /// A console decoder that serves up to four pools: its port, the board state per pool and
    /// the data items read from the board images.
    /// </summary>
    internal interface IScoreboardInput : IDisposable {
        List<Sport> CurrentSport { get; set; }
        string ScoreboardType { get; }
        bool PortOpened { get; }
        bool ReceivingData { get; }
        bool PortOpen { get; }
        int TimerNumber { get; set; }
        bool ManualEventHeatSelection { get; set; }
        int ManualEventNumber { get; set; }
        int ManualHeatNumber { get; set; }
        List<int> CurrentEventNumber { get; }
        List<int> CurrentHeatNumber { get; }
        List<bool> ShowingDiverPresentation { get; set; }
        List<bool> ShowingDiverScores { get; set; }

        void InitSettings();
        bool OpenPort();
        bool ClosePort();
        bool DecPointLit(int poolNumber, int module, int digit);
        bool ResetDotsLit(int poolNumber);
        string GetDataItem(int sourceToUse, string code, int? index, string options, int? repeatOffset, TemplateDataItem tdi);

        event EventHandler<EventHeatChangeEventArgs> EventChange;
        event EventHandler<EventHeatChangeEventArgs> HeatChange;
        event EventHandler<ScoreboardEventArgs> ScoreboardReset;
        event EventHandler<ScoreboardEventArgs> ScoreboardStart;
        event EventHandler<ScoreboardEventArgs> ScoreboardBlank;
        event EventHandler<ScoreboardEventArgs> ScoreboardBlankWithTime;
        event EventHandler<ScoreboardEventArgs> NextDiver;
        event EventHandler<ScoreboardEventArgs> DiverScores;
    }

    /// <summary>
    /// A board event of one pool (0-based).
    /// </summary>
    public class ScoreboardEventArgs : EventArgs {
        public ScoreboardEventArgs(int poolNumber) {
            PoolNumber = poolNumber;
        }

        public int PoolNumber { get; }
    }

    /// <summary>
    /// A new event or heat on one pool (0-based).
    /// </summary>
    public class EventHeatChangeEventArgs : ScoreboardEventArgs {
        public EventHeatChangeEventArgs(int poolNumber, int eventNumber, int heatNumber) : base(poolNumber) {
            EventNumber = eventNumber;
            HeatNumber = heatNumber;
        }

        public int EventNumber { get; }
        public int HeatNumber { get; }
    }
}
