namespace mivilio.CRM.Security
{
	/// <summary>
	/// the User profile object class will implement this interface
	/// </summary>
	public interface ICRMUserProfileDAO : IObjectDAO
	{
	}
}
