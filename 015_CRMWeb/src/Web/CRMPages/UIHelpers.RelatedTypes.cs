using System;
using System.Collections;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Filling of the related-record type combo boxes of the activity pages (task, event, logged activity).
	/// </summary>
	public partial class UIHelpers
	{
		#region Related types
		/// <summary>
		/// Fills a combo box from a sorted list (key = value, value = text); the first item stays selected.
		/// </summary>
		public static void LoadValuesInComboBox(Telerik.WebControls.RadComboBox combo, SortedList values)
		{
			LoadValuesInComboBox(combo, values, null);
		}
		#endregion
	}
}
