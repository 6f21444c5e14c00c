/*
 * Hosts an add/edit form for one business object whose type comes from the "bot" query value and,
 * when editing, whose key comes from "id". Page_Init checks the sign-in and requires "bot". It
 * then reads the BO property, which loads or creates the object on first use and runs the matching
 * permission check. A deleted object gets an error and no form. On a first request, the form
 * control receives the object, the clone flag and the query-string pairs before it initializes.
 * The control's cancel, save and save-and-new events each send the user to another page.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using System.Security.Principal;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.UserControls;
using log4net;
using mivilio.CRM.Data;
using mivilio.CRM.Data.Exceptions;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Summary description for AddEditBOPage.
	/// </summary>
	public class AddEditBOPage : alsaLixPage
	{
		
		protected mivilio.CRM.Web.UI.Controls.Error _errControl;
		protected mivilio.CRM.Web.UserControls.AddEditBOControl _aeBO;
		protected mivilio.CRM.Web.UserControls.NavigationTabs _navTabs;

		#region Declarations

		private mivilio.CRM.Data.BusinessObject _bo;

		#endregion

		#region Init
		private void Page_Init(object sender, EventArgs e)
		{
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			// "bot" is checked before BO is first read, because BO passes it straight to the data
			// layer.
			if(Request["bot"] == null ||Request["bot"] == string.Empty)
				throw new ArgumentNullException("bot","You must specify a Business Object Type");

			// Reading BO here is its first use in the request, so the load or create and the
			// permission check happen at this point.
			if (BO.IsDeleted)
			{
				this._errControl.Errors.Add(new mivilio.CRM.Web.UI.Controls.ErrorMessage(Resources.GetString("ErrorMessage.AccessDeletedObject.Text")));
				_aeBO.Visible = false;
				// Returning here also skips InitializeContent, so a hidden form is never filled.
				return;
			}
			if(!IsPostBack)
			{
				// Only the exact value "1" turns on clone mode; any other value leaves the
				// control's default.
				if(Request["clone"] != null && Request["clone"] == "1")
					_aeBO.IsClone = true;

				_navTabs.SelectTab(BO.GetType());
		
				_aeBO.BusinessObject = BO;
				NameValueCollection queryParameters  = Request.QueryString;
				String[] keys = queryParameters.AllKeys;
				ArrayList parameters = new ArrayList();
				// Each query-string entry becomes "key|value". For example, ?bot=Account&id=5
				// yields "bot|Account" and "id|5".
				for (int i = 0; i < keys.Length; i++)
				{
						parameters.Add(string.Format("{0}|{1}",keys[i],queryParameters[keys[i]]));	
						
				}
				this._aeBO.Parameters = parameters;
			}
			// This runs on postbacks too, after the object and parameters were handed over on the
			// first request.
			_aeBO.InitializeContent();
		}
		#endregion
		
		#region Properties

		/// <summary>
		/// Builds the object once per request and caches it in _bo. With a non-empty id, it fetches
		/// the existing object and checks the edit right. Without one, it creates a new object and
		/// checks the add right for its type name.
		/// </summary>
		private mivilio.CRM.Data.BusinessObject BO
		{
			get 
			{
				if(_bo == null)
				{
					if (Request["id"]!=null && Request["id"] != string.Empty)
					{
						this._bo = mivilio.CRM.Data.BusinessObject.GetBusinessObject(this.User,Request["bot"],Request["id"]);
						
						UserActions.CheckCanEdit(this.User,this._bo);
					}
					else
					{
						this._bo = mivilio.CRM.Data.BusinessObject.CreateBusinessObject(this.User,Request["bot"]);
						UserActions.CheckCanAdd(this.User,_bo.GetType().Name);
					}

				}
				return this._bo;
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
			this._aeBO.CancelAddEdit += new System.EventHandler(this._aeBO_CancelAddEdit);
			this._aeBO.SaveBO += new System.EventHandler(this._aeBO_SaveBO);
			this._aeBO.SaveAndNewBO += new System.EventHandler(this._aeBO_SaveAndNewBO);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.Page_Init);

		}
		#endregion

		private void _aeBO_CancelAddEdit(object sender, EventArgs e)
		{
			// An object that already exists goes back to its view page. A new one goes back to the
			// list for its type.
			if(this._aeBO.BusinessObject != null && !this._aeBO.BusinessObject.IsNew)
				goToLastPage(string.Format("~/vbo.aspx?bot={0}&id={1}",this._aeBO.BusinessObject.GetType().Name,this._aeBO.BusinessObject.UniqueID));
			else
				goToLastPage("~/vbos.aspx?bot=" + this._aeBO.BusinessObject.GetType().Name);
		}

		private void _aeBO_SaveBO(object sender, EventArgs e)
		{
			// The page redirects to the saved object's view only when SaveData returns a non-blank
			// message. A null or blank result leaves the user on the form.
			string msg = _aeBO.SaveData();
			if (msg != null && msg.Trim().Length > 0)
			{
				Response.Redirect(String.Format("~/vbo.aspx?bot={0}&id={1}",this._aeBO.BusinessObject.GetType().Name,this._aeBO.BusinessObject.UniqueID),false);
			}
		}

		private void _aeBO_SaveAndNewBO(object sender, EventArgs e)
		{
			string msg = _aeBO.SaveData();
			if (msg != null && msg.Trim().Length > 0)
			{
				// After a successful save, the user gets a fresh add form for the same type.
				Response.Redirect(String.Format("~/aebo.aspx?bot={0}",this._aeBO.BusinessObject.GetType().Name),false);
			}
		}
		private void Page_Load(object sender, EventArgs e)
		{
			// Turns off caching so the browser always asks for a fresh copy of the form.
			Response.Cache.SetCacheability(HttpCacheability.NoCache);
		}
	}
}
