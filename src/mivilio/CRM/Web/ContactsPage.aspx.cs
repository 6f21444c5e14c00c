/*
 * Lists contacts in a grid fed by the report selected in the _reports view control, with
 * mass-email and import links for the contact type. Data reaches the grid only through
 * NeedDataSource, which calls Contact.Find with the current report's FindXml; each action that
 * changes the data or the view calls Rebind to trigger it. The grid's DeleteIDs event is forwarded
 * to _dgContacts_Delete as a plain ID array. Export writes a temporary CSV and records it in
 * session, and Render then serves getcsv.aspx in place of the page.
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
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web
{
	public class ContactsPage : alsaLixPage
	{
		#region Controls
		protected System.Web.UI.WebControls.Label _lblContacts;
		protected mivilio.CRM.Web.ServerControls.CRMWebGrid _dgContacts;
		protected mivilio.CRM.Web.UserControls.UserViews _reports;

		protected System.Web.UI.WebControls.Label _lblReports;
		protected System.Web.UI.WebControls.HyperLink _hlkReport;

		protected System.Web.UI.WebControls.Label _lblTools;
		protected System.Web.UI.WebControls.HyperLink _hlkMassEmail;
		protected System.Web.UI.WebControls.HyperLink _hlkImport;

		protected mivilio.CRM.Web.UserControls.ContactQuickCreate quickContact;
		protected mivilio.CRM.Web.UI.Controls.Error _errControl;
		/// <summary>
		/// Row containing the import link; it is hidden when the user may not import contacts.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowImport;
		protected mivilio.CRM.Web.UserControls.BOReports _boReports;
		#endregion

		#region Events
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!User.Identity.IsAuthenticated) 
				Response.Redirect("./user/logon.aspx");
			// Runs on every request, so the handlers on a postback can read
			// _reports.CurrentReport.
			_reports.Show(typeof(Contact));

			if (!IsPostBack)
			{
				UserActions.CheckCanAccess(User,"Contact");
				// HideControls runs only on first load; the row's visibility after that is kept by
				// the page across postbacks.
				HideControls((ICRMUser)User);

				// Both link URLs are resolved from the application root and carry bot=Contact.
				_hlkMassEmail.NavigateUrl=ResolveUrl("~/admin/email/massemail.aspx")+"?bot=Contact";							
				_hlkImport.NavigateUrl=ResolveUrl("~/admin/data/import.aspx")+"?bot=Contact";
				_dgContacts.Rebind();
			}
		}

		private void HideControls(ICRMUser user)
		{
			// The check uses the page's User. When it fails the row is hidden, and otherwise the
			// row's visibility is left as it is.
			if (!UserActions.CanImport(User,"Contact"))
				_rowImport.Visible=false;
		}
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// Handlers are attached before base.OnInit, ahead of the page's Load phase, so
			// Page_Load and the grid events are wired in time.
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// The quick-create control's ReloadList is attached straight to the grid's Rebind, so a
		/// new contact refreshes the list with no page method in between.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
			this._reports.ReportChanged += new ReportEventHandler(this._reports_ReportChanged);
			this._dgContacts.DeleteIDs += new CRMWebGridDeleteIDs(this._dgContacts_DeleteIDs);
			this._dgContacts.Export += new IDsDelegate(this._dgContacts_Export);
			this._dgContacts.NeedDataSource += new GridNeedDataSourceEventHandler(this._dgContacts_NeedDataSource);
			this._dgContacts.PreRender += new System.EventHandler(this._dgContacts_PreRender);
			this.quickContact.ReloadList += new QuickCreate.ReloadListHandler(this._dgContacts.Rebind);
		}
		#endregion

		#region Event Handlers
		#region _reports
		private void _reports_ReportChanged(object sender, ReportEventArgs e)
		{
			_dgContacts.CurrentPageIndex=0;
			_dgContacts.Rebind();
		}
		#endregion

		#region _dgContacts
		/// <summary>
		/// Unwraps the event arguments so the delete logic works on a plain array of unique IDs.
		/// </summary>
		private void _dgContacts_DeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			_dgContacts_Delete(e.UniqueIDs);
		}

		private void _dgContacts_Delete(string[] uniqueIDs)
		{
			// A null or empty array removes nothing but still rebinds the grid below.
			if (uniqueIDs!=null && uniqueIDs.Length>0)
			{
				// "__All__" as the first entry re-runs the current report's query and removes
				// every contact it returns; for example, a report matching 250 contacts leads to
				// 250 Remove calls.
				if(uniqueIDs[0]=="__All__")
				{
					ContactsCollection a=Contact.Find(User,_reports.CurrentReport.FindXml());

					for(int i=0; i<a.Count; i++)
						Contact.Remove(User,a.UniqueID(i));
				}
				else
				{
					for(int i=0;i<uniqueIDs.Length;i++)
						Contact.Remove(User,uniqueIDs[i]);
				}
			}
			_dgContacts.Rebind();
		}

		private void _dgContacts_Export(string[] uniqueIDs)
		{
			// The temporary file is created empty, then filled with one ToCSV line per contact.
			string filename = System.IO.Path.GetTempFileName();
			using (StreamWriter sw=new StreamWriter(filename))
			{
				if(uniqueIDs.Length>0 && uniqueIDs[0].Equals("__All__"))
				{
					ContactsCollection a=Contact.Find(User,	_reports.CurrentReport.FindXml());

					for(int i=0; i<a.Count; i++)
						sw.WriteLine(a[i].ToCSV());
				}
				else
				{
					for (int i=0;i<uniqueIDs.Length;i++)
					{
						Contact a=new Contact(User,uniqueIDs[i]);
						sw.WriteLine(a.ToCSV());
					}
				}
			}

			// Render reads these session values later in the same request to serve the file under
			// the report's name.
			Session["ExportCSVTempFile"]=filename;			
			Session["ExportCSVName"]=_reports.CurrentReport.Name;

			_dgContacts.Rebind();
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// With an export pending in session, getcsv.aspx writes the response instead of this
			// page's markup.
			if(Session["ExportCSVTempFile"]!=null)
				Server.Execute( "~/doc/getcsv.aspx", writer );
			else
				base.Render(writer);
		}

		private void _dgContacts_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
		{
			try
			{
				if(_reports.CurrentReport!=null)
				{
					_dgContacts.DataView = _reports.CurrentReport.View;
					_dgContacts.DataSource = Contact.Find(User,_reports.CurrentReport.FindXml());
				}
			}
			catch(Exception ex)
			{
				// Any exception while building the view or running the query replaces the grid
				// with a generic error whose details are the exception text.
				_errControl.Visible=true;
				_errControl.ErrorMessage="An error has occured! Please check your current view or contact your administrator.";
				_errControl.MoreDetails=ex.Message;
				_dgContacts.Visible=false;
			}
		}

		private void _dgContacts_PreRender(object sender, System.EventArgs e)
		{
			// Binds the grid when no earlier step in this request assigned it a data source.
			if(!_dgContacts.DataSourceIsAssigned)
				_dgContacts.Rebind();
		}
		#endregion
		#endregion
	}
}
