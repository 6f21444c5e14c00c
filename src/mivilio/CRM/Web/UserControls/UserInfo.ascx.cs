using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Security;

namespace mivilio.CRM.Web.UserControls
{
	/// <summary>
	/// Summary description for UserInfo.
	/// </summary>
	public class UserInfo : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label _lblUserName;
        protected System.Web.UI.WebControls.Label _lblDate;
		protected System.Web.UI.WebControls.LinkButton _lnkSignOut;
		protected System.Web.UI.HtmlControls.HtmlTableCell _cellNav;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Labels are filled only on first load and rely on view state across postbacks.
			if (!IsPostBack)
			{
                _lblDate.Text = DateTime.Now.ToString("dddd, dd MMMM yyyy");
			    
				// Set User info names
				_cellNav.Attributes["background"] = Page.ResolveUrl("~/styles/default/media/navig_background.gif");
				// This control must be hosted on an alsaLixPage whose User is an ICRMUser;
				// otherwise these casts yield null and the next line throws.
				alsaLixPage page = Page as alsaLixPage;
				ICRMUser user = page.User as ICRMUser;
				// Label text is rendered unencoded, hence HtmlEncode.
				_lblUserName.Text = Server.HtmlEncode(user.Identity.Name);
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this._lnkSignOut.Click += new System.EventHandler(this._lnkSignOut_Click);
            this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void _lnkSignOut_Click(object sender, System.EventArgs e)
		{
			alsaLixPage page = Page as alsaLixPage;
			page.Logout(); 
			// Passing true ends the response here, so logout must happen first.
			Page.Response.Redirect(Page.ResolveUrl("~/user/logon.aspx"), true);
		}
	}
}
