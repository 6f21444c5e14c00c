using System;
namespace mivilio.CRM.Data.MetaData
{
    /// <summary>
    /// Marks a static property that is mandatory.
    /// </summary>
	public class StaticPropertyIsMandatoryAttribute : Attribute
    {
	}
}
