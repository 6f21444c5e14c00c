/*
 * Shows the error that Global's Application_Error stored in the session. It uses the inner
 * exception's message when there is one and the outer message otherwise. Users who are not signed
 * in are redirected to the logon page.
 */
using System;
using mivilio.CRM.Web.UI.Controls;

namespace mivilio.CRM.Web.UI
{
	public class ErrorPage : alsaLixPage
	{
		protected System.Web.UI.WebControls.Label _lblError;		
		protected Error _errControl;
			
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			Exception ex = null;
			if(Session["APPLICATION_EXCEPTION"]!=null)
			{
				ex = (Exception)Session["APPLICATION_EXCEPTION"];
				Exception cause = ex.InnerException != null ? ex.InnerException : ex;
				this._errControl.Errors.Add(new ErrorMessage(cause.Message));			
			}
		}

		override protected void OnInit(EventArgs e)
		{			
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
