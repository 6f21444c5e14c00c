namespace mivilio.CRM.Data.MetaData
{
	using mivilio.CRM.Data.MetaData.Datatype;
	using mivilio.CRM.Data.MetaData.Collections;

	/// <summary>
	/// Finds, creates and deletes the custom property definitions
	/// </summary>
	public interface ICRMPropertyManager
	{
		CRMProperty FindProperty(string key);
		CRMPropertyCollection FindProperties(string type);
		/// <summary>
		/// The web cache manager always throws here.
		/// </summary>
		CRMProperty CreatePropertyDefinition();
		void CreateProperty(CRMProperty definition, string[] assignments);
		/// <summary>
		/// updateInstances is passed on unchanged by the web cache manager.
		/// </summary>
		void DeleteProperty(string key, bool updateInstances);
	}

	/// <summary>
	/// Finds the datatypes
	/// </summary>
	public interface ICRMDatatypeManager
	{
		/// <summary>
		/// The web cache manager returns null for a null or empty key.
		/// </summary>
		CRMDatatype FindDatatype(string key);
		CRMDatatypeCollection FindDatatypes();
	}

	/// <summary>
	/// Finds the business object types that carry metadata
	/// </summary>
	public interface ICRMTypeManager
	{
		/// <summary>
		/// The web cache manager does not cache types.
		/// </summary>
		CRMTypeCollection FindTypes();
	}

	/// <summary>
	/// The whole metadata: properties, datatypes and types
	/// </summary>
	public interface ICRMMetaDataManager : ICRMPropertyManager, ICRMDatatypeManager, ICRMTypeManager
	{
	}
}
