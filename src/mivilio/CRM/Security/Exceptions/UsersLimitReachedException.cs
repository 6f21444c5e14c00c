using System;

namespace mivilio.CRM.Security.Exceptions
{
	/// <summary>
	/// A new user can't be created: the licence's users limit is reached
	/// </summary>
	public class UsersLimitReachedException : ApplicationException
	{
		/// <summary>
		/// Message and inner exception are passed unchanged to ApplicationException.
		/// </summary>
		public UsersLimitReachedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
