using System;
namespace mivilio.CRM.Data.MetaData
{
    /// <summary>
    /// Marks a static property that is a collection.
    /// </summary>
	public class StaticPropertyIsCollectionAttribute : Attribute
    {
	}
}
