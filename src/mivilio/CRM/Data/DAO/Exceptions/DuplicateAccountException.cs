using System;

namespace mivilio.CRM.Data.DAO.Exceptions
{
	/// <summary>
	/// Summary description for DuplicateAccountException.
	/// </summary>
	public class DuplicateAccountException : Exception
	{
		/// <summary>
		/// This exception carries no message or inner exception, so callers must catch it by its
		/// type.
		/// </summary>
		public DuplicateAccountException() : base() {}
					
	}
}
