/*
 * Lists campaigns in a grid whose rows come from the report selected in the _reports view control.
 * The grid pulls its data through NeedDataSource, which runs Campaign.Find with the current
 * report's FindXml. Changing the report, deleting rows, exporting, or a reload from the
 * quick-create control all call Rebind to refresh the grid. Delete and export accept either
 * explicit unique IDs or a first entry of "__All__", which stands for every campaign the current
 * report finds. Export writes a temporary CSV file and records it in session, and Render then
 * sends getcsv.aspx's output in place of this page.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;

using Telerik.WebControls;

using mivilio.CRM.Web.UI;
using mivilio.CRM.Data;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.ServerControls;
using mivilio.CRM.Web.UserControls;

namespace mivilio.CRM.Web
{
	public class CampaignsPage : alsaLixPage
	{
		#region Controls
		protected System.Web.UI.WebControls.Label _lblViewCampaigns;
		protected mivilio.CRM.Web.ServerControls.CRMWebGrid _dgCampaigns;
		protected mivilio.CRM.Web.UserControls.UserViews _reports;
		protected mivilio.CRM.Web.UI.Controls.Error _errControl;

		protected mivilio.CRM.Web.UserControls.CampaignQuickCreate quickCampaign;
		#endregion

		#region Events
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!User.Identity.IsAuthenticated) 
				Response.Redirect("./user/logon.aspx");

			// Runs on every request, postbacks included, ahead of the event handlers that read
			// _reports.CurrentReport.
			_reports.Show(typeof(Campaign));

			if (!IsPostBack)
			{
				// The access check and the initial bind happen only on first load.
				UserActions.CheckCanAccess(User,"Campaign");
				_dgCampaigns.Rebind();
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
			this._reports.ReportChanged += new ReportEventHandler(this._reports_ReportChanged);
			this._dgCampaigns.DeleteIDs += new CRMWebGridDeleteIDs(this._dgCampaigns_Delete);
			this._dgCampaigns.Export += new IDsDelegate(this._dgCampaigns_Export);
			this._dgCampaigns.NeedDataSource += new GridNeedDataSourceEventHandler(this._dgCampaigns_NeedDataSource);
			this._dgCampaigns.PreRender += new System.EventHandler(this._dgCampaigns_PreRender);
			this.quickCampaign.ReloadList = new QuickCreate.ReloadListHandler(this.quickCampaign_ReloadList);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Event Handlers
		#region _reports
		private void _reports_ReportChanged(object sender, ReportEventArgs e)
		{
			// Resetting to page 0 makes the newly chosen report start on its first page.
			_dgCampaigns.CurrentPageIndex=0;
			_dgCampaigns.Rebind();
		}
		#endregion

		#region _dgCampaigns
		private void _dgCampaigns_Delete(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			string[] uniqueIDs = e.UniqueIDs;
			if (uniqueIDs!=null && uniqueIDs.Length>0)
			{
				// "__All__" in the first slot ignores any other entries and removes every campaign
				// the current report matches, not only the rows on the visible page.
				if(uniqueIDs[0]=="__All__")
				{
					CampaignCollection a=Campaign.Find(User,_reports.CurrentReport.FindXml());

					for(int i=0; i<a.Count; i++)
						Campaign.Remove(User,a.UniqueID(i));
				}
				else
				{
					// Otherwise each given ID is removed in turn; three selected rows mean three
					// Remove calls.
					for(int i=0;i<uniqueIDs.Length;i++)
						Campaign.Remove(User,uniqueIDs[i]);
				}
			}
			_dgCampaigns.Rebind();
		}

		private void _dgCampaigns_Export(string[] uniqueIDs)
		{
			// GetTempFileName creates an empty, uniquely named file, which the writer fills with
			// one ToCSV line per campaign.
			string filename = System.IO.Path.GetTempFileName();
			using (StreamWriter sw=new StreamWriter(filename))
			{
				if(uniqueIDs.Length>0 && uniqueIDs[0].Equals("__All__"))
				{
					CampaignCollection a=Campaign.Find(User,_reports.CurrentReport.FindXml());

					for(int i=0; i<a.Count; i++)
						sw.WriteLine(a[i].ToCSV());
				}
				else
				{
					for (int i=0;i<uniqueIDs.Length;i++)
					{
						Campaign a=new Campaign(User,uniqueIDs[i]);
						sw.WriteLine(a.ToCSV());
					}
				}
			}

			// Render checks these session entries later in the same request; the report name
			// travels with the file.
			Session["ExportCSVTempFile"]=filename;			
			Session["ExportCSVName"]=_reports.CurrentReport.Name;
			_dgCampaigns.Rebind();
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// While the session key is set, the page's own markup is replaced by the output of the
			// executed getcsv.aspx.
			if(Session["ExportCSVTempFile"]!=null)
				Server.Execute( "~/doc/getcsv.aspx", writer );
			else
				base.Render(writer);
		}

		private void _dgCampaigns_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
		{
			try
			{
				// When there is no current report, no data source is assigned.
				if( _reports.CurrentReport!=null)
				{
					_dgCampaigns.DataView = _reports.CurrentReport.View;
					_dgCampaigns.DataSource = Campaign.Find(User,_reports.CurrentReport.FindXml());
				}
			}
			catch(Exception ex)
			{
				// Any exception from the view or the query hides the grid and shows a generic
				// message, with the exception text as details.
				_errControl.Visible=true;
				_errControl.ErrorMessage="An error has occured! Please check your current view or contact your administrator.";
				_errControl.MoreDetails=ex.Message;
				_dgCampaigns.Visible=false;
			}
		}

		private void _dgCampaigns_PreRender(object sender, System.EventArgs e)
		{
			// Covers requests in which nothing else bound the grid, so it still renders with data.
			if(!_dgCampaigns.DataSourceIsAssigned)
				_dgCampaigns.Rebind();
		}

		private void quickCampaign_ReloadList()
		{
			_dgCampaigns.Rebind();
		}
		#endregion
		#endregion
	}
}
