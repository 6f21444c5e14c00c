using System;

namespace mivilio.CRM.Data.DAO.Exceptions
{
	/// <summary>
	/// An error of the data access layer; wraps the database error that caused it.
	/// </summary>
	[Serializable]
	public class DAOException : Exception
	{
		public DAOException()
		{
		}

		/// <summary>
		/// Copies the inner exception's message. A null inner exception yields the default
		/// Exception message.
		/// </summary>
		public DAOException(Exception innerException) : base(innerException == null ? null : innerException.Message, innerException)
		{
		}

		public DAOException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
