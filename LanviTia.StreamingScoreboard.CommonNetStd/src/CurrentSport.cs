/*
 * Lists the sports. None, Synchro and PaceClock carry DisplayExclusion, and WaterPolo has a spaced
 * display string.
 */
using LanviTia.CommonData.Attributes;

namespace LanviTia.StreamingScoreboard.CommonNetStd
{
    public enum CurrentSport
    {
        [DisplayExclusion]
        None,

        Swimming,

        [DisplayExclusion]
        Synchro,

        Diving,

        [DisplayExclusion]
        PaceClock,

        [DisplayString("Water Polo")]
        WaterPolo
    }
}
