using System.Xml.Serialization;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// A column of a view's grid: either bound to a business object property ("Type.Property"), or
	/// a result column with its header (a resource key), display type and display flags ("A|B|C").
	/// </summary>
	public sealed class GridColumn
	{
		string bindTo;
		string columnName;
		string displayName;
		GridColumnType displayType;
		string displayFlags;

		/// <summary>
		/// Creates an empty column.
		/// </summary>
		public GridColumn()
		{
		}

		/// <summary>
		/// Creates a column bound to a business object property, e.g. "Account.Name".
		/// </summary>
		public GridColumn(string bindTo)
		{
			// The other fields stay null and displayType stays at the enum's zero value.
			this.bindTo = bindTo;
		}

		/// <summary>
		/// Creates a result column.
		/// </summary>
		public GridColumn(string columnName, string displayName, GridColumnType displayType, string displayFlags)
		{
			// bindTo stays null here, so IsBinded is false.
			this.columnName = columnName;
			this.displayName = displayName;
			this.displayType = displayType;
			this.displayFlags = displayFlags;
		}

		/// <summary>
		/// Tells whether the column is bound to a business object property.
		/// </summary>
		public bool IsBinded()
		{
			// Both null and "" mean unbound. A column with both bindTo and columnName still counts
			// as bound.
			return this.bindTo != null && this.bindTo != string.Empty;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the bound property, e.g. "Account.Name".
		/// </summary>
		[XmlAttribute("bindTo")]
		public string BindTo
		{
			get { return this.bindTo; }
			set { this.bindTo = value; }
		}

		/// <summary>
		/// Gets or sets the result column.
		/// </summary>
		[XmlAttribute("columnName")]
		public string ColumnName
		{
			get { return this.columnName; }
			set { this.columnName = value; }
		}

		/// <summary>
		/// Gets or sets the header text or its resource key.
		/// </summary>
		[XmlAttribute("displayName")]
		public string DisplayName
		{
			get { return this.displayName; }
			set { this.displayName = value; }
		}

		/// <summary>
		/// Gets or sets the display type.
		/// </summary>
		[XmlAttribute("displayType")]
		public GridColumnType DisplayType
		{
			// An enum attribute is always written, so an unset column writes its zero value.
			get { return this.displayType; }
			set { this.displayType = value; }
		}

		/// <summary>
		/// Gets or sets the display flags, separated by '|'.
		/// </summary>
		[XmlAttribute("displayFlags")]
		public string DisplayFlags
		{
			// Nothing here splits or checks the flags. Given "A|B|C", the string is kept as is.
			get { return this.displayFlags; }
			set { this.displayFlags = value; }
		}

		#endregion
	}
}
