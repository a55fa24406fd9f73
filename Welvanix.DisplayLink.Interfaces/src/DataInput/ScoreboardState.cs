namespace Welvanix.DisplayLink.Interfaces.DataInput
{
    /// <summary>
    /// What a console's board is doing: nothing known yet, reset for a start, running, blanked,
    /// or blanked except for the running time.
    /// </summary>
    public enum ScoreboardState
    {
        None,
        Reset,
        Running,
        TotalBlank,
        BlankWithTime
    }
}
