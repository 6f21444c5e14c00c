using System.Data;

namespace mivilio.CRM.Security
{
	/// <summary>
	/// the Role object class will implement this interface
	/// </summary>
	public interface ICRMRoleDAO : IObjectDAO
	{
		/// <summary>
		/// Returns all roles, with no filter argument.
		/// </summary>
		DataSet GetRoles();
	}
}
