/*
 * Converts between a comma-separated string and a string array, and describes an array for code
 * serialization as a call to Regex.Split on the joined text. Items are not trimmed, and commas
 * inside an item do not survive a round trip: {"a,b"} joins to "a,b" and splits back to {"a",
 * "b"}.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.UI;

namespace Telerik.WebControls
{
	/// <summary>
	/// StringArrayConverter
	/// </summary>
	internal class StringArrayConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if ((destinationType == typeof(string)) || (destinationType == typeof(InstanceDescriptor)))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object sourceObj)
		{
            if (sourceObj is string)
            {
                // Example: "a, b" gives {"a", " b"}, and an empty string gives one empty item.
                return ((string)sourceObj).Split(new char[] { ',' });
            }
            return base.ConvertFrom(context, culture, sourceObj);
		
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object destinationObj, Type destinationType)
		{

            if (destinationObj is string[])
            {
                string joinedString = string.Join(",", (string[])destinationObj);

                if (destinationType == typeof(InstanceDescriptor))
                {
                    MethodInfo cI = typeof(Regex).GetMethod("Split", new Type[] { typeof(string), typeof(string) });
                    if (cI != null)
                    {
                        // Generated code rebuilds the array with Regex.Split(joined, ","). The
                        // comma has no special regex meaning, so it splits the same way as
                        // ConvertFrom.
                        return new InstanceDescriptor(cI, new object[] { joinedString, "," });
                    }

                }
                else if (destinationType == typeof(string))
                {
                    return joinedString;
                }
            }

            return base.ConvertTo(context, culture, destinationObj, destinationType);
		}
	}
}
