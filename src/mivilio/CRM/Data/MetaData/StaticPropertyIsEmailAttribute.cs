using System;
namespace mivilio.CRM.Data.MetaData
{
    /// <summary>
    /// Marks a static property that holds an e-mail address.
    /// </summary>
	public class StaticPropertyIsEmailAttribute : Attribute
    {
	}
}
