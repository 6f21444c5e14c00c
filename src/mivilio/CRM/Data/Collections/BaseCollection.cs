/*
 * Supplies the shared machinery for identifier-backed collections: a list of identifiers, a
 * parallel list of cached objects that starts with one null slot per identifier, and a cursor.
 * Subclasses add a typed indexer that fills a slot on first read, and implement Current through
 * it. Enumeration runs on a shallow copy made by GetEnumerator; its runtime type is the subclass,
 * so its Current is the subclass's.
 */
using System;
using System.Collections;
using System.Data;

namespace mivilio.CRM.Data.Collections
{
	public abstract class BaseCollection: ICollection, IEnumerable, IEnumerator
	{

        protected mivilio.CRM.Security.ICRMUser _user = null;
        protected ArrayList _UIDs = null;
        /// <summary>
        /// The constructor makes this list as long as _UIDs. Subclasses that add entries append to
        /// both so indexes keep matching.
        /// </summary>
        protected ArrayList _members = null;


        public string UniqueID(int index)
        {
            return (string)_UIDs[index];
        }


        /// <summary>
        /// -1 means before the first element; MoveNext raises it one step at a time up to Count -
        /// 1.
        /// </summary>
        protected int _position = -1;

        internal BaseCollection(mivilio.CRM.Security.ICRMUser user, ArrayList UIDs)
        {
            if (user == null) throw new NoNullAllowedException("You should provide a valid user!");
            _user = user;

            if (UIDs == null) throw new NoNullAllowedException("UIDs cannot be null!");
            _UIDs = UIDs;


            _members = new ArrayList(_UIDs.Count);
            for(int i = 0; i < _UIDs.Count; i ++) _members.Add(null);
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
            // MemberwiseClone shares _UIDs and _members with this instance. Objects built through
            // the clone are therefore cached here too, while the cursor is independent.
            BaseCollection e = (BaseCollection)MemberwiseClone();
            e.Reset();
            return e;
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

        public bool Contains(string id)
        {
            // Null and empty identifiers are rejected. The match uses ArrayList.Contains, which
            // compares with Equals, so it is exact and case-sensitive.
            if (id == null || id == string.Empty) throw new ArgumentNullException("id");
            return this._UIDs.Contains(id);
        }

        #region IEnumerator Members

        public abstract object Current
        {
            get;
        }

        #endregion
    }
}
