// Stand-in for the LanviTia.TenDukeClients licence client (licence server and sign-in), which is not
// rebuilt: the activation states the applications switch on.
namespace LanviTia.TenDukeClients.DesktopCommon.Enum
{
    public enum ActivationState
    {
        Invalid,
        Trial,
        Licensed,
        Expired,
        ExpirationGracePeriod,
        AuthenticationRequired,
        ReauthenticationPeriodExpired,
        Deactivated
    }
}
