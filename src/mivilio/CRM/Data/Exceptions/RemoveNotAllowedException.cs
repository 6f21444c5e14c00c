/*
 * Plain exception with three constructors: none, a message, or a message plus an inner exception.
 */
using System;

namespace mivilio.CRM.Data.Exceptions
{
	public class RemoveNotAllowedException : Exception
	{
		public RemoveNotAllowedException()
		{}
		public RemoveNotAllowedException(string message) : base(message)
		{}
		public RemoveNotAllowedException(string message, Exception inner) : base(message, inner)
		{}
	}
}
