// Stand-in for Telerik's RadMultiPage and PageView (Telerik.WebControls), written from their callers in 015
// (ImportData and AddEditUDFPage step through wizard pages by SelectedIndex). Shows only the selected
// PageView; the others are rendered hidden, so that their fields post back with the form.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	/// <summary>
	/// A page of a RadMultiPage.
	/// </summary>
	[ParseChildren(false), PersistChildren(true)]
	public class PageView : WebControl
	{
		public PageView() : base(HtmlTextWriterTag.Div)
		{
		}
	}

	/// <summary>
	/// A set of PageViews of which one is shown.
	/// </summary>
	[ParseChildren(false), PersistChildren(true)]
	public class RadMultiPage : WebControl
	{
		public RadMultiPage() : base(HtmlTextWriterTag.Div)
		{
		}

		/// <summary>
		/// The index of the shown PageView among the PageViews.
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				object o = ViewState["SelectedIndex"];
				return o == null ? 0 : (int)o;
			}
			set { ViewState["SelectedIndex"] = value; }
		}

		protected override void RenderChildren(HtmlTextWriter writer)
		{
			int index = 0;
			foreach (Control child in Controls)
			{
				if (child is PageView)
				{
					if (index == SelectedIndex)
						child.RenderControl(writer);
					else
					{
						writer.Write("<div style=\"display:none\">");
						child.RenderControl(writer);
						writer.Write("</div>");
					}
					index++;
				}
				else
					child.RenderControl(writer);
			}
		}
	}
}
