using System;

namespace mivilio.CRM.Web.UI.Controls
{
	/// <summary>
	/// ErrorMessage contains simple error message.
	/// It has a field for storing error details.
	/// </summary>
	public class ErrorMessage
	{
		/// <summary>
		/// Error message
		/// </summary>
		public string Error = string.Empty;
		/// <summary>
		/// Error details. Actually, exception message.
		/// </summary>
		public string ErrorDetails = string.Empty;

		/// <summary>
		/// Hide simple constructor
		/// </summary>
		private ErrorMessage() 
		{ }

		/// <summary>
		/// Constructor for Error message.
		/// </summary>
		/// <param name="error">Error itself</param>
		public ErrorMessage(string error) 
		{
			// Null is rejected, but an empty string is accepted and stored as is.
			if (error == null) 
				throw new ArgumentNullException("error");

			this.Error = error;
		}

		/// <summary>
		/// Constructor for error message with error details
		/// </summary>
		/// <param name="error">Error message</param>
		/// <param name="errorDetails">Error details</param>
		public ErrorMessage(string error, string errorDetails)
			: this(error) 
		{
			// Runs after this(error) has checked error, so a null error is reported first even
			// when errorDetails is also null.
			if (errorDetails == null)
				throw new ArgumentNullException("errorDetails");
			
			this.ErrorDetails = errorDetails;
		}
	}
}
