/*
 * Holds the control's base name and derives its title by upper-casing the first letter with the
 * invariant culture, so "dock" gives "Dock". The title is computed once and kept in a static
 * field.
 */
using System;
using System.Web.UI;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using System.Globalization;
using System.Drawing.Design;
using System.Web;

namespace Telerik.RadDockUtils
{
	internal class ControlHelper
	{
		#region Constants

		internal const string ControlName = "dock";

		#endregion

		internal static string ControlTitle
		{
			get
			{
				if( _controlUpper == string.Empty )
				{
					_controlUpper = ControlName.Substring(0, 1).ToUpper(CultureInfo.InvariantCulture) + ControlName.Substring(1);
				}
				return _controlUpper;
			}
		}

		private ControlHelper()
		{
		}

		private static string _controlUpper = string.Empty;
	}
}
