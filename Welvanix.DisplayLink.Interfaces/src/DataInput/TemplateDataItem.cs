using System;
using System.Collections.Generic;

namespace Welvanix.DisplayLink.Interfaces.DataInput
{
    /// <summary>
    /// Describes one data item an input serves: its text, default, format and where its digits
    /// sit (module, first digit, digit count, decimal point). AdditionalModules holds further
    /// {module, startDigit, digitCount, decimalPointPosition} places of the same item.
    /// </summary>
    [Serializable]
    public class TemplateDataItem
    {
        public TemplateDataItem(string description, bool indexed, string group, string defaultValue, bool appendDefault, int module, int startDigit, int digitCount, TemplateDataFormat format)
        {
            Description = description;
            Indexed = indexed;
            Group = group;
            DefaultValue = defaultValue;
            AppendDefault = appendDefault;
            Module = module;
            StartDigit = startDigit;
            DigitCount = digitCount;
            Format = format;
        }

        public string Description { get; set; }
        public bool Indexed { get; set; }
        public string Group { get; set; }
        public string DefaultValue { get; set; }
        public bool AppendDefault { get; set; }
        public int Module { get; set; }
        public int StartDigit { get; set; }
        public int DigitCount { get; set; }
        public TemplateDataFormat Format { get; set; }
        public int DecimalPointPosition { get; set; }
        public List<int[]> AdditionalModules { get; set; }
        /// <summary>
        /// Extra options of the item, e.g. an ExtraDataOtpions.
        /// </summary>
        public object Options { get; set; }
    }
}
