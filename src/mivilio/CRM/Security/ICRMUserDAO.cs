using System.Data;

namespace mivilio.CRM.Security
{
	/// <summary>
	/// the User object class will implement this interface
	/// </summary>
	public interface ICRMUserDAO : IObjectDAO
	{
		DataSet GetUsers();

		/// <summary>
		/// Takes a LogonID, not the unique ID used by GetData and Remove.
		/// </summary>
		void SetPassword(string LogonID, string Password);
	}
}
