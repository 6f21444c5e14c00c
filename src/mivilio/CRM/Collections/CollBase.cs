/*
 * Shared base for collections that load business objects lazily from a list of unique IDs. It
 * keeps the user, the ID list, a same-length list of cached objects and the enumeration position.
 * Subclasses supply a typed indexer and Current, which read the slot at _position. As in the
 * standalone collections, GetEnumerator returns the collection itself after resetting that
 * position.
 */
using System;
using System.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Data;

namespace mivilio.CRM.Collections
{
	public abstract class BaseCollection : ICollection, System.Collections.IEnumerable, System.Collections.IEnumerator
	{
		#region Member Data
		protected ICRMUser			_user;
		protected ArrayList		_UIDs;
		protected ArrayList		_members;
		protected int _position = -1;
		#endregion
	
		#region Constructor and Constructor Helpers
		internal BaseCollection(ICRMUser user, ArrayList UIDs)
		{	
			if (user == null) throw new System.Data.NoNullAllowedException("You should provide a valid user!");
			_user = user;

			if (UIDs == null) throw new System.Data.NoNullAllowedException("UIDs cannot be null!");
			_UIDs = UIDs;
			// Every ID starts with a null slot, which keeps the two lists aligned and marks the
			// objects not yet loaded.
			_members = new ArrayList(_UIDs.Count);
			for (int i=0; i<_UIDs.Count; i++) 
				_members.Add(null);
		}
		#endregion
		#region Properties & methods

		public string UniqueID(int index)
		{
			return (string)_UIDs[index];
		}

		public int Count {get {return _members.Count;}}
		public bool IsSynchronized {get {return false;}}
		public Object SyncRoot {get {return this;}}
		
		public void CopyTo(Array array, int index) 
		{
			IEnumerator e = GetEnumerator();
			while (e.MoveNext()) array.SetValue(e.Current, index++);
		}

		public IEnumerator GetEnumerator() {Reset(); return this;}

		public bool MoveNext()
		{
			if (_position < _members.Count-1)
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
		
		/// <summary>
		/// A null or empty id throws. Any other id is matched by value against the raw ID list,
		/// without loading any object.
		/// </summary>
		public bool Contains(string id)
		{
			if (id == null || id == string.Empty) throw new System.ArgumentNullException("id");

			return _UIDs.Contains(id);
		}
		public abstract object Current {get;}
		
		#endregion
	}

	

	
}
