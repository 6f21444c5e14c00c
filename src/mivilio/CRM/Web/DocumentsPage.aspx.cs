/*
 * Lists the user's documents in a grid with select, edit, delete and download actions, and deletes
 * the chosen documents both from the data store and from the documents folder on disk. The grid's
 * column view is rebuilt on every load. Data comes from Document.Find through NeedDataSource, and
 * PreRender rebinds if no data source has been assigned by then. Deletion removes each stored file
 * before its record through the static RemoveFromDisk, which can be called without a page
 * instance.
 */
#region Using directives

using System;
using System.IO;
using System.Collections.Specialized;
using System.Web.UI.WebControls;

using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Web.ServerControls;

using Telerik.WebControls;


#endregion

namespace mivilio.CRM.Web
{
	#region DocumentsPage
	
	/// <summary>
	/// Summary description for DocumentsPage.
	/// </summary>
	public class DocumentsPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		#region Controls

		protected System.Web.UI.WebControls.Label _lblDocuments;
		protected mivilio.CRM.Web.ServerControls.CRMWebGrid _dgDocuments;
		protected mivilio.CRM.Web.UserControls.NavigationTabs _navTabs;

		#endregion

		#region Web Form Designer generated code
		
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			this._dgDocuments.DeleteIDs += new mivilio.CRM.Web.ServerControls.CRMWebGridDeleteIDs(this._dgDocuments_DeleteIDs);
			this._dgDocuments.Export += new mivilio.CRM.Web.ServerControls.IDsDelegate(this._dgDocuments_Export);
			this._dgDocuments.NeedDataSource +=new Telerik.WebControls.GridNeedDataSourceEventHandler(_dgDocuments_NeedDataSource);
			this._dgDocuments.PreRender += new EventHandler(_dgDocuments_PreRender);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
		#endregion

		#region Event Handlers

		private void Page_Load(object sender, System.EventArgs e)
		{
			//Check the connection
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("~/user/logon.aspx");
            
			//Check if user can access this page
			UserActions.CheckCanAccess(User,"Document");
		
			//Create views
			mivilio.CRM.Data.View.View view=new mivilio.CRM.Data.View.View();
			// The action column's last argument lists the row actions as pipe-separated names.
			view.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Action", "Header.Action", mivilio.CRM.Data.View.GridColumnType.Action, "Select|Edit|Delete|Download"));
			view.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Document.Name"));
			view.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Document.Category"));
			view.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Document.Description"));
			view.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Document.Extension"));
			view.Grid.ShowHeader = true;
			view.Grid.ShowDeleteMenu = true;
			view.Grid.ShowPager = true;
			
			// The view is assigned on every request, postbacks included, before the grid's
			// postback events run after Load.
			_dgDocuments.DataView=view;
			if(!IsPostBack)
				_dgDocuments.Rebind();
			if(!IsPostBack)
				_navTabs.SelectTab(typeof(Document));
		}

		#endregion

		#region Grid Event Handlers

		private void _dgDocuments_Export(string[] uniqueIDs)
		{
			_dgDocuments.Rebind();
		}

		/// <summary>
		/// Any exception from Document.Find hides the whole grid rather than showing an error.
		/// </summary>
		private void _dgDocuments_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
		{
			try
			{
				_dgDocuments.DataSource=Document.Find(User);
			}
			catch(Exception)
			{
				_dgDocuments.Visible=false;
			}
		}

		/// <summary>
		/// This covers requests where no earlier handler bound the grid, so it still renders with
		/// data.
		/// </summary>
		private void _dgDocuments_PreRender(object sender, EventArgs e)
		{
			if(!_dgDocuments.DataSourceIsAssigned)
				_dgDocuments.Rebind();
		}

		/// <summary>
		/// e.UniqueIDs comes in two forms. If its first element is "__All__", every document except
		/// the IDs that follow is deleted; otherwise each element is one ID to delete. A null or
		/// empty array deletes nothing, but the grid is still rebound.
		/// </summary>
		private void _dgDocuments_DeleteIDs(object sender, mivilio.CRM.Web.ServerControls.CRMWebGridDeleteIDsEventArgs e)
		{
			if(e.UniqueIDs!=null)
			{
				if(e.UniqueIDs.Length>0)
				{
					int i;
					if(e.UniqueIDs[0] == "__All__")
					{
						// The StringDictionary is used as a set of IDs to keep. Its keys are
						// case-insensitive, and adding the same ID twice throws.
						StringDictionary sd=new StringDictionary();                        
						for (i=1; i < e.UniqueIDs.Length; i++)
							sd.Add(e.UniqueIDs[i],e.UniqueIDs[i]);
						//It is done with __ALL__.
						//All documents except the ones set in the rest of items in the string array will be removed
						DocumentsCollection dc=Document.Find(User);
						// Example: ["__All__","A","B"] with stored documents A, B and C removes
						// only C.
						for (i=0; i < dc.Count; i++)
						{
							if(!sd.ContainsKey(dc.UniqueID(i)))
							{
								// The file is removed first because RemoveFromDisk loads the
								// Document by its ID, which needs the record to still exist.
								RemoveFromDisk(User,dc.UniqueID(i));
								Document.Remove(User,dc.UniqueID(i));
							}
						}
					}
					else
					{
						for (i=0; i < e.UniqueIDs.Length; i++)
						{
							RemoveFromDisk(User,e.UniqueIDs[i]);
							Document.Remove(User,e.UniqueIDs[i]);
						}
					}
				}
			}
			_dgDocuments.Rebind();
		}

		#endregion

		#region Public static methods

		/// <summary>
		/// Any exception, such as an unknown ID or an IO error, is swallowed, so a failed file
		/// delete never stops the record removal that follows. File.Delete itself does not throw
		/// when the file is already gone.
		/// </summary>
		public static void RemoveFromDisk(ICRMUser User,string uniqueID)
		{
			try
			{
				Document d=new Document(User,uniqueID);
				string path=System.IO.Path.Combine(Global.DocumentsStore,d.UniqueID);
				File.Delete(path);
			}
			catch(Exception){}
		}
		#endregion
	}

	#endregion
}
