/*
 * Turns a list of contact identifiers into Contact objects on demand. The indexer fills a parallel
 * cache the first time each index is read, so later reads return the same Contact instance.
 * GetEnumerator returns a shallow copy with a reset cursor; the copy shares the identifier and
 * cache lists, so contacts loaded while looping remain cached.
 */
using System;
using System.Collections;
using System.Data;
namespace mivilio.CRM.Data.Collections
{
    public class ContactsCollection: ICollection, IEnumerable, IEnumerator
    {
        private mivilio.CRM.Security.ICRMUser _user = null;
        private ArrayList _UIDs = null;
        private ArrayList _members = null;
        private int _position = -1;

        internal ContactsCollection(mivilio.CRM.Security.ICRMUser user, ArrayList UIDs)
        {
            if (user == null) throw new NoNullAllowedException("You should provide a valid user!");
            _user = user;

            if (UIDs == null) throw new NoNullAllowedException("UIDs cannot be null!");
            _UIDs = UIDs;

            // The cache starts as one null per identifier; Count is taken from this list, so it
            // matches the identifier count at once.
            _members = new ArrayList(_UIDs.Count);
            for (int i = 0; i < _UIDs.Count; i++) _members.Add(null);
        }

        public string UniqueID(int index)
        {
            return (string)_UIDs[index];
        }

        // ICollection
        public int Count { get { return _members.Count; } }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return this; } }

        public void CopyTo(Array array, int index)
        {
            IEnumerator e = GetEnumerator();
            while (e.MoveNext()) array.SetValue(e.Current, index++);
        }

        // IEnumerable
        public IEnumerator GetEnumerator()
        {
            // Only the copy's position changes during a loop; this instance's own cursor stays
            // where it was.
            ContactsCollection e = (ContactsCollection)MemberwiseClone();
            e.Reset();
            return e;
        }

        public Contact this[int index]
        {
            get
            {
                // Negative or too large indexes throw a plain Exception with an "Invalid index
                // value!" message, not IndexOutOfRangeException.
                if (index < 0 || index >= _members.Count) throw new Exception("Invalid index value!");
                if (_members[index] == null) _members[index] = new Contact(_user, (string)_UIDs[index]);
                return (Contact)_members[index];
            }
        }

        // IEnumerator
        public bool MoveNext()
        {
            if (_position < _members.Count - 1)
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
                // Reading this at position -1, before MoveNext, hits the range check above.
                return this[_position];
            }
        }
    }
}
