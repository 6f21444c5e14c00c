using System;
using System.Collections;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;

using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.MetaData.Collections;
using mivilio.CRM.Data.View.Collections;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Filling of lists and the encoding of return pages in URLs, shared by the pages and controls.
	/// </summary>
	public class UIHelpers
	{
		/// <summary>
		/// Only static members; no instances.
		/// </summary>
		private UIHelpers()
		{
		}

		#region Lists
		/// <summary>
		/// Fills a drop-down list with the reports (saved views): the text is the report's name, the value its id.
		/// </summary>
		public static void _LoadDDL(ref DropDownList ddl, ReportsCollection reports)
		{
			ddl.Items.Clear();
			for (int i = 0; i < reports.Count; i++)
				ddl.Items.Add(new ListItem(reports.GetName(i), reports[i].UniqueID));
		}

		/// <summary>
		/// Fills a drop-down list with the values of an enumeration (an empty first item); the default value is selected.
		/// </summary>
		public static void _LoadDDL(DropDownList ddl, System.Collections.ICollection values)
		{
			ddl.Items.Clear();
			ddl.Items.Add(new ListItem(string.Empty, string.Empty));
			foreach (object value in values)
			{
				ListItem item = new ListItem(value.ToString(), value.ToString());
				ddl.Items.Add(item);
				EnumValue enumValue = value as EnumValue;
				// If several values are default, the last one wins. With none, the empty first
				// item stays selected.
				if (enumValue != null && enumValue.IsDefault) ddl.SelectedIndex = ddl.Items.Count - 1;
			}
		}

		/// <summary>
		/// Fills a combo box with the values of an enumeration; an empty first item unless a value is mandatory.
		/// </summary>
		public static void LoadValuesInComboBox(Telerik.WebControls.RadComboBox combo, CRMValueCollection values, bool mandatory, string selectedValue)
		{
			combo.Items.Clear();
			// Items are matched to selectedValue by ToString. With no match the first item stays
			// selected.
			if (!mandatory) combo.Items.Add(new Telerik.WebControls.RadComboBoxItem(string.Empty, string.Empty));
			foreach (CRMValue value in values)
			{
				string s = value.ToString();
				combo.Items.Add(new Telerik.WebControls.RadComboBoxItem(s, s));
			}
			if (selectedValue != null)
			{
				int index = combo.FindItemIndexByValue(selectedValue);
				if (index >= 0) combo.SelectedIndex = index;
			}
		}
		#endregion

		#region URL parameters
		/// <summary>
		/// Encodes a value (a return page) so that it can be put into a query string.
		/// </summary>
		public static string UrlEncrypt(string input)
		{
			// Base64 can contain "+", "/" and "=", hence the URL encoding. For example, "a" gives
			// "YQ==", which becomes "YQ%3d%3d".
			return HttpUtility.UrlEncode(Convert.ToBase64String(Encoding.UTF8.GetBytes(input)));
		}

		/// <summary>
		/// The value UrlEncrypt encoded, as read from the query string.
		/// </summary>
		public static string UrlDecrypt(string input)
		{
			// No URL decoding here: the query string is already decoded when read. Text that is
			// not valid Base64 throws FormatException.
			return Encoding.UTF8.GetString(Convert.FromBase64String(input));
		}
		#endregion
	

		#region Lists
		/// <summary>
		/// Fills a combo box from a sorted list: the key is the value of an item, the value its text.
		/// </summary>
		public static void LoadValuesInComboBox(Telerik.WebControls.RadComboBox combo, SortedList values, string selectedValue)
		{
			combo.Items.Clear();
			foreach (DictionaryEntry entry in values)
				combo.Items.Add(new Telerik.WebControls.RadComboBoxItem(Convert.ToString(entry.Value), Convert.ToString(entry.Key)));
			SelectValue(combo, selectedValue);
		}

		/// <summary>
		/// Fills a combo box from a list whose items are both the text and the value.
		/// </summary>
		public static void LoadValuesInComboBox(Telerik.WebControls.RadComboBox combo, ArrayList values, string selectedValue)
		{
			combo.Items.Clear();
			foreach (object value in values)
				combo.Items.Add(new Telerik.WebControls.RadComboBoxItem(Convert.ToString(value), Convert.ToString(value)));
			SelectValue(combo, selectedValue);
		}

		private static void SelectValue(Telerik.WebControls.RadComboBox combo, string selectedValue)
		{
			if (selectedValue == null)
				return;
			int index = combo.FindItemIndexByValue(selectedValue);
			if (index >= 0)
				combo.SelectedIndex = index;
		}
		#endregion
	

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
			// Without a matching value, the first item stays selected.
			ListItem item = ddl.Items.FindByValue(defaultValue);
			if (item != null)
				ddl.SelectedIndex = ddl.Items.IndexOf(item);
		}
		#endregion
	

		#region Related types
		/// <summary>
		/// Fills a combo box from a sorted list (key = value, value = text); the first item stays selected.
		/// </summary>
		public static void LoadValuesInComboBox(Telerik.WebControls.RadComboBox combo, SortedList values)
		{
			LoadValuesInComboBox(combo, values, null);
		}
		#endregion
	

		#region Cases
		/// <summary>
		/// The name shown for a case priority: priorities are stored by their name (metaCasePriorities).
		/// </summary>
		public static string GetCasePriorityName(string priority)
		{
			return priority;
		}
		#endregion
	
}
}
