/*
 * Contract for objects with a string identity, display name, Load and Save.
 */
namespace mivilio.CRM.Data
{
	public interface IBusinessObject
	{
		string UniqueID
		{get;}
		string DisplayName
		{get;}
        void Load(string id);
        void Save();
	}
}
