/*
 * Shows a searchable list of business objects of the type named by the bot request value, in a
 * RadGrid. The list comes from a static Find method on that type, called by reflection, with an
 * optional Report filter whose XML is passed as a second argument. btnSearch_Click builds that
 * Report from the search text and stores it in session as CurrentView. The grid fills itself
 * through _radBOs_NeedDataSource, and _radBOs_PreRender forces a rebind when no data source has
 * been assigned. IDCtrl and NameCtrl keep the idCtrl and nameCtrl request values in view state
 * across postbacks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using mivilio.CRM.Web.utils;
using mivilio.CRM.Data;
using mivilio.CRM.Data.View;

using System.Collections.Generic;

using System.Reflection;
using mivilio.CRM.Security;

using mivilio.CRM.Web.UI.Controls;


using Telerik.WebControls;

namespace mivilio.CRM.Web.Tools
{
	/// <summary>
	/// Summary description for BOPickerPage.
	/// </summary>
	public class BOPickerPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		protected System.Web.UI.WebControls.Button btnSearch;
		protected Telerik.WebControls.RadGrid _radBOs;
		protected System.Web.UI.WebControls.Label _lblSearch;
		protected System.Web.UI.WebControls.TextBox txtSearchText;

        #region Page methods
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!User.Identity.IsAuthenticated)
                Response.Redirect("~/user/logon.aspx");

			if (!IsPostBack)
			{
				// Clears any search left in session from an earlier use of the picker, so the
				// first listing is unfiltered.
				CurrentView = null;

				string boTypeString = Request["bot"];
	
				if ( null == boTypeString || boTypeString == string.Empty )
					throw new System.ArgumentNullException ( "bot", "You must specify a business object type!" );

				// A bot value that GetBOType does not resolve gives null, and the page fails with
				// an exception.
				Type boType = BusinessObject.GetBOType ( boTypeString );

				if ( null == boType )
					throw new System.Exception ( "Please specify a valid business object type!" );
				else
					BOType = boType;

				IDCtrl = Request["idCtrl"];
				NameCtrl = Request["nameCtrl"];

				// DataBind with no data source set raises NeedDataSource, which loads the list
				// through GetBOsList.
				_radBOs.DataBind();
			}

			// this is to keep the dialog open on search
			if ( Request.QueryString["keepAttach"] != null && Request.QueryString["keepAttach"] == "1" )
				Session[mivilio.CRM.Web.Global.ValidAttachments] = true; // dummy to keep attach window


		}//Page_Load


		/// <summary>
		/// Loads the appropriate list of business objects,based on the specified business object type.
		/// </summary>
		/// <param name="boType"></param>
		private void LoadBOsList ( Type boType )
		{
			LoadBOsList ( boType, false );
		}//LoadBOsList

		private void LoadBOsList ( Type boType, bool takeCurrentView )
		{
			try
			{
				ICollection list;
				// DeclaredOnly with Static limits the lookup to a static Find declared on boType
				// itself, not inherited. The argument list picks the overload: (User) for
				// everything, or (User, xml) for the current view.
				if ( !takeCurrentView )
					list = boType.InvokeMember("Find", BindingFlags.Public | BindingFlags.NonPublic | 
						BindingFlags.DeclaredOnly | BindingFlags.InvokeMethod | BindingFlags.Static, null, null, 
						new object[] {User}) as ICollection;
				else
					list = boType.InvokeMember("Find", BindingFlags.Public | BindingFlags.NonPublic | 
						BindingFlags.DeclaredOnly | BindingFlags.InvokeMethod | BindingFlags.Static, null, null, 
						new object[] {User, CurrentView.FindXml() }) as ICollection;
				
				// A Find result that is not an ICollection becomes null through as, and the grid
				// is then left unbound.
				if(list != null)
				{
					_radBOs.DataSource = list;
					_radBOs.DataBind();
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}//LoadBOsList

		// this one is for the grid sort
		private ICollection GetBOsList ( Type boType, Report report)
		{
			try
			{
				// A null report, which is the state after first load, lists all objects; otherwise
				// the search's FindXml filters them.
				if ( report != null )
					return boType.InvokeMember("Find", BindingFlags.Public | BindingFlags.NonPublic | 
						BindingFlags.DeclaredOnly | BindingFlags.InvokeMethod | BindingFlags.Static, null, null, 
						new object[] {User, report.FindXml()}) as ICollection;
				else
					return boType.InvokeMember("Find", BindingFlags.Public | BindingFlags.NonPublic | 
						BindingFlags.DeclaredOnly | BindingFlags.InvokeMethod | BindingFlags.Static, null, null, 
						new object[] {User}) as ICollection;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}//GetBOsList

		#endregion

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
			this.btnSearch.Click += new EventHandler(btnSearch_Click);
			this._radBOs.NeedDataSource += new Telerik.WebControls.GridNeedDataSourceEventHandler(_radBOs_NeedDataSource);
			this._radBOs.PreRender += new EventHandler(_radBOs_PreRender);
            this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Page Properties

		/// <summary>
		/// Defines the  report for the currently logged in user.
		/// </summary>
		protected override Report CurrentView
		{
			get
			{
				// The view lives in session under one fixed key, so it lasts across postbacks and
				// is shared by every picker page opened in the same session.
				if(Session["USER_BOPICKERVIEW"] == null)
					return null;
				
				return ( Report ) this.Session["USER_BOPICKERVIEW"];
			}			
			set
			{
				Session["USER_BOPICKERVIEW"] = value;
			}
		}

		protected string IDCtrl
		{			
			get 
			{
				// Returns an empty string, not null, when the value was never set.
				return this.ViewState["ID_CTRL"]!= null ? (string)this.ViewState["ID_CTRL"] : string.Empty;
			}
			set 
			{ 
				this.ViewState["ID_CTRL"] = value; 
			} 
		}

		protected string NameCtrl
		{			
			get 
			{
				return this.ViewState["NAME_CTRL"]!= null ? (string)this.ViewState["NAME_CTRL"] : string.Empty;
			}
			set 
			{ 
				this.ViewState["NAME_CTRL"] = value; 
			} 
		}

		#endregion

		#region Event methods
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			Report report = new Report(User);
			UserViewCreator.CreateSearchView(BOType, txtSearchText.Text, report);
			CurrentView = report;
			// A search can return fewer pages than the page being shown, so paging restarts at the
			// first page.
			_radBOs.CurrentPageIndex = 0; // to make sure there won't be index out of range.
			_radBOs.DataSource = null; // make the rebind fetch from db.
		}

		private void _radBOs_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
		{
			_radBOs.DataSource = GetBOsList(BOType, CurrentView);
		}

		private void _radBOs_PreRender(object sender, EventArgs e)
		{
			// DataSourceIsAssigned is false when nothing set a source during this request, as
			// after the search resets it. Rebind then raises NeedDataSource, which uses the new
			// CurrentView.
			if ( !_radBOs.DataSourceIsAssigned ) _radBOs.Rebind();
		}
		#endregion


	}
}
