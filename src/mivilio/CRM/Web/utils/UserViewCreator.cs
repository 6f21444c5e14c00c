using System;
using mivilio.CRM.Data;
using mivilio.CRM.Data.View;

namespace mivilio.CRM.Web.utils
{
	/// <summary>
	/// Builds the views the search pages, the record picker and the "view all" lists show.
	/// </summary>
	public sealed class UserViewCreator
	{
		private UserViewCreator()
		{
		}

		#region Methods

		/// <summary>
		/// Fills the view of the report with the search view of a business object type: an action column,
		/// the name column of the type and, when a search text is given, a filter that keeps the records
		/// whose name fields contain it.
		/// </summary>
		/// <param name="boType">The business object type searched.</param>
		/// <param name="searchText">The text searched; null or empty keeps every record.</param>
		/// <param name="report">The report whose view is filled.</param>
		public static void CreateSearchView(Type boType, string searchText, Report report)
		{
			if (boType == null)
				throw new ArgumentNullException("boType");
			if (report == null)
				throw new ArgumentNullException("report");

			View view = report.View;
			// The report may be reused, so earlier columns, filters and sort order are cleared
			// before the new ones are added.
			view.Grid.Clear();
			view.Query.Where.Clear();
			view.Query.OrderBy.Clear();
			view.Grid.ShowHeader = true;
			view.Grid.ShowPager = true;
			view.Grid.ShowDeleteMenu = true;
			view.Grid.ShowExportMenu = true;
			// The action column is added first, so it comes before the name columns.
			view.Grid.Add(new GridColumn("Action", "Header.Action", GridColumnType.Action, "Select|Edit|Delete"));

			string column;
			string[] fields;
			switch (boType.Name)
			{
				case "Account":
				case "Campaign":
					column = boType.Name + ".DisplayName";
					fields = new string[] { "name" };
					break;
				case "Contact":
					column = "Contact.DisplayName";
					fields = new string[] { "firstName", "lastName", "email" };
					break;
				case "Lead":
					column = "Lead.DisplayName";
					fields = new string[] { "firstName", "lastName", "companyName", "email" };
					break;
				case "Case":
				case "Note":
					column = boType.Name + ".Subject";
					fields = new string[] { "subject" };
					break;
				case "Task":
				case "Event":
					// Tasks and Events have no single name column, so subject and due-date columns
					// are added here instead.
					column = null;
					fields = new string[] { "subject" };
					view.Grid.Add(new GridColumn("Subject", "Header.Activity.Subject", GridColumnType.Text, null));
					view.Grid.Add(new GridColumn("DateDue", "Header.Activity.DateDue", GridColumnType.Text, null));
					break;
				default:
					column = boType.Name + ".Name";
					fields = new string[] { "name" };
					break;
			}
			if (column != null)
				view.Grid.Add(new GridColumn(column));

			// Whitespace-only text keeps every record, like null or empty. The trimmed text is
			// what gets matched.
			if (searchText != null && searchText.Trim().Length > 0)
			{
				// Or: a record matches when any field contains the text. For a Contact, "smi"
				// matches first name, last name or email.
				Filters names = new Filters(Operator.Or);
				foreach (string field in fields)
					names.Add(new Filter(field, Operator.Contains, searchText.Trim()));
				view.Query.Where.Add(names);
			}
			// Sorts on the first search field, e.g. firstName for Contact. Every case sets at
			// least one field, so fields[0] exists.
			view.Query.OrderBy.Add(new OrderByColumn(fields[0], OrderType.Ascendent));
		}

		#endregion
	}
}
