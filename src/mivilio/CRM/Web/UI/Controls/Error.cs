using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace mivilio.CRM.Web.UI.Controls
{
	/// <summary>
	/// Shows the errors of a page: a message with more details, and the list of ErrorMessages in Errors.
	/// Renders nothing while there is no error.
	/// </summary>
	public class Error : WebControl
	{
		private ArrayList _errors = new ArrayList();
		private string _errorMessage = string.Empty;
		private string _moreDetails = string.Empty;

		public Error() : base(HtmlTextWriterTag.Div)
		{
			CssClass = "errorMessage";
		}

		#region Properties
		/// <summary>
		/// The errors (ErrorMessage items) shown below the message.
		/// </summary>
		public ArrayList Errors
		{
			get { return _errors; }
		}

		/// <summary>
		/// The main message.
		/// </summary>
		public string ErrorMessage
		{
			get { return _errorMessage; }
			// Null is stored as an empty string, so the Length checks in Render and RenderContents
			// never meet null.
			set { _errorMessage = value == null ? string.Empty : value; }
		}

		/// <summary>
		/// Details of the main message (an exception's message).
		/// </summary>
		public string MoreDetails
		{
			get { return _moreDetails; }
			set { _moreDetails = value == null ? string.Empty : value; }
		}
		#endregion

		#region Rendering
		protected override void Render(HtmlTextWriter writer)
		{
			// With no message and no errors, not even the surrounding div is written.
			if (_errorMessage.Length == 0 && _errors.Count == 0) return;
			base.Render(writer);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			if (_errorMessage.Length > 0) RenderMessage(writer, _errorMessage, _moreDetails);
			foreach (ErrorMessage error in _errors)
				RenderMessage(writer, error.Error, error.ErrorDetails);
		}

		private void RenderMessage(HtmlTextWriter writer, string message, string details)
		{
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			// Message and details are written as they are, so callers may pass HTML (the import
			// page joins errors with "<br>") and must encode user text themselves.
			writer.Write(message);
			if (details != null && details.Length > 0)
			{
				// AddAttribute applies to the next RenderBeginTag, so it has to come first.
				writer.AddAttribute(HtmlTextWriterAttribute.Class, "errorDetails");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				writer.Write(details);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
		#endregion
	}
}
