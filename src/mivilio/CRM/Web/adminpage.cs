/*
 * Builds the administration menu for a signed-in user. On first load it points each hyperlink at
 * its app-rooted target page, then hides the rows for user, role and import management according
 * to the user's rights. Anonymous requests are redirected to the logon page before any of this
 * runs.
 */
using System;

namespace mivilio.CRM.Web
{
	public class AdminPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		protected System.Web.UI.WebControls.HyperLink _hlkEmailTemplates;
		protected System.Web.UI.WebControls.HyperLink _hlkNewEmailTemplate;
		protected System.Web.UI.WebControls.HyperLink _hlkImportData;
		protected System.Web.UI.WebControls.HyperLink _hlkMyInformation;
		protected System.Web.UI.WebControls.HyperLink _hlkUsers;
		protected System.Web.UI.WebControls.HyperLink _hlkChangeMyPassword;
		protected System.Web.UI.WebControls.Label _lblComunicationMng;
		protected System.Web.UI.WebControls.Label _lblUserMng;
		protected System.Web.UI.WebControls.Label _lblDataMng;
		protected System.Web.UI.WebControls.HyperLink _hlkPermissions;
		protected System.Web.UI.WebControls.HyperLink _hlkRoles;
		protected System.Web.UI.HtmlControls.HtmlTableRow _cellRoles;
		protected System.Web.UI.HtmlControls.HtmlTableRow _cellImport;
		protected System.Web.UI.HtmlControls.HtmlTableRow _cellUsers;

		private void Page_Load(object sender, System.EventArgs e)
		{
            //Page security
            if (! User.Identity.IsAuthenticated) Response.Redirect("../user/logon.aspx");

			// Link targets are set only on the first request, because HyperLink.NavigateUrl is
			// kept in view state across postbacks.
			if ( !IsPostBack )
			{
				_hlkEmailTemplates.NavigateUrl = Page.ResolveUrl("~/admin/email/emailtemplates.aspx");
				_hlkNewEmailTemplate.NavigateUrl = Page.ResolveUrl("~/admin/email/aeemailt.aspx");
				_hlkMyInformation.NavigateUrl = Page.ResolveUrl("~/user/viewuser.aspx");
				_hlkChangeMyPassword.NavigateUrl = Page.ResolveUrl("~/user/changepassword.aspx");
				_hlkUsers.NavigateUrl = Page.ResolveUrl("~/user/users.aspx");
				_hlkImportData.NavigateUrl = Page.ResolveUrl("~/admin/data/import.aspx");

				// The principal must implement ICRMUser or the cast throws. A non-administrator
				// never sees the users and roles rows, and sees the import row only when CanImport
				// allows it. This code hides none of the three rows for administrators.
				if ( ! ((mivilio.CRM.Security.ICRMUser) this.User).IsAdministrator )
				{
					_cellUsers.Visible = false;
					_cellRoles.Visible = false;
					if ( ! mivilio.CRM.Web.utils.UserActions.CanImport((mivilio.CRM.Security.ICRMUser) this.User ) )
						_cellImport.Visible = false;
				}
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP+ Windows Form Designer.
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
