using System;
using System.Collections;
using System.Xml.Serialization;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// The joins of the 'FROM' clause of a query: the first key's left table starts the clause.
	/// </summary>
	public sealed class Join : ICollection
	{
		private ArrayList keys = new ArrayList();

		/// <summary>
		/// Adds a join key.
		/// </summary>
		public int Add(JoinKey key)
		{
			if (key == null)
				throw new ArgumentNullException("key");

			// Keys keep insertion order, and the first key's left table starts the FROM clause, so
			// the order of Add calls matters.
			return this.keys.Add(key);
		}

		/// <summary>
		/// Gets a join key by its index.
		/// </summary>
		public JoinKey this[int index]
		{
			// XmlSerializer takes the item type from this int indexer and fills the collection
			// through the public Add(JoinKey) when reading, so both must stay public.
			get { return (JoinKey)this.keys[index]; }
		}

		#region ICollection Members

		/// <summary>
		/// The number of join keys.
		/// </summary>
		public int Count
		{
			get { return this.keys.Count; }
		}

		bool ICollection.IsSynchronized
		{
			get { return this.keys.IsSynchronized; }
		}

		object ICollection.SyncRoot
		{
			get { return this.keys.SyncRoot; }
		}

		void ICollection.CopyTo(Array array, int index)
		{
			this.keys.CopyTo(array, index);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.keys.GetEnumerator();
		}

		#endregion
	}

	/// <summary>
	/// Joins the right table on [LeftTable].[LeftColumn] = [RightTable].[RightColumn].
	/// </summary>
	public sealed class JoinKey
	{
		string leftTable;
		string leftColumn;
		string rightTable;
		string rightColumn;
		/// <summary>
		/// Stays at 0, the inner join, when the XML has no type attribute.
		/// </summary>
		JoinType type;

		/// <summary>
		/// Creates an empty JoinKey (used by the XML serialization).
		/// </summary>
		public JoinKey()
		{
		}

		/// <summary>
		/// Creates an inner join key.
		/// </summary>
		public JoinKey(string leftTable, string leftColumn, string rightTable, string rightColumn)
			: this(leftTable, leftColumn, rightTable, rightColumn, JoinType.Inner)
		{
		}

		/// <summary>
		/// Creates a join key of the given type.
		/// </summary>
		public JoinKey(string leftTable, string leftColumn, string rightTable, string rightColumn, JoinType type)
		{
			// Names are stored as given; null or empty names are not checked here.
			this.leftTable = leftTable;
			this.leftColumn = leftColumn;
			this.rightTable = rightTable;
			this.rightColumn = rightColumn;
			this.type = type;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the left table.
		/// </summary>
		[XmlAttribute("leftTable")]
		public string LeftTable
		{
			get { return this.leftTable; }
			set { this.leftTable = value; }
		}

		/// <summary>
		/// Gets or sets the left column.
		/// </summary>
		[XmlAttribute("leftColumn")]
		public string LeftColumn
		{
			get { return this.leftColumn; }
			set { this.leftColumn = value; }
		}

		/// <summary>
		/// Gets or sets the joined (right) table.
		/// </summary>
		[XmlAttribute("rightTable")]
		public string RightTable
		{
			get { return this.rightTable; }
			set { this.rightTable = value; }
		}

		/// <summary>
		/// Gets or sets the right column.
		/// </summary>
		[XmlAttribute("rightColumn")]
		public string RightColumn
		{
			get { return this.rightColumn; }
			set { this.rightColumn = value; }
		}

		/// <summary>
		/// Gets or sets the join type.
		/// </summary>
		[XmlAttribute("type")]
		public JoinType Type
		{
			// Inner and Default share the value 0, which is written to XML as an empty type
			// attribute.
			get { return this.type; }
			set { this.type = value; }
		}

		#endregion
	}
}
