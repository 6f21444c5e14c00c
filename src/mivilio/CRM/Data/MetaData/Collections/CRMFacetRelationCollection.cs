using System;

namespace mivilio.CRM.Data.MetaData.Collections
{
	/// <summary>
	/// The relations between the facets of a datatype (e.g. minLength &lt;= maxLength)
	/// </summary>
	public sealed class CRMFacetRelationCollection : CRMKeyedCollection
	{
	}
}
