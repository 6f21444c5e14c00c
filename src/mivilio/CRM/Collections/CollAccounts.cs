/*
 * Keeps a list of account unique IDs and builds each Account object only when it is first read,
 * then caches it in a parallel list of the same length. The collection is its own enumerator.
 * GetEnumerator resets the shared position and returns this, MoveNext advances it, and Current
 * reads through the indexer. Only one walk over it can be in progress at a time.
 */
using System;
using System.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Data;

namespace mivilio.CRM.Collections
{
	public class AccountsCollection : ICollection, System.Collections.IEnumerable, System.Collections.IEnumerator
	{
		private ICRMUser	_user;
		/// <summary>
		/// The caller's list is held by reference, and position i here always matches slot i of
		/// _members.
		/// </summary>
		private ArrayList	_UIDs;
		private ArrayList	_members;

		private int _position = -1;
		internal AccountsCollection(ICRMUser user, ArrayList UIDs)
		{
			if (user == null) throw new System.Data.NoNullAllowedException("You should provide a valid user!");
			_user = user;

			if (UIDs == null) throw new System.Data.NoNullAllowedException("UIDs cannot be null!");
			_UIDs = UIDs;

			// Each ID starts with a null slot, so Count equals the number of IDs and a null marks
			// an account not yet loaded.
			_members = new ArrayList(_UIDs.Count);
			for (int i=0; i<_UIDs.Count; i++) 
				_members.Add(null);
		}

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

		public Account this[int index]
		{
			get 
			{	
				if (index < 0 || index >= _members.Count) throw new Exception("Invalid index value!");
				if (_members[index] == null)
				
					_members[index] = new Account(_user, (string)_UIDs[index]);
				
				return (Account)_members[index]; 
			}
		}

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
		
		public Object Current { get{return this[_position];}}

		
	}
}
