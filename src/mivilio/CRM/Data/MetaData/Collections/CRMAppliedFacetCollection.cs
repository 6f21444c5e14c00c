using System;

namespace mivilio.CRM.Data.MetaData.Collections
{
	/// <summary>
	/// The facets applied on a property, by facet key; applying a facet again replaces it
	/// </summary>
	public sealed class CRMAppliedFacetCollection : CRMKeyedCollection
	{
		public CRMAppliedFacet this[string key]
		{
			get { return key == null ? null : base.BaseGet(key) as CRMAppliedFacet; }
		}

		public void Add(CRMAppliedFacet facet)
		{
			if (facet == null) throw new ArgumentException();
			// BaseSet replaces an entry with the same key, so a facet key appears at most once.
			base.BaseSet(facet.Facet.Key, facet);
		}

		public void Clear()
		{
			base.BaseClear();
		}

		internal CRMAppliedFacetCollection Copy()
		{
			// Each facet is copied, so changes to the copy do not reach this collection.
			CRMAppliedFacetCollection c = new CRMAppliedFacetCollection();
			foreach (CRMAppliedFacet f in this)
				c.Add(f.Copy());
			return c;
		}
	}
}
