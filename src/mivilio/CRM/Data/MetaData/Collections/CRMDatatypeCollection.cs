/*
 * Holds datatypes keyed by their Key, case-insensitively. The indexer gives null for a null key,
 * for an unknown key or for an item that is not a CRMDatatype.
 */
using System;
using mivilio.CRM.Data.MetaData.Datatype;

namespace mivilio.CRM.Data.MetaData.Collections
{
	/// <summary>
	/// Datatypes by key
	/// </summary>
	public sealed class CRMDatatypeCollection : CRMKeyedCollection
	{
		public CRMDatatype this[string key]
		{
			get { return key == null ? null : base.BaseGet(key) as CRMDatatype; }
		}

		internal void Add(CRMDatatype datatype)
		{
			base.BaseAdd(datatype.Key, datatype);
		}
	}
}
