/*
 * Turns a list of task identifiers into Task objects on demand, creating each one on its first
 * indexer read and caching it. The class is its own enumerator; GetEnumerator returns a shallow
 * copy with its own reset position. Reading Current before MoveNext, or after MoveNext returns
 * false, fails the index check.
 */
using System;
using System.Collections;
using System.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Data;

namespace mivilio.CRM.Data.Collections
{
	/// <summary>
	/// Summary description for TasksCollection.
	/// </summary>
	public class TasksCollection : ICollection, IEnumerable, IEnumerator
	{
		private ICRMUser _user;
		private ArrayList _UIDs;
		private ArrayList _members;
		private int _position = -1;
		internal TasksCollection(ICRMUser user, ArrayList UIDs)
		{
			if (user == null) throw new NoNullAllowedException("You should provide a valid user!");
			this._user = user;
			if (UIDs == null) throw new NoNullAllowedException("UIDs cannot be null!");
			this._UIDs = UIDs;
			// One null per identifier keeps Count equal to the identifier count, and a null slot
			// marks a task not yet loaded.
			this._members = new ArrayList(this._UIDs.Count);
			for(int i = 0; i < this._UIDs.Count; i++)
				this._members.Add(null);
		}
		public string UniqueID(int index)
		{
			return (string)this._UIDs[index];
		}
		public int Count
		{
			get { return this._members.Count; }
		}
		public bool IsSynchronized
		{
			get { return false; }
		}
		public object SyncRoot
		{
			get { return this; }
		}
		public void CopyTo(Array array, int index)
		{
			IEnumerator enumerator = this.GetEnumerator();
			while (enumerator.MoveNext())
				array.SetValue(enumerator.Current, index++);
		}
		public IEnumerator GetEnumerator()
		{
			// The copy shares the member list, so objects loaded during one loop are cached for
			// every other loop.
			TasksCollection enumerator = (TasksCollection)this.MemberwiseClone();
			enumerator.Reset();
			return enumerator;
		}
		public mivilio.CRM.Data.Task this[int index]
		{
			get 
			{ 
				if (index < 0 || index >= this._members.Count) throw new Exception("Invalid index value!");
				if (this._members[index] == null) this._members[index] = new mivilio.CRM.Data.Task(this._user, (string)_UIDs[index]);
				return (mivilio.CRM.Data.Task)this._members[index];
			}
		}
		public bool MoveNext()
		{
			// With three tasks, the position moves -1, 0, 1, 2; the fourth call finds 2 is not
			// below 2 and returns false without moving.
			if (this._position < this._members.Count - 1)
			{
				this._position++;
				return true;
			}
			else
				return false;
		}
		public void Reset()
		{
			this._position = -1;
		}
		public object Current 
		{ 
			get { return this[this._position]; }
		}

	}
}
