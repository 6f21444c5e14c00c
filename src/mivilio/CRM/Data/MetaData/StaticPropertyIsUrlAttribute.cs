using System;
namespace mivilio.CRM.Data.MetaData
{
    /// <summary>
    /// Marks a static property that holds a URL.
    /// </summary>
	public class StaticPropertyIsUrlAttribute : Attribute
    {
	}
}
