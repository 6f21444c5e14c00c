/*
 * A permission is a name paired with a value, both read-only.
 */
namespace mivilio.CRM.Security
{
	public interface ICRMPermission 
	{
        string Name { get;}
        string Value { get;}
	}
}
