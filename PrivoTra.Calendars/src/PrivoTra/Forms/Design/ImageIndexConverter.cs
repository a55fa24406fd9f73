/*
 * Converts image-index properties between text and numbers: ConvertFrom and ConvertTo map -1 and
 * "(none)" onto each other and pass everything else to Int32Converter, while GetStandardValues
 * builds the drop-down list from the edited object's image list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace PrivoTra.Forms.Design
{
	/// <summary>
	/// Shows an image index as a number, or "(none)" for -1, and offers the indexes of the image
	/// list that the edited object reaches through IImageListAccessor.
	/// </summary>
	internal class ImageIndexConverter : Int32Converter
	{
		private const string None = "(none)";

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string s = value as string;
			// Blank text, or "(none)" in any letter case, reads as -1. With no culture given, the
			// current culture is used for the comparison.
			if (s != null && (s.Trim().Length == 0 || string.Compare(s.Trim(), None, true, culture ?? CultureInfo.CurrentCulture) == 0))
				return -1;
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Every negative number, not only -1, is written as "(none)".
			if (destinationType == typeof(string) && value is int && (int)value < 0)
				return None;
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// The list is not exclusive, so a number outside it can still be typed in.
			return false;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			List<int> values = new List<int>();
			values.Add(-1);
			// Without a context or an accessor, only -1 is offered. A list of three images gives
			// -1, 0, 1, 2.
			IImageListAccessor accessor = context == null ? null : context.Instance as IImageListAccessor;
			ImageList list = accessor == null ? null : accessor.GetImageList();
			if (list != null)
				for (int i = 0; i < list.Images.Count; i++) values.Add(i);
			return new StandardValuesCollection(values);
		}
	}
}
