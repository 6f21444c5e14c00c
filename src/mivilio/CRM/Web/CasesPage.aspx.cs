/*
 * Lists support cases in a grid driven by the report chosen in the _reports view control, and
 * offers a link to the data import page to users allowed to import cases. NeedDataSource fills the
 * grid from Case.Find using the current report's FindXml. Report changes, deletions, exports and
 * quick-create reloads each trigger a Rebind. An "__All__" first entry in the ID array widens
 * delete or export to every case the current report matches. Export writes its CSV to a temporary
 * file named in session, and Render then hands the response to getcsv.aspx.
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

using mivilio.CRM.Security;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Data;
using mivilio.CRM.Web.ServerControls;
using mivilio.CRM.Web.UserControls;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web
{
	public class CasesPage : alsaLixPage
	{
		#region Controls
		protected System.Web.UI.WebControls.HyperLink _hlkReports;
		protected System.Web.UI.WebControls.Label _lblCases;
		protected mivilio.CRM.Web.ServerControls.CRMWebGrid _dgCases;
		protected mivilio.CRM.Web.UserControls.UserViews _reports;

		protected mivilio.CRM.Web.UserControls.CaseQuickCreate quickCase;
		protected mivilio.CRM.Web.UI.Controls.Error _errControl;

		protected System.Web.UI.WebControls.Label _lblTools;
		protected System.Web.UI.WebControls.HyperLink _hlkImport;
		/// <summary>
		/// Table row holding the import link; HideControls hides it for users without import rights
		/// on cases.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowImport;
		protected mivilio.CRM.Web.UserControls.BOReports _boReports;
		#endregion

		#region Events
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!User.Identity.IsAuthenticated) 
				Response.Redirect("./user/logon.aspx");

			// Called on every request, before the postback handlers below use
			// _reports.CurrentReport.
			_reports.Show(typeof(Case));

			if (!IsPostBack)
			{
				// Access check, control hiding, link setup and first bind run only on the first
				// request.
				UserActions.CheckCanAccess(User,"Case");
				HideControls((ICRMUser)User);

				// The import page URL is resolved from the application root and carries bot=Case.
				_hlkImport.NavigateUrl=ResolveUrl("~/admin/data/import.aspx")+"?bot=Case";

				_dgCases.Rebind();
			}
		}
		
		/// <summary>
		/// Checks import rights through the page's User; when they are missing, the import row is
		/// hidden, and otherwise the row keeps its markup visibility.
		/// </summary>
		private void HideControls(ICRMUser user)
		{
			if (!UserActions.CanImport(User,"Case"))
				_rowImport.Visible=false;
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
			this._dgCases.DeleteIDs += new CRMWebGridDeleteIDs(this._dgCases_Delete);
			this._dgCases.Export += new IDsDelegate(this._dgCases_Export);
			this._dgCases.NeedDataSource += new GridNeedDataSourceEventHandler(this._dgCases_NeedDataSource);
			this._dgCases.PreRender += new System.EventHandler(this._dgCases_PreRender);
			this.quickCase.ReloadList = new QuickCreate.ReloadListHandler(this.quickCase_ReloadList);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Event Handlers
		#region _reports
		private void _reports_ReportChanged(object sender, ReportEventArgs e)
		{
			// A new report begins on its first page.
			_dgCases.CurrentPageIndex=0;
			_dgCases.Rebind();
		}
		#endregion

		#region _dgCases
		private void _dgCases_Delete(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			string[] uniqueIDs = e.UniqueIDs;
			if (uniqueIDs!=null && uniqueIDs.Length>0)
			{
				// "__All__" switches from the listed IDs to a fresh query over the current report,
				// so every matching case is removed, not only the rows on screen.
				if(uniqueIDs[0]=="__All__")
				{
					CasesCollection a=Case.Find(User,_reports.CurrentReport.FindXml());

					for(int i=0; i<a.Count; i++)
						Case.Remove(User,a.UniqueID(i));
				}
				else
				{
					for(int i=0;i<uniqueIDs.Length;i++)
						Case.Remove(User,uniqueIDs[i]);
				}
			}
			// Rebinding afterwards drops the removed rows from the grid.
			_dgCases.Rebind();
		}

		private void _dgCases_Export(string[] uniqueIDs)
		{
			string filename = System.IO.Path.GetTempFileName();
			using (StreamWriter sw=new StreamWriter(filename))
			{
				// The length check keeps an empty array from being indexed; an empty array
				// produces an empty file.
				if(uniqueIDs.Length>0 && uniqueIDs[0].Equals("__All__"))
				{
					CasesCollection a=Case.Find(User,
						_reports.CurrentReport.FindXml());

					for(int i=0; i<a.Count; i++)
						sw.WriteLine(a[i].ToCSV() );
				}
				else
				{
					for (int i=0;i<uniqueIDs.Length;i++)
					{
						Case a=new Case(User,uniqueIDs[i]);
						sw.WriteLine(a.ToCSV());
					}
				}
			}

			// The file path and the report name go into session, where Render picks them up later
			// in this request.
			Session["ExportCSVTempFile"]=filename;			
			Session["ExportCSVName"]=_reports.CurrentReport.Name;
			_dgCases.Rebind();
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// A set ExportCSVTempFile key makes the response the output of getcsv.aspx instead of
			// this page.
			if(Session["ExportCSVTempFile"]!=null)
				Server.Execute( "~/doc/getcsv.aspx", writer );
			else
				base.Render(writer);
		}

		private void _dgCases_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
		{
			try
			{
				if (_reports.CurrentReport!=null)
				{
					_dgCases.DataView = _reports.CurrentReport.View;
					_dgCases.DataSource = Case.Find(User,_reports.CurrentReport.FindXml());
				}
			}
			catch(Exception ex)
			{
				// A failure in the view or the query hides the grid and shows the exception
				// message as details under a fixed error text.
				_errControl.Visible=true;
				_errControl.ErrorMessage="An error has occured! Please check your current view or contact your administrator.";
				_errControl.MoreDetails=ex.Message;
				_dgCases.Visible=false;
			}
		}

		private void _dgCases_PreRender(object sender, System.EventArgs e)
		{
			// Binds the grid late when nothing earlier in the request supplied its data.
			if(!_dgCases.DataSourceIsAssigned)
				_dgCases.Rebind();
		}

		private void quickCase_ReloadList()
		{
			// Called by the quick-create control so a newly created case shows up in the list.
			_dgCases.Rebind();
		}
		#endregion
		#endregion
	}
}
