/*
 * Exception with no message or data of its own.
 */
using System;

namespace mivilio.CRM.Data.Exceptions
{
	public class InvalidBusinessObjectType : Exception
	{
		public InvalidBusinessObjectType()
		{}
	}
}
