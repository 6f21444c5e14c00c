/*
 * Stores CustomProperty values keyed by their property key on top of NameObjectCollectionBase.
 * Positional access returns key and value pairs, and key access returns the value as a
 * CustomProperty. The internal constructor copies an existing dictionary and can then lock the
 * collection, after which the base class refuses changes. Add and the key setter require the
 * supplied key to equal the value's own Property.Key, ignoring case.
 */
using System;
using System.Collections;

namespace mivilio.CRM.Data.Collections
{
	public sealed class CustomPropertyCollection: System.Collections.Specialized.NameObjectCollectionBase
	{
        /// <summary>
        /// A scratch entry reused by the positional indexer. DictionaryEntry is a struct, so each
        /// caller receives its own copy.
        /// </summary>
        private DictionaryEntry _de;

		public CustomPropertyCollection():base()
		{}

        internal CustomPropertyCollection(IDictionary d, bool bReadOnly):base()
        {
            for (IDictionaryEnumerator it = d.GetEnumerator(); it.MoveNext(); )
                base.BaseAdd((string)it.Key, it.Value);
            // Set after the copy loop, because once IsReadOnly is true the base class throws
            // NotSupportedException from BaseAdd.
            base.IsReadOnly = bReadOnly;
        }

        public DictionaryEntry this[int index]
        {
            get
            {
                _de.Key = base.BaseGetKey(index);
                _de.Value = base.BaseGet(index);
                return _de;
            }
        }
        public CustomProperty this[string key]
        {
            get
            {
                // Null or empty keys, missing keys and stored values that are not CustomProperty
                // all read as null; Contains below relies on this.
                if (key == null || key.Length == 0) return null;
                return base.BaseGet(key) as CustomProperty;
            }
            set
            {
                // A key that differs from value.Property.Key only by case passes, for example name
                // against Name. A mismatch or any null throws ArgumentException.
                if (key == null || value == null || key.Length == 0 || value.Property == null || string.Compare(key, value.Property.Key, true) != 0) 
                    throw new ArgumentException();
                base.BaseSet(key, value);
            }
        }
        public bool Contains(string key)
        {
            return (this[key] != null);
        }
        public string[] AllKeys
        {
            get {return base.BaseGetAllKeys();}
        }
        public Array AllValues
        {
            get {return base.BaseGetAllValues();}
        }
        public bool HasKeys
        {
            get {return base.BaseHasKeys();}
        }

        public void Add(string key, CustomProperty value)
        {
            if (key == null || value == null || key.Length == 0 || value.Property == null || string.Compare(key, value.Property.Key, true) != 0) 
                throw new ArgumentException();
            // After the key check, the entry is stored under value.Property.Key rather than under
            // the supplied spelling.
            this.Add(value);
        }

        public void Add(CustomProperty value)
        {
            if (value == null) throw new ArgumentException();
            base.BaseAdd(value.Property.Key, value);
        }

        public void Remove(string key)
        {
            base.BaseRemove(key);
        }
        public void Remove(int index)
        {
            base.BaseRemoveAt(index);
        }
        public void Clear()
        {
            base.BaseClear();
        }

        /// <summary>
        /// Lets code in the same assembly lock or unlock the collection; while it is locked, the
        /// add, set, remove and clear methods throw through the base class.
        /// </summary>
        internal void InternalSetReadonly(bool isReadonly)
        {
            base.IsReadOnly = isReadonly;
        }

        /// <summary>
        /// Enumerates a new array of the values. This method hides the base enumerator: foreach
        /// over a variable of this type yields CustomProperty values, while code holding the object
        /// as NameObjectCollectionBase or IEnumerable reaches the base enumerator, which yields
        /// keys.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return AllValues.GetEnumerator();
        }
	}
}
