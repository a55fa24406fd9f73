// Stand-in for the LanviTia.TenDukeClients licence client (licence server and sign-in), which is not
// rebuilt. It ALWAYS refuses: no base feature, state Invalid, no features, no expiry, no trial.
// Nothing it is given (path, settings, files, sign-in) can change that.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using LanviTia.TenDukeClients.DesktopCommon.Enum;
using LanviTia.TenDukeClients.Services.Interfaces;
using LanviTia.TenDukeClients.Services.Models;
using Microsoft.Extensions.Logging;

namespace LanviTia.TenDukeClients.Services.Services
{
    public class LicensingService : ILicensingService
    {
        private readonly ILogger _logger;

        public LicensingService(string productName, ILogger logger)
        {
            _logger = logger;
            _logger?.LogInformation("{0}: no licence server is available; the product is not licensed.", productName);
        }

        public ActivationState ActivationState => ActivationState.Invalid;

        public int TrialPeriodDaysRemaining => 0;

        public DateTimeOffset? BaseFeatureExpirationDate => null;

        public string OrganizationName => string.Empty;

        public IDictionary<string, FeatureStatus> LicensedFeatures { get; } = new Dictionary<string, FeatureStatus>();

        public bool IsBaseFeatureLicensed(string feature = null) => false;

        /// <summary>An id of this machine: a hash of its name and its network adapters' addresses.</summary>
        public static string GenerateHardwareId()
        {
            var parts = new List<string> { Environment.MachineName };
            try
            {
                parts.AddRange(NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(n => n.GetPhysicalAddress().ToString())
                    .Where(a => a.Length > 0)
                    .OrderBy(a => a));
            }
            catch (NetworkInformationException)
            {
            }
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(string.Join("|", parts)));
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }
    }
}

namespace LanviTia.TenDukeClients.Services
{
    using LanviTia.TenDukeClients.Services.Services;
    using LanviTia.TenDukeClients.WinFormsWebView2;

    public class LicensingServiceProvider : ILicensingServiceProvider
    {
        public ILicensingService CreateLicensingService(string licensePath, string hardwareId, string productName,
            EntClient entClient, string authority, string clientId, string clientSecret, ILogger logger)
        {
            return new LicensingService(productName, logger);
        }
    }
}
