using System;
namespace mivilio.CRM.Data.MetaData
{
    /// <summary>
    /// Marks a static property that holds a phone number.
    /// </summary>
	public class StaticPropertyIsPhoneAttribute : Attribute
    {
	}
}
