using System.Data;

namespace mivilio.CRM.Security
{
	/// <summary>
	/// This interface will be implemented by the User authenticator class, this class
	/// will only be created by a object manager, so no one knows how this class will
	/// do the authentication
	/// </summary>
	public interface ICRMUserAuthenticatorDAO
	{
		/// <summary>
		/// How LogonID and Password are checked is left to the implementation.
		/// </summary>
		DataSet GetUser(string LogonID, string Password);
	}
}
