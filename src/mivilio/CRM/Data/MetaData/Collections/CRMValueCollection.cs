using System;
using System.Collections;

namespace mivilio.CRM.Data.MetaData.Collections
{
	/// <summary>
	/// The values a property of an enumeration may take, in order
	/// </summary>
	public sealed class CRMValueCollection : CollectionBase
	{
		public CRMValue this[int index]
		{
			get { return (CRMValue)base.List[index]; }
		}

		public void Add(CRMValue value)
		{
			// Duplicates and null are accepted; order of adding is kept.
			base.List.Add(value);
		}

		internal CRMValueCollection Copy()
		{
			CRMValueCollection c = new CRMValueCollection();
			// The new list shares the same CRMValue instances.
			c.InnerList.AddRange(this.InnerList);
			return c;
		}
	}
}
