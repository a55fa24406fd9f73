// Stand-in for the LanviTia.TenDukeClients licence client, which is not rebuilt: the state of one
// licensed feature as the licence server reports it.
namespace LanviTia.TenDukeClients.Services.Models
{
    public enum FeatureStatusType
    {
        Invalid,
        Trial,
        Licensed,
        Expired
    }

    public class FeatureStatus
    {
        public FeatureStatusType StatusType { get; set; }
    }
}
