/*
 * Serves the accounts list. Each request checks sign-in and access to accounts, and the grid then
 * pulls the accounts that match the view selected in _reports. Grid events delete or export
 * accounts: either the ticked IDs or, when the first ID is "__All__", every account the current
 * view finds. Export writes a CSV temp file and records its path in session, and Render then hands
 * the response to getcsv.aspx instead of drawing the page. Changing the view, a quick-create
 * reload and the PreRender fallback all go through Rebind, which asks NeedDataSource for the data.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.ServerControls;
using mivilio.CRM.Web.UserControls;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web
{
	public class AccountsPage : alsaLixPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm frmData;
		protected mivilio.CRM.Web.ServerControls.CRMWebGrid _dgAccounts;
		protected mivilio.CRM.Web.UserControls.UserViews _reports;
		protected System.Web.UI.WebControls.Label _lblViewAccounts;
		protected System.Web.UI.WebControls.Label _lblTools;
		protected System.Web.UI.WebControls.HyperLink _hlkImport;
		protected System.Web.UI.WebControls.HyperLink _hlkMassEmail;
		protected mivilio.CRM.Web.UserControls.AccountQuickCreate quickAccount;
		protected mivilio.CRM.Web.UI.Controls.Error _errControl;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowImport;
		protected mivilio.CRM.Web.UserControls.BOReports _boReports;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");
			UserActions.CheckCanAccess((ICRMUser)User, "Account");
			// Runs on postbacks too, so the view list is set up for accounts before its
			// ReportChanged event or the grid's data request reads CurrentReport.
			_reports.Show(typeof(Account));
			if (!IsPostBack)
			{
				HideControls((ICRMUser)User);
				_hlkMassEmail.NavigateUrl=ResolveUrl("~/admin/email/massemail.aspx")+"?bot=Account";
				_hlkImport.NavigateUrl=ResolveUrl("~/admin/data/import.aspx")+"?bot=Account";
				_dgAccounts.Rebind();
			}
		}
		private void HideControls(ICRMUser user)
		{
			if( !UserActions.CanImport((ICRMUser)User, "Account")) _rowImport.Visible=false;
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the Load and grid handlers are
			// attached before any of those events can fire.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{	
			this.Load += new System.EventHandler(this.Page_Load);
			this._reports.ReportChanged += new ReportEventHandler(this._reports_ReportChanged);
			this._dgAccounts.DeleteIDs += new CRMWebGridDeleteIDs(this._dgAccounts_DeleteIDs);
			this._dgAccounts.Export += new IDsDelegate(this._dgAccounts_Export);
			this._dgAccounts.NeedDataSource += new Telerik.WebControls.GridNeedDataSourceEventHandler(this._dgAccounts_NeedDataSource);
			this._dgAccounts.PreRender += new System.EventHandler(this._dgAccounts_PreRender);
			this.quickAccount.ReloadList += new QuickCreate.ReloadListHandler(this._dgAccounts.Rebind);
		}
		#endregion

		private void _reports_ReportChanged(object sender, mivilio.CRM.Web.UserControls.ReportEventArgs e)
		{
			// Goes back to the first page before rebinding, because a new view may have fewer
			// pages than the index kept from the old one, e.g. page index 6 when the new view
			// yields only 2 pages.
			_dgAccounts.CurrentPageIndex=0;
			_dgAccounts.Rebind();
		}

		private void _dgAccounts_DeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			_dgAccounts_Delete(e.UniqueIDs);
		}

		private void _dgAccounts_Delete(string[] uniqueIDs)
		{
			if( uniqueIDs!=null && uniqueIDs.Length>0)
			{
				// "__All__" as the first ID stands for every account the current view finds. Those
				// accounts are queried again with the view's find XML and removed one at a time,
				// and the rest of the array is ignored.
				if( uniqueIDs[0]=="__All__")
				{
					AccountsCollection accounts=Account.Find((ICRMUser)User, _reports.CurrentReport.FindXml());
					for (int i=0;i<accounts.Count ;i++ )
					{
						Account.Remove((ICRMUser)User, accounts.UniqueID(i));
					}
				}
				else
				{
					for(int i=0;i<uniqueIDs.Length;i++)
					{
						Account.Remove((ICRMUser)User, uniqueIDs[i]);
					}
				}
			}
			// Rebinds even when no IDs were passed, so the grid shows the list after any removals.
			_dgAccounts.Rebind();
		}

		private void _dgAccounts_Export(string[] uniqueIDs)
		{
			string tempFile=Path.GetTempFileName();
			using(StreamWriter writer=new StreamWriter(tempFile))
			{
				if( uniqueIDs.Length>0 && uniqueIDs[0].Equals("__All__"))
				{
					AccountsCollection accounts=Account.Find((ICRMUser)User, _reports.CurrentReport.FindXml());
					for (int i=0;i<accounts.Count ; i++)
					{
						writer.WriteLine(accounts[i].ToCSV());
					}
				}
				else
				{
					for(int i=0;i<uniqueIDs.Length;i++)
					{
						Account account=new Account((ICRMUser)User, uniqueIDs[i]);
						writer.WriteLine(account.ToCSV());
					}
				}
			}
			// Render checks this key. Because event handlers run before Render, setting it here
			// makes the same postback answer with the getcsv.aspx output.
			Session["ExportCSVTempFile"]=tempFile;
			Session["ExportCSVName"] = _reports.CurrentReport.Name;
			_dgAccounts.Rebind();
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// While the export key is in session, each render of this page is replaced by
			// getcsv.aspx's output, written into the same writer.
			if(Session["ExportCSVTempFile"]!=null)
				Server.Execute("~/doc/getcsv.aspx", writer);
			else base.Render (writer);
		}

		private void _dgAccounts_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
		{
			try
			{
				// With no current view, the data source is left unset.
				if( _reports.CurrentReport!=null)
				{
					_dgAccounts.DataView=_reports.CurrentReport.View;
					_dgAccounts.DataSource=Account.Find((ICRMUser)User,_reports.CurrentReport.FindXml());
				}
			}
			catch(Exception ex)
			{
				// A failing find hides the grid and shows the error control, with the exception's
				// message as details, instead of letting the exception escape the page.
				_errControl.Visible=true;
				_errControl.ErrorMessage="An error has occured! Please check your current view or contact your administrator.";
				_errControl.MoreDetails=ex.Message;
				_dgAccounts.Visible=false;
			}
		}
		private void _dgAccounts_PreRender(object sender, System.EventArgs e)
		{
			// Covers requests where nothing called Rebind: Rebind raises NeedDataSource, so the
			// grid has data before it renders.
			if( !_dgAccounts.DataSourceIsAssigned)
			{
				_dgAccounts.Rebind();
			}
		}
	}
}
