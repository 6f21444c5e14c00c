/*
 * Lets an administrator create a new page layout for the business object type named in the "bot"
 * query value. Page_Load runs on every request to check access and resolve that type, and the save
 * handler depends on it. On save, the chosen layout type, name and default flag go into a
 * PageLayout, which is saved before the browser is sent to the layout editor with its UniqueID.
 */
using System;
using System.Data;
using System.Web.Security;
using mivilio.CRM.UO;
using mivilio.CRM.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Web {
	public class NewPageLayout : mivilio.CRM.Web.UI.alsaLixPage {
		protected System.Web.UI.WebControls.Image _imgBO;
		protected System.Web.UI.WebControls.Label _lblBOType;
		protected System.Web.UI.WebControls.Label _lblBOLayout;
		protected System.Web.UI.WebControls.Label _lblLayoutName;
		protected System.Web.UI.WebControls.TextBox _txtLayoutName;
		protected System.Web.UI.WebControls.Label _lblLayoutType;
		protected System.Web.UI.WebControls.DropDownList _ddlLayoutType;
		protected System.Web.UI.WebControls.Label _lblIsDefaultLayout;
		protected System.Web.UI.WebControls.CheckBox _chkIsDefault;
		protected System.Web.UI.HtmlControls.HtmlInputButton _btnSave;
		
		/// <summary>
		/// Resolved again on each request, postbacks included, because the save handler reads it
		/// and page fields do not survive between requests.
		/// </summary>
		private Type _boType;

		#region Page's events
			private void Page_Load(object sender, System.EventArgs e) {
				if (!User.Identity.IsAuthenticated)
					Response.Redirect("~/user/logon.aspx");
				((ICRMUser)User).CheckIsAdministrator();
				string strBO = Request["bot"];
				// A missing or empty "bot" value stops the page here, before any type lookup.
				if (strBO == null || strBO == String.Empty)
					throw new ArgumentNullException("bot", "You must specify a business object type!");
				this._boType = BusinessObject.GetBOType(strBO);
				if (this._boType == null)
					throw new Exception("Please specify a valid business object type!");
				// Captions are set only on first load; on postback the controls keep them through
				// view state.
				if (!this.IsPostBack) {
					this._imgBO.ImageUrl = mivilio.CRM.Web.utils.CommonFunctions.getBOImageBig(this._boType);
					this._lblBOType.Text = Resources.GetString(this._boType.Name);
					this._lblLayoutName.Text = "Layout Name:";
					this._lblLayoutType.Text = "Layout Type:";
					this._lblIsDefaultLayout.Text = "Default Layout:";
				}
			}			
		#endregion

		#region _btnSave event
		private void _btnSave_ServerClick(object sender, System.EventArgs e) {
			PageLayoutType type = PageLayoutType.View;
			// Any selected value other than "AddEdit" gives a View layout.
			if (this._ddlLayoutType.SelectedValue == "AddEdit")
				type = PageLayoutType.AddEdit;
			else
				type = PageLayoutType.View;
			PageLayout pl = new PageLayout((ICRMUser)User, type, this._boType, this._txtLayoutName.Text);
			pl.IsDefault = this._chkIsDefault.Checked;
			// A new View layout starts with one related-lists group holding a single column with
			// one empty item, so it has a structure to edit.
			if (pl.LayoutType == PageLayoutType.View) {
				// add a default group and column for page layout of type Related Lists
				LayoutGroup group = new LayoutGroup();
				group.IsRelatedListsGroup = true;
				group.Title = "New Related Lists Group";
				LayoutColumn column = new LayoutColumn();
				LayoutEmpty empty = new LayoutEmpty();
				column.ColumnItems.Add(empty);
				group.Columns.Add(column);
				pl.Groups.Add(group);
			}
			pl.Save();
			Response.Redirect("~/admin/layout/aepl.aspx?id=" + pl.UniqueID);
		}
		#endregion

		#region Page initialization
			override protected void OnInit(EventArgs e) {
				InitializeComponent();
				base.OnInit(e);
			}
			private void InitializeComponent() {    
				this._btnSave.ServerClick += new System.EventHandler(this._btnSave_ServerClick);
				this.Load += new System.EventHandler(this.Page_Load);
			}
		#endregion
	}
}
