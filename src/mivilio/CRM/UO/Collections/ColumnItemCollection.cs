using System;
using System.Collections;

namespace mivilio.CRM.UO.Collections
{
	/// <summary>
	/// This class represents the collection used
	/// for holding the layout column items.
	/// </summary>
	[Serializable] 
	public class ColumnItemCollection : ICollection , IEnumerable
	{
		//  parent
		private LayoutCell _parent;

		//  array list used for keeping the collection
		private ArrayList _items = new ArrayList();

		//  ctors
		internal ColumnItemCollection(LayoutCell parent)
		{
			_parent = parent;
		}
		
		/// <summary>
		/// Adds a layout cell to end of the collection
		/// </summary>
		/// <param name="item">Layout cell to add</param>
		/// <returns>Index of added layout cell</returns>	
		public int Add(ColumnItem item)
		{
			if(item == null)
				throw new ArgumentNullException("item");
			// The item takes this collection's owner as its parent before it is stored.
			item.Parent = _parent;
			return _items.Add(item);
		}
	
		/// <summary>
		/// Inserts a layout cell into the collection at specified index
		/// </summary>
		/// <param name="index">Zero-based index where to insert the layout cell</param>
		/// <param name="item">Layout cell to insert</param>
		public void InsertAt(int index, ColumnItem item)
		{
			// Accepts index 0 through Count, where Count appends; items at or after index shift up
			// by one.
			_items.Insert(index, item);
		}

		/// <summary>
		/// Removes a element at specified location
		/// </summary>
		/// <param name="index">Zero-based index of element to remove</param>
		public void Remove(int index)
		{
			_items.RemoveAt(index);
		}

		/// <summary>
		/// Removes specified column item
		/// </summary>
		/// <param name="item">Column item to remove</param>
		public void Remove(ColumnItem item)
		{
			// ArrayList.Remove drops only the first item equal to the argument and does nothing
			// when none matches.
			_items.Remove(item);
		}

		/// <summary>
		/// Removes all elements
		/// </summary>
		public void Clear()
		{
			_items.Clear();
		}

		///<summary>
		/// Item indexer
		///</summary>
		public ColumnItem this[int index]
		{
			get
			{
				return (ColumnItem)_items[index];
			}
		}
	
		public void Replace(ColumnItem oldItem, ColumnItem newItem)
		{
			// IndexOf returns -1 when oldItem is absent, so nothing is replaced and newItem keeps
			// its own parent; only the first occurrence is replaced.
			int ind = _items.IndexOf(oldItem);
			if(ind >= 0 && ind < _items.Count)
			{
				_items[ind] = newItem;
				newItem.Parent = _parent;
			}
		}

		///<summary>
		/// IsSynchronized Property
		///</summary>
		bool System.Collections.ICollection.IsSynchronized
		{
			get
			{
				// Mirrors the inner ArrayList, which reports false unless it is a synchronized
				// wrapper.
				return _items.IsSynchronized;
			}
		}

		///<summary>
		/// Count Property
		///</summary>
		public int Count
		{
			get
			{
				return _items.Count;
			}
		}

		///<summary>
		/// CopyTo Method
		///</summary>
		public void CopyTo(Array array, int index)
		{
			_items.CopyTo(array, index);
		}
	
		///<summary>
		/// SyncRoot Property
		///</summary>
		object System.Collections.ICollection.SyncRoot
		{
			get
			{
				return _items.SyncRoot;
			}
		}

		///<summary>
		/// GetEnumerator Method
		///</summary>
		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}
}
