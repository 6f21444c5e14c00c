/*
 * Holds activities of mixed kinds. Each one is a unique ID plus a type name, kept in two parallel
 * lists next to a third list of loaded objects. Entries added by ID and type leave the object slot
 * empty, and the indexer later builds a Task or Event from the type name. The three lists are
 * created on the first add, so a new collection reports zero items and MoveNext returns false. As
 * with the other collections, it enumerates itself through a shared position that GetEnumerator
 * resets.
 */
using System;
using System.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Data;

namespace mivilio.CRM.Collections
{
	public class ActivitiesCollection : ICollection, System.Collections.IEnumerable, System.Collections.IEnumerator
	{
		#region Private member data
		private ICRMUser	_user;
		private ArrayList	_BOIDs;
		private ArrayList	_BOTypes;
		private ArrayList	_members;

		#endregion
		#region Constructors
		private int _position = -1;
		internal ActivitiesCollection(ICRMUser user)
		{
			if (user == null) throw new System.Data.NoNullAllowedException("You should provide a valid user!");
			_user = user;
		}
		#endregion
		#region Instance properties and methods

		public int Count {get {if(_members != null)return _members.Count; else return 0;}}
		public bool IsSynchronized {get {return false;}}
		public Object SyncRoot {get {return this;}}
		
		public void CopyTo(Array array, int index) 
		{
			IEnumerator e = GetEnumerator();
			while (e.MoveNext()) array.SetValue(e.Current, index++);
		}
		
		public void CopyTo(ActivitiesCollection activities) 
		{
			IEnumerator e = GetEnumerator();
			// GetEnumerator has already reset the position. Each Current goes through the indexer,
			// so an entry whose type is neither task nor event comes back null, and Add then
			// throws NoNullAllowedException.
			e.Reset();
			while (e.MoveNext()) activities.Add(e.Current as IActivity);
		}

		public System.Collections.IEnumerator GetEnumerator() {Reset(); return this;}

		public IActivity this[int index]
		{
			get 
			{	
				if (index < 0 || index >= _members.Count) throw new Exception("Invalid index value!");
				if (_members[index] == null)
				{
					// The type match ignores case and padding. For example, " event " trims to
					// "event", upper-cases to "EVENT" and yields an Event. Any other name returns
					// null and leaves the slot empty, so it is tried again on the next read.
					switch (_BOTypes[index].ToString().Trim().ToUpper())
					{
						case "TASK": 
							_members[index] = new Task(_user, (string)_BOIDs[index]);
							break;
						case "EVENT":
							_members[index] = new Event(_user, (string)_BOIDs[index]);
							break;
						default:
							return null;
					}
				}
				return (IActivity)_members[index]; 
			}
		}

		public int Add(IActivity activity)
		{
			return AddAt(-1, activity);
		}		

		public int AddAt(int index, IActivity activity)
		{
			if (activity == null) throw new System.Data.NoNullAllowedException();
			if (_members == null) _members = new ArrayList();
			if (_BOIDs == null) _BOIDs = new ArrayList();
			if (_BOTypes == null) _BOTypes = new ArrayList();

			// With -1 the entry is appended and the result is its new position, taken from the
			// last list Add. Otherwise the activity is inserted and the given index is returned
			// unchanged.
			int result = index;
			if (index == -1) 
			{
				_members.Add(activity);
				result = _BOIDs.Add(activity.UniqueID);
				result = _BOTypes.Add(activity.GetType().Name);
			}
			else
			{
				_members.Insert(index, activity);
				_BOIDs.Insert	(index, activity.UniqueID);
				_BOTypes.Insert (index, activity.GetType().Name);
			}

			return result;
		}

		internal int Add(string boID, string boType)
		{
			return AddAt(-1, boID, boType);
		}		

		/// <summary>
		/// This works like the object overload but stores a null slot, so the Task or Event is only
		/// built when the indexer first reads it.
		/// </summary>
		internal int AddAt(int index, string boID, string boType)
		{
			if (_members == null) _members = new ArrayList();
			if (_BOIDs == null) _BOIDs = new ArrayList();
			if (_BOTypes == null) _BOTypes = new ArrayList();

			int result = index;
			if (index == -1) 
			{
				_members.Add(null);
				result = _BOIDs.Add(boID);
				result = _BOTypes.Add(boType);
			}
			else
			{
				_members.Insert(index, null);
				_BOIDs.Insert(index, boID);
				_BOTypes.Insert(index, boType);
			}

			return result;
		}
		public bool MoveNext()
		{
			if (_members == null) return false;
			else if (_position < _members.Count-1)
			{
				_position++;
				return true;
			}
			else return false;
		}
		
		public void Reset()
		{
			_position = -1;
		}
		
		public Object Current { get {return this[_position];}}

		#endregion

	}
}
