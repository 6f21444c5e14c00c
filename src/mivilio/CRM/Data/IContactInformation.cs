namespace mivilio.CRM.Data
{
	/// <summary>
	/// Contract to use your object as recipient of email or other messaging.
	/// </summary>
	public interface IContactInformation
	{
		string Name {get;}
		string Email{get;}
		/// <summary>
		/// Separate from Email, so an address may exist while sending is declined.
		/// </summary>
		bool AcceptsEmail{get;}
	}
}
