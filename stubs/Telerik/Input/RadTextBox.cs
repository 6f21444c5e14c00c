// Stand-in for Telerik's RadTextBox and InputMode (Telerik.WebControls), written from their callers in
// 015 (alsaLixPage.RenderTextBoxControl, Search, the QuickCreates, AddEditViewPage ...): a TextBox whose
// TextMode is an InputMode.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	/// <summary>
	/// Kind of a text input (same values as TextBoxMode).
	/// </summary>
	public enum InputMode
	{
		SingleLine = 0,
		MultiLine = 1,
		Password = 2
	}

	/// <summary>
	/// A text input.
	/// </summary>
	[ValidationProperty("Text")]
	public class RadTextBox : TextBox
	{
		public new InputMode TextMode
		{
			get { return (InputMode)base.TextMode; }
			set { base.TextMode = (TextBoxMode)value; }
		}
	}
}
