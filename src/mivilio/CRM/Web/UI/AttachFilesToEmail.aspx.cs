using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Telerik.WebControls;
using mivilio.CRM.Web.ServerControls;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web.UI
{
	public class AttachFilesToEmail : alsaLixPage
	{
		protected System.Web.UI.WebControls.Button btnContinueToMessage;
		protected mivilio.CRM.Web.UserControls.MailAttachFiles attachFiles;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if( !User.Identity.IsAuthenticated )
				Response.Redirect("../user/logon.aspx");

			if(!IsPostBack)
			{
				if(Request.UrlReferrer != null)
					ViewState["ParentPage"] = RemoveParameterFromQuery(Request.UrlReferrer.AbsoluteUri, "setFilters");//Re-add setFilters=1 same as below after special selection.
				else
					btnContinueToMessage.Visible = false;
			}

		}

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
			this.btnContinueToMessage.Click += new System.EventHandler(this.btnContinueToMessage_Click);

		}
		#endregion

		#region protected methods
		private void btnContinueToMessage_Click(object sender, System.EventArgs e)
		{
			// Upload before redirecting, since the redirect ends the response.
			attachFiles.UploadMailAttachments();
			// ParentPage is stored only when a referrer existed, and otherwise the button is
			// hidden, so this click relies on the key being set.
			string comeBackLocation = this.ViewState["ParentPage"].ToString();
			// Use "&" if the return URL already has a query, otherwise start one with "?".
			if(comeBackLocation.IndexOf("?") != -1)
				comeBackLocation += "&setFilters=1";
			else
				comeBackLocation += "?setFilters=1";
			Response.Redirect(comeBackLocation);
		}
		#endregion
	}
}
