/*
 * Shows the event viewer control and, on the first load only, sets its mode from the mode query
 * value. Users who are not signed in are sent to the logon page first.
 */
using System;

namespace mivilio.CRM.Web
{
	public class EventCalendar : mivilio.CRM.Web.UI.alsaLixPage
	{		
		protected mivilio.CRM.Web.UserControls.EventViewerUC ucEventViewer;
			
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!User.Identity.IsAuthenticated)
				Response.Redirect(ResolveUrl("~/user/logon.aspx"));
			
			if (!IsPostBack && Request.QueryString["mode"]!=null && Request.QueryString["mode"].Length>0)
			{
				// Enum.Parse ignores case here, and a value that matches no member makes it throw.
				mivilio.CRM.Web.UserControls.CalendarViewerMode mode = (mivilio.CRM.Web.UserControls.CalendarViewerMode)Enum.Parse(typeof(mivilio.CRM.Web.UserControls.CalendarViewerMode),Request.QueryString["mode"],true);
				ucEventViewer.Mode = mode;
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
