/*
 * Lists leads in a grid driven by the report chosen in the _reports view control, together with
 * mass-email and import links for leads. NeedDataSource loads rows with Lead.Find using the
 * current report's FindXml. Report changes, deletions, exports and quick-create reloads each call
 * Rebind, which raises NeedDataSource again. Delete and export take a list of unique IDs, where a
 * first entry of "__All__" means every lead the current report matches. Export stores a temporary
 * CSV path in session, and Render then serves getcsv.aspx for that request.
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

using mivilio.CRM.Data;
using mivilio.CRM.Data.Exceptions;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UserControls;
using mivilio.CRM.Web.ServerControls;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web
{
	public class LeadsPage : alsaLixPage
	{
		#region Controls
		protected mivilio.CRM.Web.ServerControls.CRMWebGrid _dgLeads;
		protected mivilio.CRM.Web.UserControls.UserViews _reports;
		protected System.Web.UI.WebControls.HyperLink _hlkMassEmail;
		protected System.Web.UI.WebControls.HyperLink _hlkNewTool;
		protected System.Web.UI.WebControls.Label _lblViewLeads;

		protected System.Web.UI.WebControls.Label _lblTools;
		protected System.Web.UI.WebControls.HyperLink _hlkImport;
		
		protected mivilio.CRM.Web.UserControls.LeadQuickCreate quickLead;
		protected mivilio.CRM.Web.UI.Controls.Error _errControl;
		/// <summary>
		/// Row holding the import link, shown or hidden by HideControls.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowImport;
		protected mivilio.CRM.Web.UserControls.BOReports _boReports;
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!User.Identity.IsAuthenticated) 
				Response.Redirect("./user/logon.aspx");
			// Called on every request so the postback handlers can use _reports.CurrentReport.
			_reports.Show(typeof(Lead));

			if (!IsPostBack)
			{
				// Access check, link setup and first bind happen only when the page is first
				// requested.
				UserActions.CheckCanAccess(User,"Lead");
				HideControls((ICRMUser)User);

				_hlkMassEmail.NavigateUrl=ResolveUrl("~/admin/email/massemail.aspx")+"?bot=Lead";							
				_hlkImport.NavigateUrl=ResolveUrl("~/admin/data/import.aspx")+"?bot=Lead";
			
				_dgLeads.Rebind();
			}
		}
		
		/// <summary>
		/// Sets the row's visibility directly from CanImport, so it becomes visible when import is
		/// allowed and hidden when it is not.
		/// </summary>
		private void HideControls(ICRMUser user)
		{
			_rowImport.Visible=UserActions.CanImport(user,"Lead");
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// Wiring happens before base.OnInit, ahead of the page's Load phase.
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Unlike the Load-only wiring, the quick-create control's ReloadList here goes straight to
		/// the grid's Rebind.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
			this._reports.ReportChanged += new ReportEventHandler(this._reports_ReportChanged);
			this._dgLeads.DeleteIDs += new CRMWebGridDeleteIDs(this._dgLeads_DeleteIDs);
			this._dgLeads.Export += new IDsDelegate(this._dgLeads_Export);
			this._dgLeads.NeedDataSource += new GridNeedDataSourceEventHandler(this._dgLeads_NeedDataSource);
			this._dgLeads.PreRender += new System.EventHandler(this._dgLeads_PreRender);
			this.quickLead.ReloadList += new QuickCreate.ReloadListHandler(this._dgLeads.Rebind);
		}
		#endregion

		#region Event Handlers
		#region _reports
		private void _reports_ReportChanged(object sender, ReportEventArgs e)
		{
			// The page index goes back to 0 so the newly chosen report starts on its first page.
			_dgLeads.CurrentPageIndex=0;
			_dgLeads.Rebind();
		}
		#endregion

		#region _dgLeads
		private void _dgLeads_DeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			// Forwards the grid's IDs to the shared delete routine.
			_dgLeads_Delete(e.UniqueIDs);
		}

		private void _dgLeads_Delete(string[] uniqueIDs)
		{
			if (uniqueIDs!=null && uniqueIDs.Length>0)
			{
				// The "__All__" marker replaces the listed IDs with every lead the current report
				// finds, beyond the visible page.
				if(uniqueIDs[0]=="__All__")
				{
					LeadsCollection a=Lead.Find(User,_reports.CurrentReport.FindXml());

					for(int i=0; i<a.Count; i++)
						Lead.Remove(User,a.UniqueID(i));
				}
				else
				{
					for(int i=0;i<uniqueIDs.Length;i++)
						Lead.Remove(User,uniqueIDs[i]);
				}
			}
			_dgLeads.Rebind();
		}

		private void _dgLeads_Export(string[] uniqueIDs)
		{
			// Path.GetTempFileName creates an empty, uniquely named file, and the using block
			// closes the writer before the path is stored.
			string filename = System.IO.Path.GetTempFileName();
			using (StreamWriter sw=new StreamWriter(filename))
			{
				if(uniqueIDs.Length>0 && uniqueIDs[0].Equals("__All__"))
				{
					LeadsCollection a=Lead.Find(User,_reports.CurrentReport.FindXml());

					for(int i=0; i<a.Count; i++)
						sw.WriteLine(a[i].ToCSV());
				}
				else
				{
					for (int i=0;i<uniqueIDs.Length;i++)
					{
						Lead a=new Lead(User,uniqueIDs[i]);
						sw.WriteLine(a.ToCSV());
					}
				}
			}

			// Render checks the first key later in this request; the second supplies the report's
			// name for the file.
			Session["ExportCSVTempFile"]=filename;			
			Session["ExportCSVName"]=_reports.CurrentReport.Name;

			_dgLeads.Rebind();
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// Execution is handed to getcsv.aspx for as long as the export key stays in session.
			if(Session["ExportCSVTempFile"]!=null)
				Server.Execute( "~/doc/getcsv.aspx", writer );
			else
				base.Render(writer);
		}

		private void _dgLeads_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
		{
			try
			{
				if( _reports.CurrentReport!=null)
				{
					_dgLeads.DataView = _reports.CurrentReport.View;
					_dgLeads.DataSource = Lead.Find(User,_reports.CurrentReport.FindXml());
				}
			}
			catch(Exception ex)
			{
				// Errors from the view or the query hide the grid and show the exception message
				// under a fixed text.
				_errControl.Visible=true;
				_errControl.ErrorMessage="An error has occured! Please check your current view or contact your administrator.";
				_errControl.MoreDetails=ex.Message;
				_dgLeads.Visible=false;
			}
		}

		private void _dgLeads_PreRender(object sender, System.EventArgs e)
		{
			// Binds the grid late when nothing else in this request supplied its data source.
			if(!_dgLeads.DataSourceIsAssigned)
				_dgLeads.Rebind();
		}
		#endregion
		#endregion
	}
}
