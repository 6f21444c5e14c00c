/*
 * Keeps an ordered list of business objects supplied directly, creating the backing list on the
 * first add or enumeration. Unlike the ID-based collections it loads nothing and returns a fresh
 * ArrayList enumerator on each call.
 */
using System;
using System.Collections;

using mivilio.CRM.Data;

namespace mivilio.CRM.Collections
{
	public class RelatedToCollection : ICollection
	{
		private ArrayList _members;

		internal RelatedToCollection() {}

		public int Count {get {if(_members != null)return _members.Count; else return 0;}}
		public bool IsSynchronized {get {return false;}}
		public Object SyncRoot {get {return this;}}
		
		public void CopyTo(Array array, int index) 
		{
			IEnumerator e = GetEnumerator();
			while (e.MoveNext()) array.SetValue(e.Current, index++);
		}

		public System.Collections.IEnumerator GetEnumerator() 
		{
			if (_members == null) _members = new ArrayList();
			// Enumerates the range from 0 for Count items, which is the whole list.
			return _members.GetEnumerator(0, Count);
		}

		/// <summary>
		/// Returns null when nothing was ever added. Otherwise an out-of-range index throws from
		/// ArrayList.
		/// </summary>
		public BusinessObject this[int index] {get {if (_members != null)return (BusinessObject)_members[index]; else return null;}}

		public int Add(BusinessObject businessObject)
		{
			if (_members == null) _members = new ArrayList();
			return _members.Add(businessObject);
		}

		public void Remove(BusinessObject businessObject)
		{
			// Removes the first matching entry, and does nothing if the object is absent or the
			// list was never created.
			if (_members != null) _members.Remove(businessObject);
		}

		public void Clear()
		{
			if (_members != null) _members.Clear();
		}

		internal void Save()
		{}
	}
}
