using System;
using System.Collections;
using System.Xml.Serialization;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// The items of the 'SELECT' clause of a query.
	/// </summary>
	public sealed class Select
	{
		private ArrayList items = new ArrayList();

		/// <summary>
		/// Adds an item to the select list.
		/// </summary>
		public int Add(ISelectObject item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			return this.items.Add(item);
		}

		/// <summary>
		/// Removes all items.
		/// </summary>
		public void Clear()
		{
			this.items.Clear();
		}

		/// <summary>
		/// The number of items.
		/// </summary>
		[XmlIgnore]
		public int Count
		{
			get { return this.items.Count; }
		}

		/// <summary>
		/// Gets an item by its index.
		/// </summary>
		public ISelectObject this[int index]
		{
			get { return (ISelectObject)this.items[index]; }
		}

		/// <summary>
		/// The items, as they are written to XML (only columns are stored).
		/// </summary>
		[XmlElement("SelectColumn", typeof(SelectColumn))]
		public ArrayList Items
		{
			// The serializer fills this same list when reading; writing an item that is not a
			// SelectColumn fails, since only that type is declared.
			get { return this.items; }
		}

		/// <summary>
		/// Enumerates the items.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			// A public GetEnumerator lets foreach run over a Select.
			return this.items.GetEnumerator();
		}
	}
}
