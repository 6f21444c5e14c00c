/*
 * Holds per-user SMTP server, port and credential settings with an authentication switch; Save
 * persists them.
 */
namespace mivilio.CRM.Security
{
	public interface ICRMUserProfile
	{

		#region SMTP
		string SMTPPassword 
		{ 
			get;
			set;
		}

		long SMTPPort
		{
			get;
			set;
		}

		string SMTPServer{get;set;}

		string SMTPUsername{get;set;}

		bool UseSMTPAuthentication{get;set;}
		#endregion

		void Save();
		

	}
}
