/*
 * Shows opportunities in a CRM grid whose query and layout come from the report chosen in the
 * UserViews control. The grid fetches data on demand through NeedDataSource, and PreRender forces
 * that fetch whenever nothing assigned a source earlier in the request. Grid delete and export
 * events act on the keys passed to them, and the quick-create control rebinds the grid after
 * adding a record. An export writes a CSV to a temporary file and stores its path in session;
 * Render then outputs getcsv.aspx instead of this page.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Data;
using mivilio.CRM.Security;
using Telerik.WebControls;
using System.Xml.Serialization;
using System.Net.Mail;
using mivilio.CRM.Data.Collections;
using System.Xml.Xsl;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web
{
public class OpportunitiesPage : mivilio.CRM.Web.UI.alsaLixPage
{
	protected System.Web.UI.HtmlControls.HtmlForm frmData;
	protected mivilio.CRM.Web.ServerControls.CRMWebGrid _dgOpportunities;
	protected mivilio.CRM.Web.UserControls.UserViews _reports;
	
	protected System.Web.UI.WebControls.Label _lblOpportunities;
	protected System.Web.UI.WebControls.Label _lblReports;
	protected System.Web.UI.WebControls.HyperLink _hlkReport;
	protected mivilio.CRM.Web.UserControls.OpportunityQuickCreate quickOpportunity;
	protected mivilio.CRM.Web.UI.Controls.Error _errControl;
	
	

	/// <summary>
	/// Checks authentication and access to opportunities, then shows the report picker for the
	/// Opportunity type on every request so that later handlers can read its current report.
	/// </summary>
	private void Page_Load(object sender, System.EventArgs e)
	{
            if (!this.User.Identity.IsAuthenticated) Response.Redirect("./user/logon.aspx");
		UserActions.CheckCanAccess(User, "Opportunity");
		_reports.Show(typeof(mivilio.CRM.Data.Opportunity));
		if (!IsPostBack)
		{
			// Import visibility and the import link are set only on the first request.
			this.HideControls(User);
            _hlkImport.NavigateUrl = Page.ResolveUrl("~/admin/data/import.aspx") + "?bot=Opportunity";
		}
	}
		
	protected System.Web.UI.WebControls.Label _lblTools;
	protected System.Web.UI.WebControls.HyperLink _hlkImport;
	protected System.Web.UI.HtmlControls.HtmlTableRow _rowImport;
	/// <summary>
	/// Shows the import row only when the user may import opportunities.
	/// </summary>
	private void HideControls(ICRMUser user)
	{
        //Import
        _rowImport.Visible = UserActions.CanImport(user, "Opportunity");
	}	

	#region Web Form Designer generated code
	protected override void OnInit(EventArgs e)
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
		this._reports.ReportChanged += new mivilio.CRM.Web.UserControls.ReportEventHandler(this._reports_ReportChanged);
		this._dgOpportunities.NeedDataSource += new GridNeedDataSourceEventHandler(this._dgOpportunities_NeedDataSource);
		this._dgOpportunities.PreRender += new System.EventHandler(this._dgOpportunities_PreRender);
		this._dgOpportunities.Delete += new mivilio.CRM.Web.ServerControls.IDsDelegate(this._dgOpportunities_Delete);
		this._dgOpportunities.Export += new mivilio.CRM.Web.ServerControls.IDsDelegate(this._dgOpportunities_Export);
		this.quickOpportunity.ReloadList += new mivilio.CRM.Web.UserControls.QuickCreate.ReloadListHandler(this._dgOpportunities.Rebind);
		this.Load += new System.EventHandler(this.Page_Load);
	}
	#endregion

	#region Reports

	/// <summary>
	/// Returns to the first page before rebinding, since the new report may yield fewer pages.
	/// </summary>
	private void _reports_ReportChanged(object sender, mivilio.CRM.Web.UserControls.ReportEventArgs e)
	{
		_dgOpportunities.CurrentPageIndex = 0;
		_dgOpportunities.Rebind();
	}

	#endregion

	#region Grid
	
	protected mivilio.CRM.Web.UserControls.BOReports _boReports;
	/// <summary>
	/// If the first key is the "__All__" sentinel, the current report's query runs again and every
	/// match is removed one by one; otherwise each given key is removed. A null or empty array
	/// removes nothing but still rebinds.
	/// </summary>
	private void _dgOpportunities_Delete(string[] uniqueIDs)
	{
		if (uniqueIDs != null && uniqueIDs.Length > 0)
		{
			if (uniqueIDs[0] == "__All__") {
				OpportunitiesCollection list = mivilio.CRM.Data.Opportunity.Find(User, _reports.CurrentReport.FindXml());
				for (int i=0; i<list.Count; i++)
					mivilio.CRM.Data.Opportunity.Remove(User, list.UniqueID(i));
			}
			else
			{
				for(int i=0; i<uniqueIDs.Length; i++)				
					mivilio.CRM.Data.Opportunity.Remove(User, uniqueIDs[i]);
			}			
		}
		
		//now rebind the list
		_dgOpportunities.Rebind();
	}

	/// <summary>
	/// Each branch writes one ToCSV line per opportunity. The "__All__" branch runs the report
	/// query again; the other loads each opportunity by its key.
	/// </summary>
	private void _dgOpportunities_Export(string[] uniqueIDs)
	{
		// Create temporary csv file 
		string fileName = Path.GetTempFileName();
		using (StreamWriter writer = new StreamWriter(fileName))
		{
			if(uniqueIDs.Length > 0 && uniqueIDs[0].Equals("__All__"))
			{
				OpportunitiesCollection list = mivilio.CRM.Data.Opportunity.Find(User, _reports.CurrentReport.FindXml());				
				for (int i=0; i<list.Count; i++)			
					writer.WriteLine(list[i].ToCSV());
			}
			else
			{
				for(int i=0; i<uniqueIDs.Length; i++)
				{
					mivilio.CRM.Data.Opportunity opp = new mivilio.CRM.Data.Opportunity(User, uniqueIDs[i]);			
					writer.WriteLine(opp.ToCSV());
				}
			}
		}
		// Send out the csv file...			
		Session["ExportCSVTempFile"] = fileName;
		// Render reads these session entries later in the same request and sends the file in place
		// of the page.
		Session["ExportCSVName"] = _reports.CurrentReport.Name;

		//now rebind the list
		_dgOpportunities.Rebind();
	}

	/// <summary>
	/// When an export has left a file path in session, the output of getcsv.aspx replaces this
	/// page's markup.
	/// </summary>
	protected override void Render(HtmlTextWriter writer) 
	{
		if (Session["ExportCSVTempFile"] != null)
			this.Server.Execute("~/doc/getcsv.aspx", writer);
		else
			base.Render(writer);
	}
#endregion

	#region CallBacks
	/// <summary>
	/// Uses the current report's view as the grid layout and its query as the data; with no current
	/// report, no source is set. Any failure hides the grid and shows a message with the exception
	/// text.
	/// </summary>
	private void _dgOpportunities_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{	
		try
		{	
			if (_reports.CurrentReport != null)
			{
				_dgOpportunities.DataView = _reports.CurrentReport.View;
				_dgOpportunities.DataSource = mivilio.CRM.Data.Opportunity.Find(User,_reports.CurrentReport.FindXml());
			}
		}
		catch (Exception ex)
		{
			_errControl.Visible = true;
			_errControl.ErrorMessage = "An error has occured! Please check your current view or contact your administrator.";
			_errControl.MoreDetails = ex.Message;
			_dgOpportunities.Visible = false;
		}
	}

	/// <summary>
	/// If nothing assigned a data source during this request, the rebind makes NeedDataSource run
	/// before the grid renders.
	/// </summary>
	private void _dgOpportunities_PreRender(object sender, EventArgs e)
	{
		if (!_dgOpportunities.DataSourceIsAssigned)
			_dgOpportunities.Rebind();
	}
	#endregion
}
}
