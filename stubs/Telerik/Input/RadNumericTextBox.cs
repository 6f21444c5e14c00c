// Stand-in for Telerik's RadNumericTextBox (Telerik.WebControls), written from its callers in 015
// (alsaLixPage.RenderNumericControl, AddEditBOControl, AddEditTask, AddEditEvent, OpportunityQuickCreate):
// a text input whose Value is the number in Text, written and read with Culture; posted text that is not a number is not taken.
using System.Collections.Specialized;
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

		/// <summary>
		/// Takes the posted text only when it is a number: other text leaves the field empty.
		/// </summary>
		protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			double number;
			bool changed = base.LoadPostData(postDataKey, postCollection);
			if (Text.Trim().Length > 0 && !double.TryParse(Text.Trim(), NumberStyles.Number, Culture, out number))
				Text = string.Empty;
			return changed;
		}
	}
}
