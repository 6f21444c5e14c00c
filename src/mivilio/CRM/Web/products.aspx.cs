/*
 * Lists products in a CRM grid driven by the report chosen in the UserViews control, with grid
 * events for deleting and exporting, and a quick-create control that rebinds the grid. Data
 * reaches the grid through NeedDataSource, which runs the current report's query. It is triggered
 * by the explicit rebind on the first request, by event handlers, or by PreRender when no source
 * was assigned. Exports go to a temporary CSV file whose path is stored in session, and Render
 * outputs getcsv.aspx in place of the page while that entry is set.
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
public class ProductsPage : mivilio.CRM.Web.UI.alsaLixPage
{
	protected System.Web.UI.HtmlControls.HtmlForm frmData;
	protected mivilio.CRM.Web.ServerControls.CRMWebGrid _dgProducts;
	protected mivilio.CRM.Web.UserControls.UserViews _reports;
	
	protected System.Web.UI.WebControls.Label _lblProducts;
		
	protected mivilio.CRM.Web.UserControls.ProductQuickCreate quickProduct;
	protected mivilio.CRM.Web.UI.Controls.Error _errControl;
	

	/// <summary>
	/// Checks sign-in and product access, then shows the report picker for Product on every request
	/// so the grid handlers can use its current report.
	/// </summary>
	private void Page_Load(object sender, System.EventArgs e)
	{
        if (!this.User.Identity.IsAuthenticated) Response.Redirect("./user/logon.aspx");
		UserActions.CheckCanAccess(User, "Product");
		_reports.Show(typeof(mivilio.CRM.Data.Product));

		if (!IsPostBack)
		{			
			// Import visibility and the link are set, and the grid is first bound, only on the
			// initial request.
			this.HideControls(User);
            _hlkImport.NavigateUrl = Page.ResolveUrl("~/admin/data/import.aspx") + "?bot=Product";
			// The grid is rendered when the page loads so that a
			// product can be opened from links on other related pages
			_dgProducts.Rebind();
		}
	}
		
	protected System.Web.UI.WebControls.Label _lblTools;
	protected System.Web.UI.WebControls.HyperLink _hlkManagePriceLists;
	protected System.Web.UI.HtmlControls.HtmlTableRow _rowImport;
	protected System.Web.UI.HtmlControls.HtmlTableRow _rowPriceLists;
	protected System.Web.UI.WebControls.HyperLink _hlkImport;
	/// <summary>
	/// Shows the import row only when the user may import products.
	/// </summary>
	private void HideControls(ICRMUser user)
	{
		//Import
		_rowImport.Visible = UserActions.CanImport(user, "Product");
	}	

	#region Web Form Designer generated code
	protected override void OnInit(EventArgs e)
	{
		InitializeComponent();
		base.OnInit(e);
	}

	private void InitializeComponent()
	{    
		this._reports.ReportChanged += new mivilio.CRM.Web.UserControls.ReportEventHandler(this._reports_ReportChanged);
		this._dgProducts.NeedDataSource += new GridNeedDataSourceEventHandler(this._dgProducts_NeedDataSource);
		this._dgProducts.PreRender += new System.EventHandler(this._dgProducts_PreRender);
		this._dgProducts.Delete += new mivilio.CRM.Web.ServerControls.IDsDelegate(this._dgProducts_Delete);
		this._dgProducts.Export += new mivilio.CRM.Web.ServerControls.IDsDelegate(this._dgProducts_Export);
		this.quickProduct.ReloadList += new mivilio.CRM.Web.UserControls.QuickCreate.ReloadListHandler(this._dgProducts.Rebind);
		this.Load += new System.EventHandler(this.Page_Load);
	}
	#endregion

	#region Reports

	/// <summary>
	/// Goes back to page 0 before rebinding, since the newly chosen report may return fewer pages.
	/// </summary>
	private void _reports_ReportChanged(object sender, mivilio.CRM.Web.UserControls.ReportEventArgs e)
	{
		_dgProducts.CurrentPageIndex = 0;
		_dgProducts.Rebind();
	}

	#endregion	
	
	#region Grid
	
	/// <summary>
	/// The "__All__" key in the first slot means every product matched by the current report, which
	/// is fetched again and removed one at a time; otherwise only the listed keys are removed. The
	/// grid is rebound in either case.
	/// </summary>
	private void _dgProducts_Delete(string[] uniqueIDs)
	{
		if (uniqueIDs != null && uniqueIDs.Length > 0)
		{
			if (uniqueIDs[0] == "__All__") {
				ProductsCollection list = mivilio.CRM.Data.Product.Find(User, _reports.CurrentReport.FindXml());
				for (int i=0; i<list.Count; i++)
					mivilio.CRM.Data.Product.Remove(User, list.UniqueID(i));
			}
			else
			{
				for(int i=0; i<uniqueIDs.Length; i++)				
					mivilio.CRM.Data.Product.Remove(User, uniqueIDs[i]);
			}			
		}
		
		//now rebind the list
		_dgProducts.Rebind();
	}

	/// <summary>
	/// Writes one ToCSV line per product to a temporary file, either for the report's full result
	/// ("__All__") or for each product loaded by its key.
	/// </summary>
	private void _dgProducts_Export(string[] uniqueIDs)
	{
		// Create temporary csv file 
		string fileName = Path.GetTempFileName();
		using (StreamWriter writer = new StreamWriter(fileName))
		{
			if(uniqueIDs.Length > 0 && uniqueIDs[0].Equals("__All__"))
			{
				ProductsCollection list = mivilio.CRM.Data.Product.Find(User, _reports.CurrentReport.FindXml());				
				for (int i=0; i<list.Count; i++)			
					writer.WriteLine(list[i].ToCSV());
			}
			else
			{
				for(int i=0; i<uniqueIDs.Length; i++)
				{			
					mivilio.CRM.Data.Product prd = new mivilio.CRM.Data.Product(User, uniqueIDs[i]);			
					writer.WriteLine(prd.ToCSV());
				}
			}
		}
		// Send out the csv file...			
		Session["ExportCSVTempFile"] = fileName;
		// These session entries make Render send the file later in this request.
		Session["ExportCSVName"] = _reports.CurrentReport.Name;

		//now rebind the list
		_dgProducts.Rebind();
	}

	/// <summary>
	/// While a CSV file path is in session, getcsv.aspx writes the response instead of this page.
	/// </summary>
	protected override void Render(HtmlTextWriter writer) 
	{
		if (Session["ExportCSVTempFile"] != null)
			this.Server.Execute("~/doc/getcsv.aspx", writer);
		else
			base.Render(writer);
	}

	#endregion	

	#region Edit	

	#region CallBacks
	/// <summary>
	/// Sets the grid layout from the report's view and the data from its query; with no current
	/// report, no source is assigned. An exception hides the grid and shows its message in the
	/// error control.
	/// </summary>
	private void _dgProducts_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		try
		{
			if (_reports.CurrentReport != null)
			{
				_dgProducts.DataView = _reports.CurrentReport.View;
				_dgProducts.DataSource = mivilio.CRM.Data.Product.Find(User,_reports.CurrentReport.FindXml());
			}
		}
		catch (Exception ex)
		{
			_errControl.Visible = true;
			_errControl.ErrorMessage = "An error has occured! Please check your current view or contact your administrator.";
			_errControl.MoreDetails = ex.Message;
			_dgProducts.Visible = false;
		}
	}

	/// <summary>
	/// Rebinds when no source was assigned during this request, which calls NeedDataSource before
	/// rendering.
	/// </summary>
	private void _dgProducts_PreRender(object sender, EventArgs e)
	{
		if (!_dgProducts.DataSourceIsAssigned)
			_dgProducts.Rebind();
	}
	#endregion

	#endregion
}
}
