using System;
using System.Globalization;
using System.Web.UI.WebControls;

namespace mivilio.CRM.Web.UI.Controls
{
	/// <summary>
	/// A date field (~/controls/datepicker.ascx): a text box in the site's date format, a link that puts in today's date,
	/// and validators for a required and a valid date.
	/// </summary>
	public class DatePicker : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.TextBox _txtDate;
		protected System.Web.UI.WebControls.HyperLink _hlkToday;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequired;
		protected System.Web.UI.WebControls.CompareValidator _vldDate;

		#region Properties
		/// <summary>
		/// The date entered, DateTime.MinValue when there is none.
		/// </summary>
		public DateTime SelectedDate
		{
			get
			{
				string text = _txtDate.Text.Trim();
				if (text.Length == 0) return DateTime.MinValue;
				try
				{
					// The site's format is tried first. Other text goes to Global.Parse with
					// DateTime.MinValue as the fallback, so unreadable text reads as "no date"
					// instead of throwing.
					return DateTime.ParseExact(text, Global.DateFormat, CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{
					return Global.Parse(text, DateTime.MinValue);
				}
			}
			set
			{
				// DateTime.MinValue is written as an empty box, which the getter reads back as
				// DateTime.MinValue.
				if (value == DateTime.MinValue) _txtDate.Text = string.Empty;
				else _txtDate.Text = value.ToString(Global.DateFormat, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// A date must be entered.
		/// </summary>
		public bool IsRequired
		{
			get { return _vldRequired.Enabled; }
			set { _vldRequired.Enabled = value; }
		}

		/// <summary>
		/// Shows the link that puts in today's date.
		/// </summary>
		public bool ShowToday
		{
			get { return _hlkToday.Visible; }
			set { _hlkToday.Visible = value; }
		}

		/// <summary>
		/// Same setting as ShowToday under another name.
		/// </summary>
		public bool HyperlinkTodayVisible
		{
			get { return ShowToday; }
			set { ShowToday = value; }
		}

		/// <summary>
		/// The latest date that may be entered.
		/// </summary>
		public DateTime MaxDate
		{
			set
			{
				_vldDate.Operator = ValidationCompareOperator.LessThanEqual;
				// Setting a maximum also switches the validator to a less-or-equal comparison.
				_vldDate.ValueToCompare = value.ToShortDateString();
			}
		}
		#endregion

		#region Events
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Today's date is taken on the server when the page is built, in the site's date
			// format.
			_hlkToday.NavigateUrl = "javascript:void(document.getElementById('" + _txtDate.ClientID + "').value='"
				+ DateTime.Today.ToString(Global.DateFormat, CultureInfo.InvariantCulture) + "')";
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
