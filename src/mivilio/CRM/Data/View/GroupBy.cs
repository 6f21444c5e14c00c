using System;
using System.Collections;
using System.Xml.Serialization;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// The columns of the 'GROUP BY' clause of a query.
	/// </summary>
	public sealed class GroupBy : ICollection
	{
		/// <summary>
		/// XmlSerializer handles this ICollection through Count, the int indexer and
		/// Add(GroupByColumn). Removing any of them breaks XML reading or writing.
		/// </summary>
		private ArrayList columns = new ArrayList();

		/// <summary>
		/// Adds a grouping column.
		/// </summary>
		public int Add(GroupByColumn column)
		{
			// Rejecting null keeps the indexer's cast valid.
			if (column == null)
				throw new ArgumentNullException("column");

			return this.columns.Add(column);
		}

		/// <summary>
		/// Gets a grouping column by its index.
		/// </summary>
		public GroupByColumn this[int index]
		{
			get { return (GroupByColumn)this.columns[index]; }
		}

		#region ICollection Members

		/// <summary>
		/// The number of grouping columns.
		/// </summary>
		public int Count
		{
			get { return this.columns.Count; }
		}

		/// <summary>
		/// Synchronization follows the inner ArrayList.
		/// </summary>
		bool ICollection.IsSynchronized
		{
			get { return this.columns.IsSynchronized; }
		}

		object ICollection.SyncRoot
		{
			get { return this.columns.SyncRoot; }
		}

		/// <summary>
		/// The ArrayList range rules apply, so a too-small array throws.
		/// </summary>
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
	/// A column of the 'GROUP BY' clause.
	/// </summary>
	public sealed class GroupByColumn
	{
		/// <summary>
		/// No constructor sets table, only the setter.
		/// </summary>
		string table;
		string column;

		/// <summary>
		/// Creates an empty grouping column.
		/// </summary>
		public GroupByColumn()
		{
		}

		/// <summary>
		/// Creates a grouping column.
		/// </summary>
		public GroupByColumn(string column)
		{
			this.column = column;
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

		#endregion
	}
}
