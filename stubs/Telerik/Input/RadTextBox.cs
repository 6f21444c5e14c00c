// Stand-in for Telerik's RadTextBox and InputMode (Telerik.WebControls), written from their callers in
// 015 (alsaLixPage.RenderTextBoxControl, Search, the QuickCreates, AddEditViewPage ...): a TextBox whose
// TextMode takes the InputMode values.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	/// <summary>
	/// Kinds of a text input: the TextBoxMode values, so that RadTextBox keeps TextBox's TextMode (a TextMode of its own
	/// would hide it from the page parser, which then writes TextMode="MultiLine" out as an attribute).
	/// </summary>
	public static class InputMode
	{
		public const TextBoxMode SingleLine = TextBoxMode.SingleLine;
		public const TextBoxMode MultiLine = TextBoxMode.MultiLine;
		public const TextBoxMode Password = TextBoxMode.Password;
	}

	/// <summary>
	/// A text input.
	/// </summary>
	[ValidationProperty("Text")]
	public class RadTextBox : TextBox
	{
	}
}
