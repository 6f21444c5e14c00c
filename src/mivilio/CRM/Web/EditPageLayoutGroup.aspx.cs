using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web
{
	public class EditPageLayoutGroup : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label _lblName;
		protected System.Web.UI.WebControls.TextBox _txtGroupName;
		protected System.Web.UI.WebControls.TextBox _txtRows;
		protected System.Web.UI.WebControls.DropDownList _ddlColumns;
		protected System.Web.UI.HtmlControls.HtmlInputButton _btnCancel;
		protected System.Web.UI.HtmlControls.HtmlInputButton _btnSave;
		protected System.Web.UI.WebControls.Label _lblRows;
		protected System.Web.UI.WebControls.Label _lblColumns;

		#region Event Handlers
		/// <summary>
		/// Prefills the form from the query string. Only a columns value of exactly "2" selects the
		/// second option; anything else keeps the default.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				_txtGroupName.Text = Server.UrlDecode(Request["name"]);
				_txtRows.Text = Request["rows"];
				if(String.Equals(Request["columns"], "2"))
					_ddlColumns.SelectedIndex = 1;

				// The id is JavaScript-encoded so it cannot break out of the single-quoted
				// argument of Save.
				_btnSave.Attributes.Add("onclick", 
				                        string.Format("Save('{0}');", HttpUtility.JavaScriptStringEncode(Request["id"])));
			}
		}
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
