/*
 * Exception carrying the ID of an account that already exists. A null ID is stored as an empty
 * string, so ExistingAccountID never returns null.
 */
using System;

namespace mivilio.CRM.Data.Exceptions
{
	public class InvalidAccountNameException : Exception
	{
		private string _existingAccountID = String.Empty;

		public InvalidAccountNameException()
		{}
		public InvalidAccountNameException(string existingAccountID)
		{
			if (existingAccountID != null)
				_existingAccountID = existingAccountID;
		}

		public string ExistingAccountID
		{
			get {return _existingAccountID;}
		}
	}
}
