using System;
using System.Collections;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Filling of combo boxes from plain lists (the view editor's columns, operators and directions).
	/// </summary>
	public partial class UIHelpers
	{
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
	}
}
