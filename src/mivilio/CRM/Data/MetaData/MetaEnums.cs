using System.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.MetaData.Datatype;
using mivilio.CRM.Data.MetaData.Collections;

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

	/// <summary>
	/// Datatype codes of the static properties; the business objects spell each code several ways,
	/// the aliases carry the same value
	/// </summary>
	public enum DatatypeCodes
	{
		Unknown = 0,
		/// <summary>
		/// Each alias shares its base value, so parsing any spelling gives the same code.
		/// Formatting a value back to a name may give any alias, so compare values, not names.
		/// </summary>
		String = 1, STRING = String, Text = String, CRMString = String,
		DateTime = 2, DATETIME = DateTime, Date = DateTime, CRMDateTime = DateTime,
		Integer = 3, Int = Integer, CRMInteger = Integer,
		Boolean = 4, Bool = Boolean, BOOL = Boolean, CRMBoolean = Boolean, BooleanDotNetBool = Boolean,
		Decimal = 5, CRMMoney = Decimal,
		Reference = 6, Link = Reference, CUSTOMER = Reference, Object = Reference, CRMLookup = Reference, BusinessObject = Reference,
		Relationship = Reference, Document = Reference, UserInfo = Reference, CRMUser = Reference,
	}

	/// <summary>
	/// Where a property is defined: on the business object class (static) or in the database (custom)
	/// </summary>
	public enum CRMPropertyScope
	{
		/// <summary>
		/// GridProperty and UserDefined are aliases of Static and Custom, with the same values 0
		/// and 1.
		/// </summary>
		Static = 0, GridProperty = Static,
		Custom = 1, UserDefined = Custom,
	}
}
