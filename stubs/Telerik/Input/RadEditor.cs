// Stand-in for Telerik's RadEditor; the full name must be Telerik.WebControls.RadEditor, as alsaLixPage
// switches on GetType().ToString(). Written from its callers in 015 (sendanemailpage, AddEditEmailTemplate,
// alsaLixPage): a <textarea> holding the HTML (or the plain text when RenderAsTextArea), posted back.
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	/// <summary>
	/// An HTML editor.
	/// </summary>
	[ValidationProperty("Html")]
	public class RadEditor : WebControl, IPostBackDataHandler
	{
		public RadEditor() : base(HtmlTextWriterTag.Textarea)
		{
		}

		/// <summary>
		/// The content as HTML.
		/// </summary>
		public string Html
		{
			get
			{
				object o = ViewState["Html"];
				return o == null ? string.Empty : (string)o;
			}
			set { ViewState["Html"] = value; }
		}

		/// <summary>
		/// The content as plain text: Html without its tags.
		/// </summary>
		public string Text
		{
			get
			{
				string text = Regex.Replace(Html, @"<br\s*/?>|</p>|</div>", "\n", RegexOptions.IgnoreCase);
				return HttpUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", string.Empty));
			}
		}

		/// <summary>
		/// The language of the editor's texts.
		/// </summary>
		public string Language
		{
			get
			{
				object o = ViewState["Language"];
				return o == null ? "en-US" : (string)o;
			}
			set { ViewState["Language"] = value; }
		}

		/// <summary>
		/// Whether the content is edited as plain text.
		/// </summary>
		public bool RenderAsTextArea
		{
			get
			{
				object o = ViewState["RenderAsTextArea"];
				return o == null ? false : (bool)o;
			}
			set { ViewState["RenderAsTextArea"] = value; }
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string posted = postCollection[postDataKey];
			if (posted != null)
				Html = posted;
			return false;
		}

		public void RaisePostDataChangedEvent()
		{
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Rows, "15");
			writer.AddAttribute(HtmlTextWriterAttribute.Cols, "80");
			base.AddAttributesToRender(writer);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.WriteEncodedText(Html);
		}
	}
}
