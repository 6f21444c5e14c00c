/*
 * Holds page-layout unique IDs and creates each PageLayout only when it is first indexed, caching
 * it in a slot list that runs parallel to the IDs. The class is also its own enumerator:
 * GetEnumerator returns a shallow clone reset to -1, so each loop keeps its own position while
 * sharing the ID and cache lists.
 */
using System;
using System.Collections;
using mivilio.CRM.Security;
using System.Data;

namespace mivilio.CRM.UO.Collections
{
	/// <summary>
	/// Lazily loaded collection of page layouts identified by their unique IDs.
	/// </summary>
	public class PageLayoutsCollection : ICollection, IEnumerable, IEnumerator
	{
		private ICRMUser _user;

		private ArrayList _UIDs;

		private ArrayList _members;

		private int _position = -1;

		internal PageLayoutsCollection(ICRMUser user, ArrayList UIDs)
		{
			if(user == null)
				throw new NoNullAllowedException("You should provide a valid user!");
			_user = user;

			if(UIDs == null)
				throw new NoNullAllowedException("UIDs cannot be null!");
			_UIDs = UIDs;

			// One null slot per ID keeps Count equal to the ID count; null means the layout is not
			// loaded yet.
			_members = new ArrayList(_UIDs.Count);
			for (int i = 0; i < _UIDs.Count; i++)
				_members.Add(null);
		}

		public string UniqueID(int index)
		{
			return (string)_UIDs[index];
		}

		public int Count
		{
			get
			{
				return _members.Count;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public object SyncRoot
		{
			get
			{
				return this;
			}
		}

		public void CopyTo(Array array, int index)
		{
			IEnumerator list = this.GetEnumerator();
			while(list.MoveNext())
				array.SetValue(list.Current, index++);
		}

		public IEnumerator GetEnumerator()
		{
			PageLayoutsCollection e = (PageLayoutsCollection)MemberwiseClone();
			e.Reset();
			return e;
		}

		public PageLayout this[int index]
		{
			get
			{
				if(index < 0 || index >= _members.Count)
					throw new Exception("Invalid index value!");
				// Later reads, including those through enumerator clones, reuse this cached
				// instance.
				if(_members[index] == null)
					_members[index] = new PageLayout(_user, (string)_UIDs[index]);
				return (PageLayout)_members[index];
			}
		}

		public bool MoveNext()
		{
			// With three items, the position steps -1→0→1→2, then the next call returns false.
			if(_position < (_members.Count - 1))
			{
				_position++;
				return true;
			}
			else
				return false;
		}

		public void Reset()
		{
			_position = -1;
		}

		public object Current
		{
			get
			{
				return this[_position];
			}
		}
	}
}
