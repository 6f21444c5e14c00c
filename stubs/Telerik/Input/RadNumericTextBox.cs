// Stand-in for Telerik's RadNumericTextBox (Telerik.WebControls), written from its callers in 015
// (alsaLixPage.RenderNumericControl, AddEditBOControl, AddEditTask, AddEditEvent, OpportunityQuickCreate):
// a text input whose Value is the number in Text, written and read with Culture.
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	/// <summary>
	/// A number input.
	/// </summary>
	[ValidationProperty("Text")]
	public class RadNumericTextBox : TextBox
	{
		private CultureInfo _culture;

		/// <summary>
		/// The culture the number is written in (its NumberDecimalDigits gives the decimals); the current one by default.
		/// </summary>
		public CultureInfo Culture
		{
			get { return _culture == null ? CultureInfo.CurrentCulture : _culture; }
			set { _culture = value; }
		}

		/// <summary>
		/// The number in Text; 0 when Text is empty.
		/// </summary>
		public double Value
		{
			get
			{
				string text = Text.Trim();
				return text.Length == 0 ? 0 : double.Parse(text, NumberStyles.Number, Culture);
			}
			set { Text = value.ToString("F" + Culture.NumberFormat.NumberDecimalDigits, Culture); }
		}
	}
}
