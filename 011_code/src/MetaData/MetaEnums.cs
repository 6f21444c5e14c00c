using System.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.MetaData.Datatype;
using mivilio.CRM.Data.MetaData.Collections;
using mivilio.CRM.Data.MetaData.Credentials;
using mivilio.CRM.DM;
using mivilio.CRM.Base;
using mivilio.CRM.Base.ExceptionHandling;

namespace mivilio.CRM.Data.MetaData
{
	/// <summary>
	/// Enumeration declaration for multi lingual support
	/// </summary>
	public enum I18N : byte
	{
		/// <summary>
		/// English
		/// </summary>
		English = 0,
		/// <summary>
		/// German
		/// </summary>
		German = 1,
	}
	
}
