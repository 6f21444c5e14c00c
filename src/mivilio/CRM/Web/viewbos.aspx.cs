/*
 * Lists business objects of the type named by the bot query-string value in a grid driven by the
 * currently selected user view. The grid gets its rows through NeedDataSource, which runs the
 * view's FindXml query. PreRender forces a bind if nothing assigned a data source earlier. Export
 * writes CSV lines to a temporary file and stores its path in the session, and Render then runs
 * the CSV page in place of this page's own markup. Changing the view goes back to the first grid
 * page. Delete requests remove either the given ids or every object the view finds.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using mivilio.CRM.Data;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.ServerControls;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UserControls;
using mivilio.CRM.Web.utils;
namespace mivilio.CRM.Web {
	public class ViewBOsPage : alsaLixPage {
	
		protected System.Web.UI.WebControls.Label _lblViewBOs;
		protected mivilio.CRM.Web.ServerControls.CRMWebGrid _dgBOs;
		protected mivilio.CRM.Web.UserControls.UserViews _reports;
		protected mivilio.CRM.Web.UI.Controls.Error _errControl;
		protected System.Web.UI.WebControls.PlaceHolder _quickCreate;
		protected mivilio.CRM.Web.UserControls.BOReports _boReports;
		protected mivilio.CRM.Web.UserControls.NavigationTabs _navTabs;
		protected mivilio.CRM.Web.UserControls.Tools _boTools;
		protected System.Web.UI.WebControls.Image _imgBO;

		private void Page_Load(object sender, EventArgs e) {

			if(!this.User.Identity.IsAuthenticated){
				Response.Redirect("./user/logon.aspx");
			}

			this.BOType = mivilio.CRM.Data.BusinessObject.GetBOType(Request["bot"]);
			mivilio.CRM.Web.utils.UserActions.CheckCanAccess(this.User, this.BOType.Name);
			// Only types named in QuickCreateType get a quick-create form. It is loaded with
			// LoadControl, so it is rebuilt on every request, before the postback check, to keep
			// its events working. The control path is built from the type name: a type named Foo
			// loads ~/controls/FooQuickCreate.ascx.
			if(Enum.IsDefined(typeof(QuickCreateType), this.BOType.Name)) {
				QuickCreate quick = (QuickCreate)LoadControl("~/controls/" + this.BOType.Name + "QuickCreate.ascx");
				quick.ID = "quick" + this.BOType.Name;
				// After a quick create, the control calls the grid's Rebind so the new row
				// appears.
				quick.ReloadList = new QuickCreate.ReloadListHandler(this._dgBOs.Rebind);
				this._quickCreate.Controls.Add(quick);
			}
			this._reports.Show(this.BOType);
			this._boTools.BOType = this.BOType;

			if(!IsPostBack){
			
				// The title's resource key is built per type, for example
				// ViewBOsPage.Foo._lblViewBOs.Text.
				_lblViewBOs.Text = Resources.GetString("ViewBOsPage." + BOType.Name + "._lblViewBOs.Text");
				this._imgBO.ImageUrl = mivilio.CRM.Web.utils.CommonFunctions.getBOImageBig(this.BOType);
				_navTabs.SelectTab(BOType);
				_dgBOs.Rebind();
			}
		}

		/// <summary>
		/// With no current view, the data source stays unassigned. A failing query hides the grid
		/// and shows the exception message instead of ending the request.
		/// </summary>
		private void _dgBOs_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e) {
			try {
				if(_reports.CurrentReport != null) {
					_dgBOs.DataView = _reports.CurrentReport.View;
					_dgBOs.DataSource = mivilio.CRM.Data.BusinessObject.Find(this.User, this.BOType, _reports.CurrentReport.FindXml());
				}
			} catch(Exception ex) {
				_errControl.Errors.Add(new ErrorMessage("An error has occured! Please check your current view or contact your administrator.", ex.Message));
				_dgBOs.Visible = false;
			}
		}

		private void _dgBOs_PreRender(object sender, EventArgs e) {
			// Binds the grid when no event bound it earlier in the request, so it still has rows
			// when it renders.
			if(!_dgBOs.DataSourceIsAssigned)
				_dgBOs.Rebind();
		}


		private void _dgBOs_Export(string[] uniqueIDs) {
			// Get the name of a temporary file
			string tempPathName = System.IO.Path.GetTempFileName();

			// Fill the file
			using(StreamWriter stream = new StreamWriter(tempPathName)) {

				Data.BusinessObject bo;
				// '__All__' as the first id means every object the current view finds, not only
				// the listed ids. Otherwise each id is loaded one at a time and written as one CSV
				// line.
				if(uniqueIDs.Length > 0 && uniqueIDs[0].Equals("__All__")) {
					ICollection boCol = BusinessObject.Find(this.User, this.BOType, this._reports.CurrentReport.FindXml());
					foreach(mivilio.CRM.Data.BusinessObject o in boCol)
						stream.WriteLine(o.ToCSV());
				} else {
					for(int i=0; i < uniqueIDs.Length; i++) {
						bo = Data.BusinessObject.GetBusinessObject(this.User, BOType, uniqueIDs[i]);
						stream.WriteLine(bo.ToCSV());
					}
				}
			}
			// Store data in the session
			Session["ExportCSVTempFile"] = tempPathName;
			// The file path and the view name stay in the session for Render and the CSV page to
			// read.
			Session["ExportCSVName"] = _reports.CurrentReport.Name;

			this._dgBOs.Rebind();
		}

		private void _reports_ReportChanged(object sender, ReportEventArgs e) {
			// The page index is reset first so a shorter result set is not shown at a page past
			// its end.
			_dgBOs.CurrentPageIndex = 0;
			_dgBOs.Rebind();
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent() {    
			this.Load += new System.EventHandler(this.Page_Load);
			this._dgBOs.NeedDataSource += new Telerik.WebControls.GridNeedDataSourceEventHandler(this._dgBOs_NeedDataSource);
			this._dgBOs.PreRender += new System.EventHandler(this._dgBOs_PreRender);
			this._dgBOs.Export += new IDsDelegate(this._dgBOs_Export);
			this._dgBOs.DeleteIDs += new CRMWebGridDeleteIDs(this._dgBOs_DeleteIDs);
			this._reports.ReportChanged += new ReportEventHandler(this._reports_ReportChanged);
		}
		#endregion
		/// <summary>
		/// While an export file is waiting in the session, the CSV page's output replaces this
		/// page's HTML in the same response.
		/// </summary>
		protected override void Render(HtmlTextWriter writer) {
			if(Session["ExportCSVTempFile"] != null)
				Server.Execute("~/doc/getcsv.aspx", writer);
			else
				base.Render(writer);
		}

		/// <summary>
		/// '__All__' as the first id deletes every object the current view finds; otherwise only
		/// the given ids are deleted. The grid is rebound even when no ids arrive.
		/// </summary>
		private void _dgBOs_DeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e) {
			if(e.UniqueIDs != null && e.UniqueIDs.Length > 0) {
				if(e.UniqueIDs[0] == "__All__")  {
					ICollection boCol = BusinessObject.Find(this.User, this.BOType, _reports.CurrentReport.FindXml());
					foreach(mivilio.CRM.Data.BusinessObject bo in boCol)
						mivilio.CRM.Data.BusinessObject.Remove(this.User, this.BOType, bo.UniqueID);
				} else {
					for(int i=0; i < e.UniqueIDs.Length; i++)
						mivilio.CRM.Data.BusinessObject.Remove(this.User, this.BOType, e.UniqueIDs[i]);
				}
			}
			_dgBOs.Rebind();
		}

	}
}
