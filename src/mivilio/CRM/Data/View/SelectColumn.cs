using System;
using System.Xml.Serialization;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// Defines a column in the 'SELECT' clause with an optional alias name.
	/// The aggregate functions are also supported.
	/// </summary>
	[Serializable]
	[XmlRootAttribute("SelectColumn")]
	public sealed class SelectColumn : ISelectObject
	{
		/// <summary>
		/// The XmlAttribute names on the properties fix the serialized form, so renaming them
		/// changes the XML that is written and read.
		/// </summary>
		string columnName;
		string tableName;
		AggregateFunc function;
		string alias;

		/// <summary>
		/// Initializes a new SelectColumn object.
		/// </summary>
		public SelectColumn()
		{
			// This is the only path that leaves the table and column names null. XmlSerializer
			// needs a parameterless constructor and fills these in through the setters.
			this.tableName = null;
			this.columnName = null;
			this.function = AggregateFunc.None;
			this.alias = null;
		}

		/// <summary>
		/// Initializes a new SelectColumn object, where tableName and columnName are specified.
		/// </summary>
		public SelectColumn(string tableName, string columnName)
		{
			// Null is rejected, but an empty string is accepted.
			if (tableName == null)
				throw new ArgumentNullException("tableName");
			if (columnName == null)
				throw new ArgumentNullException("columnName");

			this.tableName = tableName;
			this.columnName = columnName;
			this.function = AggregateFunc.None;
			this.alias = null;
		}

		/// <summary>
		/// Initializes a new SelectColumn object, where tableName, columnName and columnAlias are specified.
		/// </summary>
		public SelectColumn(string tableName, string columnName, string alias)
		{
			if (tableName == null)
				throw new ArgumentNullException("tableName");
			if (columnName == null)
				throw new ArgumentNullException("columnName");

			this.tableName = tableName;
			this.columnName = columnName;
			this.function = AggregateFunc.None;
			// A null alias means the column has no alias.
			this.alias = alias;
		}

		/// <summary>
		/// Initializes a new SelectColumn object, where tableName, columnName and the aggregate function are specified.
		/// </summary>
		public SelectColumn(AggregateFunc function, string tableName, string columnName)
		{
			if (tableName == null)
				throw new ArgumentNullException("tableName");
			if (columnName == null)
				throw new ArgumentNullException("columnName");

			this.tableName = tableName;
			this.columnName = columnName;
			// The function is stored as given, without validation.
			this.function = function;
			this.alias = null;
		}

		/// <summary>
		/// Initializes a new SelectColumn object, where tableName, columnName, the aggregate function and 
		/// columnAlias are specified.
		/// </summary>
		public SelectColumn(AggregateFunc function, string tableName, string columnName, string alias)
		{
			if (tableName == null)
				throw new ArgumentNullException("tableName");
			if (columnName == null)
				throw new ArgumentNullException("columnName");

			this.tableName = tableName;
			this.columnName = columnName;
			this.function = function;
			this.alias = alias;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the aggregate function.
		/// </summary>
		[XmlAttribute("aggregate")]
		public AggregateFunc Aggregate
		{
			get
			{
				return this.function;
			}
			set
			{
				this.function = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the name of the table. If column needs to be included into a CTE (Common Table Expression), then tableName will be set to the name
		/// of the CTE, e.g. 'Crm.SampleCTE'
		/// </summary>
		[XmlAttribute("tableName")]
		public string TableName
		{
			get { return tableName; }
			set 
			{ 
				// Once a name is set it cannot go back to null, although an empty string still
				// passes.
				if(value == null)
					throw new ArgumentNullException();

				tableName = value; 
			}
		}

		/// <summary>
		/// Gets or sets the name of the column.
		/// </summary>
		[XmlAttribute("columnName")]
		public string ColumnName
		{
			get
			{
				return this.columnName;
			}
			set
			{
				if(value == null)
					throw new ArgumentNullException();
				
				this.columnName = value;
			}
		}

		/// <summary>
		/// Gets or sets the alias.
		/// </summary>
		[XmlAttribute("alias")]
		public string Alias
		{
			get
			{
				return this.alias;
			}
			set
			{
				// Unlike the names, the alias may be set to null to clear it.
				this.alias = value;
			}
		}

		#endregion
	}
}
