// Replacement for the LanviTia.CommonData library, which is not served: only the attributes the
// streaming-scoreboard messages put on enum fields.
using System;

namespace LanviTia.CommonData.Attributes
{
    /// <summary>The text shown for an enum field instead of its name.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DisplayStringAttribute : Attribute
    {
        public DisplayStringAttribute(string displayString) { DisplayString = displayString; }

        public string DisplayString { get; }
    }

    /// <summary>Marks an enum field that is not offered for display.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DisplayExclusionAttribute : Attribute
    {
    }
}
