/*
 * Tracks products by identifier with lazy loading and soft deletion, using three parallel lists
 * for identifiers, built Product objects and a deleted flag per entry. Remove only sets the flag,
 * so Count still includes removed entries, while MoveNext, FindProduct and Contains skip them.
 * Products can be added by identifier, which leaves the object slot empty for the indexer to
 * build, or as objects, which are rejected when a live entry with the same identifier exists.
 * GetEnumerator returns a shallow copy with its own cursor that shares all three lists.
 */
using System;
using System.Collections;
using System.Data;
namespace mivilio.CRM.Data.Collections
{
    public class ProductsCollection: ICollection, IEnumerable, IEnumerator
    {
        private mivilio.CRM.Security.ICRMUser _user = null;
        private ArrayList _UIDs = null;
        private ArrayList _members = null;
        /// <summary>
        /// One flag per entry; true marks a removed entry that stays in place, so the indexes of
        /// later entries do not shift.
        /// </summary>
        private ArrayList _deleted = null;
        private int _position = -1;

        /// <summary>
        /// Leaves all three lists null; only the second constructor creates them.
        /// </summary>
        internal ProductsCollection(mivilio.CRM.Security.ICRMUser user)
        {
            if (user == null) throw new NoNullAllowedException("You should provide a valid user!");
            _user = user;
        }

        internal ProductsCollection(mivilio.CRM.Security.ICRMUser user, ArrayList UIDs): this(user)
        {
            if (UIDs == null) throw new NoNullAllowedException("UIDs cannot be null!");
            _UIDs = UIDs;
            _members = new ArrayList(_UIDs.Count);
            // Every entry starts live, so each identifier gets a false flag next to its null
            // object slot.
            _deleted = new ArrayList(_UIDs.Count);
            for (int i = 0; i < _UIDs.Count; i++) 
            {
                _members.Add(null);
                _deleted.Add(false);
            }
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

        public bool IsDeleted(int index)
        {
            return (bool)_deleted[index];
        }

        public IEnumerator GetEnumerator()
        {
            // The copy shares all three lists, so a Remove during a loop is seen by the loop's
            // later MoveNext calls.
            ProductsCollection e = (ProductsCollection)MemberwiseClone();
            e.Reset();
            return e;
        }

        public Product this[int index]
        {
            get
            {
                if (index < 0 || index >= _members.Count) throw new Exception("Invalid index value!");
                // Does not check the deleted flag, so a removed product can still be read by its
                // index.
                if (_members[index] == null) _members[index] = new Product(_user, (string)_UIDs[index]);
                return (Product)_members[index];
            }
        }

        public Product this[string productID]
        {
            get
            {
                // An identifier that is absent, or present only as deleted, gives -1, which the
                // integer indexer rejects with its "Invalid index value!" exception.
                return this[this.FindProduct(productID)];
            }
        }

        // IEnumerator
        public bool MoveNext()
        {
            // Skips deleted entries. With flags false, true, false the cursor goes from -1 to 0,
            // then passes 1 and stops at 2, and the next call returns false at 3.
            do
            {
                _position++;
                if (_position >= _UIDs.Count) return false;
            } while (IsDeleted(_position));
            return true;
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

        public void Add(string productID)
        {
            // Does not look for an existing live entry with the same identifier, unlike
            // Add(Product).
            if (productID == null || productID == string.Empty) throw new ArgumentNullException("productID");
            _UIDs.Add(productID);
            _members.Add(null);
            _deleted.Add(false);
        }

        public void Add(Product item)
        {
            if (item == null) throw new ArgumentNullException("item");
            // Only live entries count, so a product removed earlier can be added again as a new
            // entry at the end; the flagged entry stays.
            if (FindProduct(item.UniqueID) >= 0) throw new ArgumentException(string.Format("The Product '{0}' is already in the list", item.DisplayName));
            _UIDs.Add(item.UniqueID);
            _members.Add(item);
            _deleted.Add(false);
        }

        public bool Remove(Product item)
        {
            if (item == null) throw new ArgumentNullException("item");
            return this.Remove(item.UniqueID);
        }

        public bool Remove(string productID)
        {
            if (productID == null) throw new ArgumentNullException("productID");
            int ind = this.FindProduct(productID);
            // The entry stays in all three lists; only its flag flips, so Count is unchanged and
            // IsDeleted(ind) turns true.
            if (ind >= 0) this._deleted[ind] = true;
            return ind >= 0;
        }

        public int FindProduct(Product product)
        {
            return this.FindProduct(product.UniqueID);
        }

        public int FindProduct(string productID)
        {
            for (int i = 0; i < this._UIDs.Count; i++)
            {
                // Compares with string.CompareTo, which is culture-sensitive, and returns the
                // first live match in list order.
                if (!IsDeleted(i) && productID.CompareTo(this._UIDs[i])==0) return i;
            }
            return -1;
        }

        public bool Contains(Product product)
        {
            return this.Contains(product.UniqueID);
        }

        public bool Contains(string productID)
        {
            // True only for a live entry; removed products report false.
            return this.FindProduct(productID) > -1;
        }
    }
}
