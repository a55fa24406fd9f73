/*
 * Shows a flags enum value as a set of boolean sub-properties, one per nonzero member, for editors
 * that expand values via TypeConverter properties. GetProperties reads the current value's bits
 * into descriptors, and CreateInstance turns the edited booleans back into an enum value. The int
 * casts expect an enum whose underlying type is int.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Collections;

namespace PrivoTra.Core
{
	/// <summary>
	/// Provides a type converter to convert an enumeration value to or from a
	/// string value.
	/// </summary>
	public class FlagsConverter : EnumConverter
	{
		/// <summary>
		/// Holds the bit state in its own field, not in the component, so SetValue changes only
		/// this descriptor and then raises ValueChanged.
		/// </summary>
		private sealed class MyPropertyDescriptor : PropertyDescriptor
		{
			private readonly Type enumType;
			private bool flag;
			public MyPropertyDescriptor(string name, Type enumType, bool flag)
				: base(name, null)
			{
				this.enumType = enumType;
				this.flag = flag;
			}
			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override Type ComponentType
			{
				get { return enumType; }
			}

			public override object GetValue(object component)
			{
				return flag;
			}

			public override bool IsReadOnly
			{
				get { return false; }
			}

			public override Type PropertyType
			{
				get { return typeof(bool); }
			}

			public override void ResetValue(object component)
			{
			}

			public override void SetValue(object component, object value)
			{
				flag = (bool)value;
				OnValueChanged(component, EventArgs.Empty);
			}

			public override bool ShouldSerializeValue(object component)
			{
				return false;
			}
			public override string Description
			{
				get
				{
					// Uses the enum member's DescriptionAttribute when one exists; otherwise it
					// falls back to the member name plus " flag".
					FieldInfo fi = enumType.GetField(this.Name);
					if (fi != null) {
						object[] attrs = fi.GetCustomAttributes(typeof(DescriptionAttribute), true);
						if ((attrs != null) && (attrs.Length >= 1)) {
							DescriptionAttribute da = attrs[0] as DescriptionAttribute;
							if (da != null) return da.Description;
						}
					}
					return this.Name + " flag";
				}
			}
		}

		/// <summary>
		/// Initializes an instance of FlagsConverter with the specified enumeration type.
		/// </summary>
		/// <param name="type">The type of the enumeration to convert.</param>
		public FlagsConverter(Type type) : base(type)
		{
		}
		
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			List<PropertyDescriptor> pds = new List<PropertyDescriptor>();
			foreach (string s in Enum.GetNames(EnumType)) {
				int n = (int)Enum.Parse(EnumType, s);
				// A zero member would always test as set, because 0 & value == 0, so it is skipped
				// along with a member named "Default".
				if ((n == 0) || (s == "Default")) continue;
				// A multi-bit member counts as set only if all of its bits are present: member 3
				// with value 1 gives 1 != 3, so false.
				bool vv = (n & (int)value) == n;
				pds.Add(new MyPropertyDescriptor(s, EnumType, vv));
			}
			return new PropertyDescriptorCollection(pds.ToArray());
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			if (context == null) throw new ArgumentNullException("context");
			if (propertyValues == null) throw new ArgumentNullException("propertyValues");
			int n = (int)context.PropertyDescriptor.GetValue(context.Instance);
			// m keeps the original bits, so each entry is compared against the starting value
			// rather than against bits changed earlier in the loop.
			int m = n;
			foreach (DictionaryEntry de in propertyValues) {
				int a = (int)Enum.Parse(EnumType, (string)de.Key);
				bool vv = (a & m) == a;
				// Only entries that differ from the original state change n: with n = 5, an entry
				// for 4 set to false gives n = 1.
				if ((bool)de.Value != vv) {
					if ((bool)de.Value) n |= a;
					else n &= ~a;
				}
			}
			return Enum.ToObject(EnumType, n);
		}
	}
}
