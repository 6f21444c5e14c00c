using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.WebControls;

using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web.UserControls
{
	/// <summary>
	/// Summary description for Search.
	/// </summary>
	public class Search : System.Web.UI.UserControl
	{
        protected System.Web.UI.WebControls.DropDownList _ddlSearchObjectType;
        protected RadTextBox _txtSearchText;
        protected Label lblSearch;
        protected System.Web.UI.WebControls.TextBox searchCommandExecuted;
        protected System.Web.UI.HtmlControls.HtmlInputButton _btnSearch;

		#region Web Form Designer generated code
		/// <summary>
		/// Raises OnInit event
		/// </summary>
		/// <param name="e"></param>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
            
            _btnSearch.ServerClick += new EventHandler(_btnSearch_Click);
            searchCommandExecuted.TextChanged += new EventHandler(searchCommandExecuted_TextChanged);
            
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
            // Prefills from "stxt" whenever the box is empty. The Request indexer also looks at
            // form, cookie and server values, not only the query string.
            if (_txtSearchText.Text == "")
                _txtSearchText.Text = Server.UrlDecode(this.Request["stxt"]);

			_btnSearch.Value = ((alsaLixPage)Page).Resources.GetString("Search._btnSearch.Text");
			 
			// build the post back key from the search button unique ID and register the javascript
			string searchTextBoxKey = "$";
			// Colons in the UniqueID are replaced by '$', so "hdr:_btnSearch" becomes
			// "hdr$_btnSearch". This is the name __doPostBack needs for the button's ServerClick
			// to fire.
			string searchTextBoxUniqueID = _btnSearch.UniqueID;
			string postBackScriptKey = String.Join(searchTextBoxKey, searchTextBoxUniqueID.Split(':'));
			_txtSearchText.Attributes.Add("onkeypress", string.Format("SearchBox_OnKeyPress(event,'{0}')", postBackScriptKey));

			_btnSearch.CausesValidation = false;

			_btnSearch.Attributes.Add("onclick", string.Format("javascript:__doPostBack('{0}','');",postBackScriptKey));
		}

		private void _btnSearch_Click(object sender, System.EventArgs e)
		{
			Response.Redirect(ResolveUrl("~/SearchResults.aspx?stxt="+ Server.UrlEncode(_txtSearchText.Text.Trim())));
		}

        /// <summary>
        /// The hidden textbox's change leads to the same redirect. Both paths trim the text and
        /// URL-encode it.
        /// </summary>
        private void searchCommandExecuted_TextChanged(object sender, System.EventArgs e)
        {
            Response.Redirect(ResolveUrl("~/SearchResults.aspx?stxt=" + Server.UrlEncode(_txtSearchText.Text.Trim())));
        }
	}
}
