/*
 * Holds properties keyed by their Key. Lookups give null for a null or unknown key.
 */
using System;

namespace mivilio.CRM.Data.MetaData.Collections
{
	/// <summary>
	/// Properties of a type, by key
	/// </summary>
	public sealed class CRMPropertyCollection : CRMKeyedCollection
	{
		public CRMProperty this[string key]
		{
			get { return key == null ? null : base.BaseGet(key) as CRMProperty; }
		}

		public void Add(CRMProperty property)
		{
			// A null property is refused before its Key is read.
			if (property == null) throw new ArgumentException();
			base.BaseAdd(property.Key, property);
		}
	}
}
