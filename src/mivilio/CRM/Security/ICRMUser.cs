/*
 * Describes a user account that is both its own identity and principal. It carries name, contact
 * and logon data, role membership, a profile, activation and password setting, and permission
 * queries.
 */
using System.Security.Principal;

namespace mivilio.CRM.Security
{
	/// <summary>
	/// Because it implements both IIdentity and IPrincipal, one object can act as the identity and
	/// the principal together.
	/// </summary>
	public interface ICRMUser : System.Security.Principal.IIdentity, IPrincipal
	{
		string FirstName {get;set;}

		string LastName {get;set;}

		string Email {get;set;}

		string LogonID {get;set;}

		string UniqueID {get;}

		void Save();


		#region Roles
		Collections.ICRMRoleCollection Roles
		{ get;}

		void RemoveFromRole(ICRMRole Role);

		void AddToRole(ICRMRole Role);
		

		#endregion

		ICRMUserProfile Profile {get;}
		
		void SetPassword(string Password);

		bool IsActive
		{get;set;}
	
		bool IsAdministrator
		{get;}

		bool IsTeamLeader
		{get;}

		void CheckIsAdministrator();

		void CheckIsTeamLeader();
		#region Permissions
		
		bool HasPermission(ICRMPermission permission);
		void CheckHasPermission(ICRMPermission permission);

		#endregion

	}

}
