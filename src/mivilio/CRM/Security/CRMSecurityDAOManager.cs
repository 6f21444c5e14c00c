/*
 * Hands out the database-backed security data access objects, building a new instance on every
 * call. The user, role and profile getters pass the given user into the constructor, while the
 * authenticator is created without one.
 */
namespace mivilio.CRM.Security
{
	/// <summary>
	/// This class manages object that Implements the interface IObjectDAO
	/// 
	/// </summary>
	public class CRMSecurityDAOManager
	{
		public CRMSecurityDAOManager()
		{
		}

		public ICRMUserDAO GetCRMUserDAO(ICRMUser principal)
		{
			return new mivilio.CRM.Security.DB.CRMUserDBDAO(principal);
		}

		public ICRMRoleDAO GetCRMRoleDAO(ICRMUser principal)
		{
			return new mivilio.CRM.Security.DB.CRMRoleDBDAO(principal);
		}

		public ICRMUserAuthenticatorDAO GetCRMUserAuthenticatorDAO()
		{
			return new mivilio.CRM.Security.DB.CRMUserDBAuthenticatorDAO();
		}

		public ICRMUserProfileDAO GetCRMUserProfileDAO(ICRMUser principal)
		{
			return new mivilio.CRM.Security.DB.CRMUserProfileDBDAO(principal);
		}
	}
}
