using System;
using System.Xml.Serialization;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// A condition comparing a column (optionally aggregated) with a value, a query parameter ("[Name]")
	/// or a subquery (a Query value).
	/// </summary>
	[Serializable]
	public sealed class Filter : FilterBase
	{
		/// <summary>
		/// XmlSerializer builds filters through the parameterless constructor and then the setters,
		/// so the operator starts as Equal there.
		/// </summary>
		string table;
		string column;
		/// <summary>
		/// Value is typed object, so XML output records its runtime type.
		/// </summary>
		object val;
		AggregateFunc aggregate;

		/// <summary>
		/// Creates an empty filter.
		/// </summary>
		public Filter() : base(Operator.Equal)
		{
		}

		/// <summary>
		/// Creates a filter on a column.
		/// </summary>
		public Filter(string column, Operator op, object val) : this(null, column, op, val)
		{
		}

		/// <summary>
		/// Creates a filter on a column of a table.
		/// </summary>
		public Filter(string table, string column, Operator op, object val) : base(op)
		{
			// Table stays null for the constructors that take no table.
			this.table = table;
			this.column = column;
			this.val = val;
		}

		/// <summary>
		/// Creates a filter on an aggregate of a column (for the 'HAVING' clause).
		/// </summary>
		public Filter(AggregateFunc aggregate, string column, Operator op, object val) : this(null, column, op, val)
		{
			// This is set after the chained constructor runs. The other constructors leave it at
			// the enum's zero value.
			this.aggregate = aggregate;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the table of the column.
		/// </summary>
		[XmlAttribute("table")]
		public string Table
		{
			get { return this.table; }
			set { this.table = value; }
		}

		/// <summary>
		/// Gets or sets the column.
		/// </summary>
		[XmlAttribute("column")]
		public string Column
		{
			get { return this.column; }
			set { this.column = value; }
		}

		/// <summary>
		/// Gets or sets the value compared with.
		/// </summary>
		[XmlElement("Value")]
		public object Value
		{
			get { return this.val; }
			set { this.val = value; }
		}

		/// <summary>
		/// Gets or sets the aggregate function applied to the column.
		/// </summary>
		[XmlAttribute("aggregate")]
		public AggregateFunc Aggregate
		{
			get { return this.aggregate; }
			set { this.aggregate = value; }
		}

		#endregion
	}
}
