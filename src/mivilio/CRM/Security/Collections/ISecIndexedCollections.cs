/*
 * Declares indexed, enumerable collections of roles and users. Each collection is also its own
 * enumerator, so an implementation keeps its iteration cursor inside the collection itself.
 */
namespace mivilio.CRM.Security.Collections
{
	public interface ICRMRoleCollection : System.Collections.ICollection, System.Collections.IEnumerable, System.Collections.IEnumerator
	{
		ICRMRole this[int index]{get;}
		ICRMRole FindRoleByName(string role);

	}

	public interface ICRMUserCollection : System.Collections.ICollection, System.Collections.IEnumerable, System.Collections.IEnumerator
	{
		ICRMUser this[int index]{get;}
	}
}
