/*
 * Names two duration kinds, Time at 0 and RunToCompletion at 1.
 */
namespace Welvanix.DisplayLink.CentralCore
{
    public enum DurationType
    {
        Time = 0,
        RunToCompletion = 1
    }
}
