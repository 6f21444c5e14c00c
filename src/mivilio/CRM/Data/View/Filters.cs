using System;
using System.Collections;
using System.Xml.Serialization;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// A group of conditions joined by And (the default) or Or. Groups can be nested.
	/// </summary>
	[Serializable]
	public sealed class Filters : FilterBase
	{
		/// <summary>
		/// The list is created here because Items has no setter. XmlSerializer adds read elements
		/// into this existing list.
		/// </summary>
		private ArrayList items = new ArrayList();

		/// <summary>
		/// Creates an And group.
		/// </summary>
		public Filters() : base(Operator.And)
		{
		}

		/// <summary>
		/// Creates a group joined by the given operator (And or Or).
		/// </summary>
		public Filters(Operator op) : base(op)
		{
		}

		/// <summary>
		/// Adds a condition.
		/// </summary>
		public int Add(FilterBase filter)
		{
			// Rejecting null keeps every item a FilterBase for the indexer's cast.
			if (filter == null)
				throw new ArgumentNullException("filter");

			return this.items.Add(filter);
		}

		/// <summary>
		/// Removes all conditions.
		/// </summary>
		public void Clear()
		{
			this.items.Clear();
		}

		/// <summary>
		/// The number of conditions.
		/// </summary>
		[XmlIgnore]
		public int Count
		{
			get { return this.items.Count; }
		}

		/// <summary>
		/// Gets a condition by its index.
		/// </summary>
		public FilterBase this[int index]
		{
			get { return (FilterBase)this.items[index]; }
		}

		/// <summary>
		/// The conditions, as they are written to XML.
		/// </summary>
		[XmlElement("Filter", typeof(Filter))]
		[XmlElement("Filters", typeof(Filters))]
		public ArrayList Items
		{
			// This is the live list. Items added through it skip Add's null check. Only Filter and
			// Filters elements are mapped, so other FilterBase types cannot round-trip through
			// XML.
			get { return this.items; }
		}

		/// <summary>
		/// Enumerates the conditions.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}
	}
}
