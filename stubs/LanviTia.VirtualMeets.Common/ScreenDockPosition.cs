// Replacement for the LanviTia.VirtualMeets.Common library (not served): only ScreenDockPosition, the
// side of the primary screen the display core's output screen is docked to.
namespace LanviTia.VirtualMeets.Common
{
    /// <summary>Where a screen lies relative to the primary screen.</summary>
    public enum ScreenDockPosition
    {
        Unknown,
        RightOfPrimary,
        LeftOfPrimary,
        BelowPrimary,
        AbovePrimary
    }
}
