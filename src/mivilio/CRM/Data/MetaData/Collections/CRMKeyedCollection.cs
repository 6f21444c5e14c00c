using System;
using System.Collections;
using System.Collections.Specialized;

namespace mivilio.CRM.Data.MetaData.Collections
{
	/// <summary>
	/// Base of the metadata collections: items kept by key (case-insensitive), enumerated as values
	/// </summary>
	public abstract class CRMKeyedCollection : NameObjectCollectionBase
	{
		private DictionaryEntry _de;

		/// <summary>
		/// Returns the key and the item at the given position
		/// </summary>
		public DictionaryEntry this[int index]
		{
			get
			{
				// _de is a struct, so each call returns its own copy.
				_de.Key = base.BaseGetKey(index);
				_de.Value = base.BaseGet(index);
				return _de;
			}
		}

		public bool Contains(string key)
		{
			// A null key, or a key whose item is null, counts as absent.
			return key != null && base.BaseGet(key) != null;
		}

		internal void InternalSetReadonly(bool isReadonly)
		{
			// While read-only, adding or setting throws NotSupportedException.
			base.IsReadOnly = isReadonly;
		}

		public override IEnumerator GetEnumerator()
		{
			return base.BaseGetAllValues().GetEnumerator();
		}
	}
}
