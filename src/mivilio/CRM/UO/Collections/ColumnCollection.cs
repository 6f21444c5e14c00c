using System;
using System.Collections;

namespace mivilio.CRM.UO.Collections
{
	/// <summary>
	/// This class represents the collection used
	/// for holding columns of layout group.
	/// </summary>
	[Serializable] 
	public sealed class ColumnCollection : ICollection, IEnumerable
	{
		//  parent
		private LayoutCell _parent;

		//  array list used for keeping the collection
		private ArrayList _columns = new ArrayList();

		// ctors
		internal ColumnCollection(LayoutCell parent)
		{
			_parent = parent;
		}

		/// <summary>
		/// Adds a layout cell to end of the collection
		/// </summary>
		/// <param name="column">Layout cell to add</param>
		/// <returns>Index of added layout cell</returns>
		public int Add(LayoutColumn column)
		{
			if(column == null)
				throw new ArgumentNullException("column");
			// The column takes this collection's owner as its parent before it is stored, so every
			// column reached through the indexer reports that parent.
			column.Parent = _parent;
			// ArrayList.Add returns the zero-based slot the column now holds, which is Count minus
			// one after the call.
			return _columns.Add(column);
		}

		/// <summary>
		/// Removes a element at specified location
		/// </summary>
		/// <param name="index">Zero-based index of element to remove</param>
		public void Remove(int index)
		{
			_columns.RemoveAt(index);
		}

		/// <summary>
		/// Removes all elements
		/// </summary>
		public void Clear()
		{
			_columns.Clear();
		}
		///<summary>
		/// Item indexer
		///</summary>
		public LayoutColumn this[int index]
		{
			get
			{
				// Add only accepts LayoutColumn, so this cast holds; an index outside 0 to Count
				// minus one throws ArgumentOutOfRangeException.
				return (LayoutColumn)_columns[index];
			}
		}

		///<summary>
		/// Count Property
		///</summary>
		public int Count
		{
			get
			{
				return _columns.Count;
			}
		}

		///<summary>
		/// CopyTo Method
		///</summary>
		public void CopyTo(Array array, int index)
		{
			_columns.CopyTo(array, index);
		}
	
		///<summary>
		/// SyncRoot Property
		///</summary>
		object System.Collections.ICollection.SyncRoot
		{
			get
			{
				return _columns.SyncRoot;
			}
		}

		///<summary>
		/// IsSynchronized Property
		///</summary>
		bool System.Collections.ICollection.IsSynchronized
		{
			get
			{
				// Always false, so callers sharing this collection across threads must lock
				// SyncRoot themselves.
				return false;
			}
		}
	
		///<summary>
		/// GetEnumerator Method
		///</summary>
		public IEnumerator GetEnumerator()
		{
			return _columns.GetEnumerator();
		}
	}
}
