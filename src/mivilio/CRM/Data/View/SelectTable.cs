namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// Defines a table of the 'FROM' clause, with optional subquery join.
	/// </summary>
	public class SelectTable : ISelectObject
	{
		/// <summary>
		/// Creates the SelectTable object.
		/// </summary>
		public SelectTable(string tableName)
		{
			// No null check is made, unlike SelectColumn, so any name, including null, is stored
			// as given.
			this.tableName = tableName;
		}

		/// <summary>
		/// Gets or sets the table name.
		/// </summary>
		public string TableName
		{
			get
			{
				return this.tableName;
			}
			set
			{
				this.tableName = value;
			}
		}

		string tableName;
	}
}
