/*
 * The value kinds a data item can have, carried by TemplateDataItem.Format and returned by
 * IDataInput.GetDataFormat.
 */
namespace Welvanix.DisplayLink.Interfaces.DataInput
{
    public enum TemplateDataFormat
    {
        Text,
        Time,
        Integer,
        String,
        FourDigitString,
        SplitTime,
        SysSwimSixPlaceTime,
        DataCharacters,
        ExtraData,
        DataDigits,
        DataTime,
        DataText,
        DataNone,
        DataCharacters2,
        DataNumber
    }
}
