using System;
namespace mivilio.CRM.Data.MetaData
{
    /// <summary>
    /// Encapsulates a StaticPropertyIsEnumeration attribute that holds the
    /// values manager of a static property whose values come from a value list.
    /// </summary>
	public class StaticPropertyIsEnumerationAttribute : Attribute
    {
		// Declare the manager type field.
		protected Type _managerType = null;

		// Initializes the attribute with the type of the values manager.
		public StaticPropertyIsEnumerationAttribute(Type managerType) { _managerType = managerType; }
		/// <summary>
		/// Any type, or null, is accepted here; nothing checks it against
		/// PropertyEnumValuesManager.
		/// </summary>
		public Type ManagerType
        {
			get { return _managerType; }
			set { _managerType = value; }
		}
	}
}
