using System;

namespace mivilio.CRM.Data.MetaData.Collections
{
	/// <summary>
	/// The facets a datatype can be constrained with, by facet key
	/// </summary>
	public sealed class CRMApplicableFacetCollection : CRMKeyedCollection
	{
		public CRMApplicableFacet this[string key]
		{
			get { return key == null ? null : base.BaseGet(key) as CRMApplicableFacet; }
		}

		internal void Add(CRMApplicableFacet facet)
		{
			// BaseAdd does not replace an entry with the same key; the indexer then returns the
			// first one.
			base.BaseAdd(facet.Facet.Key, facet);
		}
	}
}
