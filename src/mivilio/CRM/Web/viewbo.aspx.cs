/*
 * Shows one business object whose type and id come from the query-string values bot and id, and
 * turns the view control's events into redirects or deletions. Page_Init checks both values, sets
 * BOType, and reads the object through the BusinessObject property. That property loads the object
 * once, runs the view-permission check and caches the result in _bo. A delete started inside the
 * view control is recognised in Page_Init from the raw postback fields and sent to the same
 * handler that the control's DeleteTypedBOs event uses. After a child is deleted, _bo is cleared
 * so the object is reloaded before it is handed back to the control.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Data;
using mivilio.CRM.Web.ServerControls;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.UserControls;

namespace mivilio.CRM.Web {
	public class ViewBOPage : alsaLixPage {
		

		protected mivilio.CRM.Web.UI.Controls.Error _errControl;
		protected mivilio.CRM.Web.UserControls.ViewBOControl _vBO;
		protected Telerik.WebControls.RadWindowManager _radWindowManager;
		protected mivilio.CRM.Web.UserControls.NavigationTabs navTabs;

		private mivilio.CRM.Data.BusinessObject _bo;
	
		private void Page_Init(object sender, EventArgs e) {

			if(!this.User.Identity.IsAuthenticated){
				Response.Redirect("./user/logon.aspx");
			}

			// RETRIEVE BO TYPE PASSED ON QUERYSTRING
			string sBOType = Request["bot"];
			// A missing or empty type name fails at once. An unknown name makes GetBOType return
			// null, which fails on the next check.
			if (sBOType == null || sBOType == string.Empty)
				throw new ArgumentNullException("bot", "You must specify a business object type!");
			Type t = mivilio.CRM.Data.BusinessObject.GetBOType(sBOType);
			if (t == null)
				throw new Exception("Please specify a valid business object type!");
			this.BOType = t;

			// RETRIEVE BO ID PASSED ON QUERY STRING
			if(Request["id"] == null || Request["id"] == string.Empty)
				throw new ArgumentNullException("id", "You must specify an ID");
			
			// RETRIEVE BUSINESS OBJECT OR BUSINESS OBJECT DATA EXCEPTION IF THE 
			// USER DOESN'T HAVE THE PROPER RIGHTS TO ACCESS IT
			if(BusinessObject.IsDeleted) {
				// A deleted object only shows an error message and hides the view. The return also
				// skips InitializeContent and tab selection.
				_errControl.Errors.Add(new ErrorMessage(Resources.GetString("ErrorMessage.AccessDeletedObject.Text")));
				_vBO.Visible = false;
				return;
			}

			// The object is given to the control, and recorded as recently visited, only on the
			// first request. On postbacks the delete handler reassigns it after removing children.
			if(!IsPostBack){
				this._vBO.BusinessObject = BusinessObject;
				this.AddRecentVisitedBO(BusinessObject.UniqueID, this.BusinessObject.GetType(), BusinessObject.DisplayName);
			}




			//used to know wich action is called on _vBO
			if ((Request.Params["__EVENTTARGET"] != null)
				&& (Request.Params["__EVENTTARGET"].StartsWith(_vBO.ClientID))
				&& (Request.Params["__EVENTTARGET"].EndsWith("_ibtnDelete"))
				&& (Request.Params["__EVENTARGUMENT"] != null)) {

				// The raw postback target must be the control's delete button. The argument must
				// split on '|' into exactly two parts: the first part becomes the only id in the
				// array, and the second part is passed as the event's other value. Any other shape
				// is ignored.
				string strIDtoDelete = Request.Params["__EVENTARGUMENT"];
				string[] ids;
				ids = strIDtoDelete.Split('|');
				if (ids.Length == 2) {
					string strid = ids[1];
					this._vBO_DeleteTypedBOs(this, new CRMWebGridDeleteIDsEventArgs(strid, new string[] { ids[0] }));
				}
			}


			// Runs on every request, after the object is assigned on first load, so the control
			// builds its content on first loads and on postbacks.
			this._vBO.InitializeContent();
			this.navTabs.SelectTab(this.BusinessObject.GetType());


		}


		


		private void Page_Load(object sender, EventArgs e) {
			// THIS PAGE SHOULD BE USED ONLY TO VIEW AN OBJECT, THUS
			// IT SHOULD NOT BE CACHED: if the same user once again needs to view
			// the same object, we need to make sure that the user gets
			// the updated version, not the cached copy.
			Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
		}






		protected override void RaisePostBackEvent(System.Web.UI.IPostBackEventHandler sourceControl, string eventArgument) {
			base.RaisePostBackEvent (sourceControl, eventArgument);
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {    
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.Page_Init);
			this._vBO.DeleteBO += new System.EventHandler(this.vbo_DeleteBO);
			this._vBO.EditBO += new System.EventHandler(this.vbo_EditBO);
			this._vBO.ConvertLead += new System.EventHandler(this.vbo_ConvertLead);
			this._vBO.CloneBO += new System.EventHandler(this._vBO_CloneBO);
			this._vBO.DeleteTypedBOs += new mivilio.CRM.Web.ServerControls.CRMWebGridDeleteIDs(this._vBO_DeleteTypedBOs);

		}
		#endregion

		/// <summary>
		/// On first use, loads the object from the bot and id query-string values and runs the view
		/// check before returning it. Later reads in the same request reuse _bo. Setting _bo to
		/// null forces the next read to reload and recheck.
		/// </summary>
		private mivilio.CRM.Data.BusinessObject BusinessObject {
			get {
				if(this._bo == null) {
					this._bo = mivilio.CRM.Data.BusinessObject.GetBusinessObject(this.User, Request["bot"], Request["id"]);
					mivilio.CRM.Web.utils.UserActions.CheckCanView(this.User, this._bo);
				}
				return this._bo;
			}
		}

		private void vbo_DeleteBO(object sender, EventArgs e) {
			try {
				// A removal that the data layer refuses shows an error and keeps the user on this
				// page. Any other exception is thrown again.
				Data.BusinessObject.Remove(this.User, Request["bot"], Request["id"]);
			} catch(mivilio.CRM.Data.Exceptions.RemoveNotAllowedException ex) {
				string strTmp = ex.Message;
				_errControl.Errors.Add(new ErrorMessage(Resources.GetString("ErrorMessage.RemoveNotAllowed.Text")));
				return;
			} catch(Exception exc) {
				throw exc;
			}
			// Reached only after a successful removal. The object is dropped from the
			// recent-visited list and the user goes to the list of objects of the same type.
			this.RemoveRecentVisitedBO(Request["id"], Data.BusinessObject.GetBOType(Request["bot"]) );
			Response.Redirect("~/vbos.aspx?bot=" + Request["bot"], true);
		}

		private void vbo_EditBO(object sender, EventArgs e) {
			// Both values are URL-encoded, so an '&' or '=' inside them cannot change the target
			// query.
			Response.Redirect(string.Format("~/aebo.aspx?bot={0}&id={1}", Server.UrlEncode(Request["bot"]), Server.UrlEncode(Request["id"])), true);
		}

		private void vbo_ConvertLead(object sender, EventArgs e) {
			// Uses the loaded object's UniqueID rather than the raw id value from the request.
			Response.Redirect(string.Format("~/convertlead.aspx?id={0}", Server.UrlEncode(this.BusinessObject.UniqueID)), true);
		}

		private void _vBO_CloneBO(object sender, EventArgs e) {
			// Same target as edit, with clone=1 added.
			Response.Redirect(string.Format("~/aebo.aspx?bot={0}&id={1}&clone=1", Server.UrlEncode(Request["bot"]), Server.UrlEncode(Request["id"])), true);
		}

		/// <summary>
		/// Removes child objects from the shown object, and ignores '__All__' when it is the first
		/// id. Product ids on an opportunity or an order are taken out of its Products list, ids
		/// not in the list are skipped, and the parent is saved once after the loop. Other children
		/// are deleted outright: by the event's type name when it is not empty, otherwise by this
		/// page's BOType.
		/// </summary>
		private void _vBO_DeleteTypedBOs(object sender, CRMWebGridDeleteIDsEventArgs e) {
			if(e.UniqueIDs != null && e.UniqueIDs.Length > 0) {
				if(e.UniqueIDs[0] == "__All__")  {
					return;
				}

				mivilio.CRM.Data.Opportunity opp = this.BusinessObject as mivilio.CRM.Data.Opportunity;
				mivilio.CRM.Data.Order order = this.BusinessObject as mivilio.CRM.Data.Order;
				bool isProduct = (e.BOTypeName != null) && e.BOTypeName == typeof(mivilio.CRM.Data.Product).Name;

				if(isProduct && opp != null) {

					for(int i=0; i < e.UniqueIDs.Length; i++) {
						if(opp.Products.Contains(e.UniqueIDs[i]))
							opp.Products.Remove(e.UniqueIDs[i]);
					}
					opp.Save();

				} else if(isProduct && order != null) {

					for(int i=0; i < e.UniqueIDs.Length; i++) {
						if(order.Products.Contains(e.UniqueIDs[i]))
							order.Products.Remove(e.UniqueIDs[i]);
					}
					order.Save();

				} else if(e.BOTypeName != string.Empty) {

					for(int i=0; i < e.UniqueIDs.Length; i++)
						Data.BusinessObject.Remove(this.User, e.BOTypeName, e.UniqueIDs[i]);
				} else {
					for(int i=0; i < e.UniqueIDs.Length; i++)
						Data.BusinessObject.Remove(this.User, this.BOType, e.UniqueIDs[i]);
				}
				// The cached object is cleared and reloaded, so the view control shows the parent
				// without the removed children.
				this._bo = null;
				this._vBO.BusinessObject = this.BusinessObject;
			}
		}
	}
}
