#region Using directives

using System;

#endregion

namespace mivilio.CRM.Mail
{
	#region SmtpMailTransport

	/// <summary>
	/// The SMTP server a mail is sent through: its name, port and the account that logs on to it.
	/// </summary>
	public class SmtpMailTransport
	{
		#region Fields

		private string _server;
		private string _username;
		private string _password;
		/// <summary>
		/// The default SMTP port; MassEmail overrides it only when the profile holds another value.
		/// </summary>
		private long _serverPort = 25;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the transport for the server; an empty user name sends without logging on.
		/// </summary>
		public SmtpMailTransport(string server, string username, string password)
		{
			_server = server;
			// A null or empty user name makes SendMail send without credentials.
			_username = username;
			_password = password;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The SMTP server's host name or address.
		/// </summary>
		public string Server
		{
			get { return _server; }
		}

		/// <summary>
		/// The user name the server is logged on with.
		/// </summary>
		public string Username
		{
			get { return _username; }
		}

		/// <summary>
		/// The password the server is logged on with.
		/// </summary>
		public string Password
		{
			get { return _password; }
		}

		/// <summary>
		/// The server's port (25 unless set).
		/// </summary>
		public long ServerPort
		{
			get { return _serverPort; }
			// Held as long, but SendMail casts it to int for SmtpClient.
			set { _serverPort = value; }
		}

		#endregion
	}

	#endregion
}
