/*
 * Sets up the page header on the first request. It resolves the logo, setup and help button images
 * from the default style folder and points the admin and help links at their app-relative targets;
 * postbacks skip this work.
 */
namespace mivilio.CRM.Web.UserControls
{
    using System;
    using System.ComponentModel;

    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using mivilio.CRM.Security;
    using mivilio.CRM.Data;
    using log4net;
    using log4net.Config;
    using mivilio.CRM.Data.View;
    using mivilio.CRM.Web.utils;

    public class Header : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Image _imgLogo;
        protected System.Web.UI.WebControls.Image _imgSetup;
        protected System.Web.UI.WebControls.Image _imgHelp;
        protected System.Web.UI.WebControls.HyperLink _hlkHelp;
        protected System.Web.UI.WebControls.HyperLink _hlkAdmin;
		

		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				// Paths start with ~ so ResolveUrl makes them relative to the application root,
				// whatever folder the hosting page is in.
				_imgLogo.ImageUrl = Page.ResolveUrl("~/styles/default/media/logo.jpg");
				_imgSetup.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_setup.gif");
				_imgHelp.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_options.gif");

				_hlkAdmin.NavigateUrl = Page.ResolveUrl("~/admin/admin.aspx");
				_hlkHelp.NavigateUrl = Page.ResolveUrl("~/help/CRMWeb User Guide.pdf");
			}			
		}
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent attaches Page_Load to Load before base initialization runs.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(this.Page_Load);

        }
		#endregion

	}
}
