/*
 * Names the pools a message can target, and every message type here carries one as PoolId.
 */
using LanviTia.CommonData.Attributes;

namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    /// <summary>
    /// Members take implicit values 0 to 9 and are serialized as those integers, so new pools
    /// belong at the end. None is marked DisplayExclusion.
    /// </summary>
    public enum PoolIdentifier
    {
        [DisplayExclusion]
        None,
        [DisplayString("WELVANIX Aquatics 1")]
        Aquatics1,
        [DisplayString("WELVANIX Aquatics 2")]
        Aquatics2,
        [DisplayString("WELVANIX Aquatics 3")]
        Aquatics3,
        [DisplayString("WELVANIX Aquatics 4")]
        Aquatics4,
        [DisplayString("WELVANIX MultiSport 1")]
        MultiSport1,
        [DisplayString("WELVANIX MultiSport 2")]
        MultiSport2,
        [DisplayString("WELVANIX MultiSport 3")]
        MultiSport3,
        [DisplayString("WELVANIX MultiSport 4")]
        MultiSport4,
        [DisplayString("WELVANIX MultiSport 5")]
        MultiSport5
    }
}
