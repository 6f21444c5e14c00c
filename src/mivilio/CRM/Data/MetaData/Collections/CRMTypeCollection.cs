using System;

namespace mivilio.CRM.Data.MetaData.Collections
{
	/// <summary>
	/// Business object types by key
	/// </summary>
	public sealed class CRMTypeCollection : CRMKeyedCollection
	{
		public CRMType this[string key]
		{
			get { return key == null ? null : base.BaseGet(key) as CRMType; }
		}

		internal void Add(CRMType type)
		{
			// BaseAdd does not replace an entry with the same key.
			base.BaseAdd(type.Key, type);
		}
	}
}
