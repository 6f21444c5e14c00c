using System;
using System.Runtime.Serialization;

namespace mivilio.CRM.Data.Exceptions
{
	/// <summary>
	/// Thrown when a business object can't be created because the licence limit of its kind is reached.
	/// </summary>
	[Serializable()]
	public class BusinessObjectsLimitReachedException : System.ApplicationException 
	{
		public BusinessObjectsLimitReachedException(string message, Exception inner) : base(message,inner) {}
		/// <summary>
		/// Serialisation constructor, needed so the exception can be serialised across remoting or
		/// application domains.
		/// </summary>
		protected BusinessObjectsLimitReachedException(SerializationInfo info, StreamingContext context) :
			base(info,context) {}
	}
}
