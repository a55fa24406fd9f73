// Stand-in for the LanviTia.AutomaticUpdates library, which is not served: only the connection
// check, answered from this machine's own network interfaces (no host is contacted).
using System.Linq;
using System.Net.NetworkInformation;

namespace LanviTia.AutomaticUpdates
{
    public static class AutomaticUpdateCheck
    {
        /// <summary>True when a non-loopback interface is up and has a default gateway.</summary>
        public static bool IsInternetConnected()
        {
            try
            {
                if (!NetworkInterface.GetIsNetworkAvailable())
                    return false;
                return NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                    n.OperationalStatus == OperationalStatus.Up &&
                    n.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                    n.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                    n.GetIPProperties().GatewayAddresses.Any(g => !g.Address.Equals(System.Net.IPAddress.Any)));
            }
            catch (NetworkInformationException)
            {
                return false;
            }
        }
    }
}
