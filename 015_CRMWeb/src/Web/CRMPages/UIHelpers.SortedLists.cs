using System;
using System.Collections;
using System.Web.UI.WebControls;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Filling of drop-down lists from sorted lists (the e-mail pages' record types).
	/// </summary>
	public partial class UIHelpers
	{
		#region Lists
		/// <summary>
		/// Fills a drop-down list from a sorted list: the key is the value of an item, the value its text.
		/// </summary>
		public static void _LoadDDL(ref DropDownList ddl, SortedList values)
		{
			ddl.Items.Clear();
			foreach (DictionaryEntry entry in values)
				ddl.Items.Add(new ListItem(Convert.ToString(entry.Value), Convert.ToString(entry.Key)));
		}

		/// <summary>
		/// Fills a drop-down list from a sorted list and selects the item of the default value.
		/// </summary>
		public static void _LoadDDL(ref DropDownList ddl, SortedList values, string defaultValue)
		{
			_LoadDDL(ref ddl, values);
			ListItem item = ddl.Items.FindByValue(defaultValue);
			if (item != null)
				ddl.SelectedIndex = ddl.Items.IndexOf(item);
		}
		#endregion
	}
}
