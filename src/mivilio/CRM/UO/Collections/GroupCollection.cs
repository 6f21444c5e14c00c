using System;
using System.Collections;

namespace mivilio.CRM.UO.Collections
{
	/// <summary>
	/// This class represents the collection used
	/// for holding groups of:
	///		Layout
	/// </summary>
	[Serializable] 
	public sealed class GroupCollection : ICollection, IEnumerable
	{
		//  parent
		private LayoutCell _parent;

		//  array list used for keeping the collection
		private ArrayList _groups = new ArrayList();
		
		//  ctors
		internal GroupCollection(LayoutCell parent)
		{
			_parent = parent;
		}

		/// <summary>
		/// Adds a layout group to end of the collection
		/// </summary>
		/// <param name="group">Layout group to add</param>
		/// <returns>Index of added layout group</returns>
		public int Add(LayoutGroup group)
		{
			if(group == null)
				throw new ArgumentNullException("group");
			// The group takes this collection's owner as its parent before it is stored.
			group.Parent = _parent;
			return _groups.Add(group);
		}
	
		/// <summary>
		/// Inserts a layout group into the collection at specified index
		/// </summary>
		/// <param name="index">Zero-based index where to insert the layout cell</param>
		/// <param name="item">Layout group to insert</param>
		public void AddAt(int index, LayoutGroup item)
		{
			if(item == null)
				throw new ArgumentNullException("item");
			// Accepts index 0 through Count, where Count appends; groups at or after index shift
			// up by one.
			_groups.Insert(index, item);
		}
	
		/// <summary>
		/// Removes a layout group at specified location
		/// </summary>
		/// <param name="index">Zero-based index of element to remove</param>
		public void Remove(int index)
		{
			_groups.RemoveAt(index);
		}

		/// <summary>
		/// Removes specified layout group
		/// </summary>
		/// <param name="item">Layout group to remove</param>
		public void Remove(LayoutGroup item)
		{
			// Only the first group equal to the argument is removed; an absent group is ignored.
			_groups.Remove(item);
		}

		/// <summary>
		/// Removes all elements
		/// </summary>
		public void Clear()
		{
			_groups.Clear();
		}
		///<summary>
		/// Item indexer
		///</summary>
		public LayoutGroup this[int index]
		{
			get
			{
				// An index outside 0 to Count minus one throws ArgumentOutOfRangeException.
				return (LayoutGroup)_groups[index];
			}
		}

		///<summary>
		/// Count Property
		///</summary>
		public int Count
		{
			get
			{
				return _groups.Count;
			}
		}

		///<summary>
		/// CopyTo Method
		///</summary>
		public void CopyTo(Array array, int index)
		{
			_groups.CopyTo(array, index);
		}
	
		///<summary>
		/// SyncRoot Property
		///</summary>
		object System.Collections.ICollection.SyncRoot
		{
			get
			{
				return _groups.SyncRoot;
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
				return _groups.IsSynchronized;
			}
		}
	
		///<summary>
		/// GetEnumerator Method
		///</summary>
		public IEnumerator GetEnumerator()
		{
			return _groups.GetEnumerator();
		}
	}
}
