using System;
using System.Collections;
using System.Xml.Serialization;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// The columns of the 'ORDER BY' clause of a query.
	/// </summary>
	public sealed class OrderBy : ICollection
	{
		private ArrayList columns = new ArrayList();

		/// <summary>
		/// Adds an ordering column.
		/// </summary>
		public int Add(OrderByColumn column)
		{
			if (column == null)
				throw new ArgumentNullException("column");

			// Columns keep insertion order, which the indexer and enumerator return.
			return this.columns.Add(column);
		}

		/// <summary>
		/// Removes all ordering columns.
		/// </summary>
		public void Clear()
		{
			this.columns.Clear();
		}

		/// <summary>
		/// Gets an ordering column by its index.
		/// </summary>
		public OrderByColumn this[int index]
		{
			// XmlSerializer needs this int indexer and the public Add(OrderByColumn) to read and
			// write the OrderBy element.
			get { return (OrderByColumn)this.columns[index]; }
		}

		#region ICollection Members

		/// <summary>
		/// The number of ordering columns.
		/// </summary>
		public int Count
		{
			get { return this.columns.Count; }
		}

		bool ICollection.IsSynchronized
		{
			get { return this.columns.IsSynchronized; }
		}

		object ICollection.SyncRoot
		{
			get { return this.columns.SyncRoot; }
		}

		void ICollection.CopyTo(Array array, int index)
		{
			this.columns.CopyTo(array, index);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.columns.GetEnumerator();
		}

		#endregion
	}

	/// <summary>
	/// A column of the 'ORDER BY' clause, ascending by default.
	/// </summary>
	public sealed class OrderByColumn
	{
		string table;
		string column;
		/// <summary>
		/// Starts at 0, Ascendent, so the parameterless constructor and XML without the attribute
		/// give ascending order.
		/// </summary>
		OrderType orderType;

		/// <summary>
		/// Creates an empty ordering column.
		/// </summary>
		public OrderByColumn()
		{
		}

		/// <summary>
		/// Creates an ordering column.
		/// </summary>
		public OrderByColumn(string column, OrderType orderType)
		{
			// Table stays null here; only the column and direction are set.
			this.column = column;
			this.orderType = orderType;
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
		/// Gets or sets the direction.
		/// </summary>
		[XmlAttribute("orderType")]
		public OrderType OrderType
		{
			get { return this.orderType; }
			set { this.orderType = value; }
		}

		#endregion
	}
}
