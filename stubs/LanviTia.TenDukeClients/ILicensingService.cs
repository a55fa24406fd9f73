// Stand-in for the LanviTia.TenDukeClients licence client, which is not rebuilt: the licensing
// service and its factory as the applications call them.
using System;
using System.Collections.Generic;
using LanviTia.TenDukeClients.DesktopCommon.Enum;
using LanviTia.TenDukeClients.Services.Models;
using LanviTia.TenDukeClients.WinFormsWebView2;
using Microsoft.Extensions.Logging;

namespace LanviTia.TenDukeClients.Services.Interfaces
{
    public interface ILicensingService
    {
        ActivationState ActivationState { get; }
        int TrialPeriodDaysRemaining { get; }
        DateTimeOffset? BaseFeatureExpirationDate { get; }
        string OrganizationName { get; }
        IDictionary<string, FeatureStatus> LicensedFeatures { get; }
        bool IsBaseFeatureLicensed(string feature = null);
    }

    public interface ILicensingServiceProvider
    {
        ILicensingService CreateLicensingService(string licensePath, string hardwareId, string productName,
            EntClient entClient, string authority, string clientId, string clientSecret, ILogger logger);
    }
}
