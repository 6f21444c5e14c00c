// Stand-in for Telerik's RadDateInput and RadDatePicker (Telerik.WebControls), written from their callers
// in 015: AddEditEvent (RadDateInput: sets SelectedDate, splits Text on '-' and reads hour, minute, second
// as parts 3-5) and AddUser (RadDatePicker: SelectedDate, IsEmpty). Plain HTML date inputs posted back.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	/// <summary>
	/// A date and time input.
	/// </summary>
	[ValidationProperty("Text")]
	public class RadDateInput : WebControl, IPostBackDataHandler
	{
		/// <summary>Format of Text.</summary>
		private const string TextFormat = "yyyy-MM-dd-HH-mm-ss";

		/// <summary>Format the input element reads and posts.</summary>
		private string _inputFormat = "yyyy-MM-ddTHH:mm";
		private string _inputType = "datetime-local";

		public RadDateInput() : base(HtmlTextWriterTag.Input)
		{
		}

		internal RadDateInput(string inputType, string inputFormat) : this()
		{
			_inputType = inputType;
			_inputFormat = inputFormat;
		}

		/// <summary>
		/// The date; DateTime.MinValue when none is set.
		/// </summary>
		public DateTime SelectedDate
		{
			get
			{
				object o = ViewState["SelectedDate"];
				return o == null ? DateTime.MinValue : (DateTime)o;
			}
			set { ViewState["SelectedDate"] = value; }
		}

		/// <summary>
		/// True when no date is set.
		/// </summary>
		public bool IsEmpty
		{
			get { return ViewState["SelectedDate"] == null; }
		}

		/// <summary>
		/// The date as yyyy-MM-dd-HH-mm-ss; empty when none is set.
		/// </summary>
		public string Text
		{
			get { return IsEmpty ? string.Empty : SelectedDate.ToString(TextFormat, CultureInfo.InvariantCulture); }
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string posted = postCollection[postDataKey];
			if (posted == null)
				return false;
			DateTime date;
			if (DateTime.TryParseExact(posted, _inputFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
				|| DateTime.TryParse(posted, out date))
				SelectedDate = date;
			else
				ViewState.Remove("SelectedDate");
			return false;
		}

		public void RaisePostDataChangedEvent()
		{
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, _inputType);
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			if (!IsEmpty)
				writer.AddAttribute(HtmlTextWriterAttribute.Value, SelectedDate.ToString(_inputFormat, CultureInfo.InvariantCulture));
			base.AddAttributesToRender(writer);
		}
	}

	/// <summary>
	/// A date input with the browser's date picker.
	/// </summary>
	public class RadDatePicker : RadDateInput
	{
		public RadDatePicker() : base("date", "yyyy-MM-dd")
		{
		}
	}
}
