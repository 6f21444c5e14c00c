/*
 * Keeps activities as three parallel lists: identifiers, type names and loaded objects. The
 * indexer builds a Task or an Event from the stored type name the first time an empty slot is
 * read. Entries arrive either as whole activities through Add and AddAt, or as identifier and type
 * pairs through the internal overloads, which leave the object slot empty until it is read. All
 * three lists are created on the first add, so a new collection has Count 0 and no lists.
 * GetEnumerator hands out a shallow copy that shares these lists but keeps its own cursor.
 */
using System;
using System.Collections;
using System.Data;
namespace mivilio.CRM.Data.Collections
{
    public class ActivitiesCollection: ICollection, IEnumerable, IEnumerator
    {
        private mivilio.CRM.Security.ICRMUser _user = null;
        /// <summary>
        /// Position i in _BOIDs, _BOTypes and _members describes the same activity. Every add
        /// writes all three at the same position so they stay aligned.
        /// </summary>
        private ArrayList _BOIDs = null;
        private ArrayList _BOTypes = null;
        private ArrayList _members = null;
        private int _position = -1;

        /// <summary>
        /// Unlike the identifier-list collections, this one starts empty; the lists appear on the
        /// first call to an add method.
        /// </summary>
        internal ActivitiesCollection(mivilio.CRM.Security.ICRMUser user)
        {
            if (user == null) throw new NoNullAllowedException("You should provide a valid user!");
            _user = user;
        }

        // ICollection

        public int Count
        {
            get
            {
                // The lists are null until something is added, so a fresh collection reports 0
                // here.
                if(_members != null)
                    return _members.Count;
                else
                    return 0;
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
            IEnumerator e = GetEnumerator();
            while(e.MoveNext()) array.SetValue(e.Current, index++);
        }
        public void CopyTo(ActivitiesCollection activities) 
        {
            IEnumerator e = GetEnumerator();
            // An activity whose stored type the indexer cannot build reads as null. Add then
            // throws NoNullAllowedException, which stops the copy at that entry.
            e.Reset();
            while(e.MoveNext()) activities.Add(e.Current as IActivity);
        }

        // IEnumerable
        public IEnumerator GetEnumerator()
        {
            // The clone shares all three lists, so Tasks and Events built during a loop are cached
            // for the original as well.
            ActivitiesCollection e = (ActivitiesCollection)MemberwiseClone();
            e.Reset();
            return e;
        }

        public IActivity this[int index]
        {
            get
            {
                if (index < 0 || index >= _members.Count) throw new Exception("Invalid index value!");
                if (_members[index] == null)
                {
                    // The stored name is trimmed and upper-cased, so a name taken from
                    // activity.GetType().Name, such as Task, matches TASK. Any other name returns
                    // null and leaves the slot empty, so the next read tries again.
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
            if(null == activity) throw new NoNullAllowedException();
			if (null == _members) _members = new ArrayList();
			if (null == _BOIDs) _BOIDs = new ArrayList();
			if (null == _BOTypes) _BOTypes = new ArrayList();
			// With index -1 the entry is appended and pos becomes its new position, taken from the
			// last list; for example, it is 2 when two entries were already present. Any other
			// index is returned unchanged, and ArrayList.Insert rejects other negative values and
			// values above Count.
			int pos = index;
			if (index == -1) 
			{
				_members.Add(activity);
				pos = _BOIDs.Add(activity.UniqueID);
				pos = _BOTypes.Add(activity.GetType().Name);
			} 
			else
			{
				_members.Insert(index, activity);
				_BOIDs.Insert(index, activity.UniqueID);
				_BOTypes.Insert(index, activity.GetType().Name);
			}
			return pos;
        }



        internal int Add(string boID, string boType) 
		{
			return AddAt(-1, boID, boType);
		}
        /// <summary>
        /// Registers an activity by identifier and type name only. Its object slot stays null, so
        /// the indexer builds it from the type name on first read.
        /// </summary>
        internal int AddAt(int index, string boID, string boType) 
		{
			if (null == _members) _members = new ArrayList();
			if (null == _BOIDs) _BOIDs = new ArrayList();
			if (null == _BOTypes) _BOTypes = new ArrayList();
			int pos = index;
			if (index == -1) 
			{
				_members.Add(null);
				pos = _BOIDs.Add(boID);
				pos = _BOTypes.Add(boType);
			} 
			else
			{
				_members.Insert(index, null);
				_BOIDs.Insert(index, boID);
				_BOTypes.Insert(index, boType);
			}
			return pos;
        }

        // IEnumerator

        public bool MoveNext()
        {
			// With no lists yet there is nothing to visit.
			if (_members == null) return false;
            else if (_position < _members.Count - 1)
            {
                _position++;
                return true;
            }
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
                // The first MoveNext must come before this; at position -1 the indexer's range
                // check throws.
                return this[_position];
            }
        }
    }
}
