/*
 * Serializable application exception carrying a record's UniqueID and a CurrentVersion timestamp,
 * both settable after construction so a handler can read them.
 */
using System;
using System.Runtime.Serialization;

namespace mivilio.CRM.Data.Exceptions
{
	[Serializable()]
	public class InvalidVersionException : System.ApplicationException 
	{
		public string UniqueID
		{
			get {return uniqueID;}
			set {uniqueID = value;}
		}

		public DateTime CurrentVersion
		{
			get {return currentVersion;}
			set {currentVersion = value;}
		}

		string uniqueID = String.Empty;
		/// <summary>
		/// Stays at DateTime.MinValue unless the property is set.
		/// </summary>
		DateTime currentVersion;
		
		public InvalidVersionException() {}
		public InvalidVersionException(string message) : base(message) {}
		public InvalidVersionException(string message, Exception inner) : base(message,inner) {}
		/// <summary>
		/// Reads back the two keys that GetObjectData writes. Renaming a key on only one side makes
		/// deserialization throw for missing data.
		/// </summary>
		protected InvalidVersionException(SerializationInfo info, StreamingContext context) :
			base(info,context) 
		{
			uniqueID = info.GetString("UniqueID");
			currentVersion = info.GetDateTime("CurrentVersion");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			info.AddValue("UniqueID", uniqueID);
			info.AddValue("CurrentVersion", currentVersion);
			base.GetObjectData(info, context);
		}
	}
}
