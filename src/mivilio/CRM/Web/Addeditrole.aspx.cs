/*
 * Lets an administrator create a role, edit one, or start a new one from a cloned role, and set
 * its per-object permissions. On first load, Page_Load fills the name, description and flag fields
 * from Role and binds a fixed list of nine object types to the permission grid. ItemDataBound then
 * sets each row's seven drop-downs from the role's current permissions and writes localized header
 * text. On submit, Save clears the role's permissions, rebuilds them from the drop-down values,
 * saves, and the page redirects to the role view. A role in Session["CloneRole"] is used only on
 * first load, so it prefills the form while the save goes to the role named by the id query value,
 * or to a new one.
 */
using System;

using System.Data;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web
{
	public class AddEditRolePage : alsaLixPage
	{
		#region Declarations
		protected System.Web.UI.WebControls.Label _lblRoleName;
		protected System.Web.UI.WebControls.DataGrid _dgPermissions;
		protected System.Web.UI.WebControls.Label _lblNoItems;
		protected System.Web.UI.WebControls.Button _btnSubmit;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected System.Web.UI.WebControls.Label lblInfoRoleInformation;
		protected System.Web.UI.WebControls.TextBox _txtName;
		protected System.Web.UI.WebControls.Label lblInfoRoleName;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRoleName;
		protected System.Web.UI.WebControls.Label lblInfoDescription;
		protected System.Web.UI.WebControls.TextBox _txtDescription;
		protected System.Web.UI.WebControls.Label lblPermissions;
		protected System.Web.UI.WebControls.Label _lblRole;
		protected System.Web.UI.WebControls.Label lblIsAdministrative;
		protected System.Web.UI.WebControls.CheckBox _chkIsAdministrative;
		protected mivilio.CRM.Web.UI.Controls.Error errError;
		/// <summary>
		/// Role being edited, created or loaded on first use by the Role property and reused for
		/// the rest of the request.
		/// </summary>
		protected CRMRole _role = null;
		/// <summary>
		/// Set from the session only on first load; it is a plain field, so it is null again on
		/// every postback.
		/// </summary>
		protected CRMRole _roleToClone = null;
		protected System.Web.UI.WebControls.Label lblIsTeamLeader;
		protected System.Web.UI.WebControls.CheckBox _chkIsTeamLeader;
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this._dgPermissions.ItemDataBound += new DataGridItemEventHandler(_dgPermissions_ItemDataBound);
			this._btnSubmit.Click += new EventHandler(_btnSubmit_Click);
			this._btnCancel.Click += new EventHandler(_btnCancel_Click);
			this.Load += new EventHandler(Page_Load);
		}
		#endregion

		#region Page Events
		private void Page_Load(object sender, EventArgs e)
		{	
			// if the user isn't authenticated, bring him to the login page
			if( !User.Identity.IsAuthenticated ) Response.Redirect("~/user/logon.aspx");
			((ICRMUser)User).CheckIsAdministrator();
			// The form and grid are filled only on first load; on postback the controls keep the
			// user's edits through view state, and refilling them here would overwrite those edits
			// before Save reads them.
			if (!this.Page.IsPostBack)
			{
				// Must run before Role is read below, because Role returns the clone only when
				// this field is set during a first load.
				this._roleToClone = Session["CloneRole"] as CRMRole;
				if (this.Role != null)
				{
					// The heading label keeps the name as loaded; changes typed into the text box
					// do not reach it until the next load.
					this._lblRoleName.Text = Role.Name;
					this._txtName.Text = Role.Name;
					this._txtDescription.Text = Role.Description;
					this._chkIsAdministrative.Checked = Role.IsAdministrative;
					this._chkIsTeamLeader.Checked = Role.IsTeamLeader;
				}
				// Binding raises ItemDataBound once per row, and each row reads Role, so when
				// cloning the drop-downs show the clone's permissions.
				ShowPermissions();
			}
		}
		#endregion

		#region Data Grid Events
		/// <summary>
		/// Text is the localized header and Value is the permission object name used in every
		/// CRMPermission; Save reads the object name back from the grid rows, so an entry added
		/// here is both shown and saved.
		/// </summary>
		private void ShowPermissions()
		{
			ListItem[] permissionTypes = {new ListItem(Resources.GetString("Header.Accounts"), "Account")
											 ,new ListItem(Resources.GetString("Header.Contacts"), "Contact") 
											 ,new ListItem(Resources.GetString("Header.Leads"), "Lead") 
											 ,new ListItem(Resources.GetString("Header.Campaigns"), "Campaign") 
											 ,new ListItem(Resources.GetString("Header.Opportunities"), "Opportunity") 
											 ,new ListItem(Resources.GetString("Header.Orders"), "Order") 
											 ,new ListItem(Resources.GetString("Header.Cases"), "Case")
											 ,new ListItem(Resources.GetString("Header.Products"), "Product")
											 ,new ListItem(Resources.GetString("Header.Documents"), "Document")
			};
			this._dgPermissions.DataSource = permissionTypes;
			this._dgPermissions.DataBind();
		}

		private void _dgPermissions_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				// For example "Lead", which is combined with action names such as "ViewOwn" to
				// form permissions.
				string permissionObjectName = ((ListItem)e.Item.DataItem).Value;
				DropDownList ddl = null;
				Label permissionName = (Label)e.Item.FindControl("_lblPermissionName");
				// Falls back to the raw object name: if no "Permissions.Lead" resource exists, the
				// label shows "Lead".
				string res = Resources.GetString("Permissions." + permissionObjectName);
				if (res == null || res == string.Empty)
					res = permissionObjectName;
				permissionName.Text = res;
				((HtmlInputHidden)e.Item.FindControl("_permissionName")).Value = permissionObjectName;
				//ACCESS
				ddl = (DropDownList)e.Item.FindControl("_ddlAccess");
				// Translate changes only item Text, not Value, so the "all", "own" and "none"
				// values set below still match.
				Translate(ddl);
				if (Role.HasPermission(new CRMPermission(permissionObjectName, "Access")))
					ddl.SelectedValue = "all";
				else
					ddl.SelectedValue = "none";
                
				//VIEW
				ddl = (DropDownList)e.Item.FindControl("_ddlView");
				Translate(ddl);
				// ViewAll is checked before ViewOwn, so a role holding both shows "all"; holding
				// neither shows "none".
				if (Role.HasPermission(new CRMPermission(permissionObjectName, "ViewAll")))
					ddl.SelectedValue = "all";
				else if (Role.HasPermission(new CRMPermission(permissionObjectName, "ViewOwn")))
					ddl.SelectedValue = "own";
				else
					ddl.SelectedValue = "none";
							
				//ADD
				ddl = (DropDownList)e.Item.FindControl("_ddlAdd");
				Translate(ddl);
				if (Role.HasPermission(new CRMPermission(permissionObjectName, "Add")))
					ddl.SelectedValue = "all";
				else
					ddl.SelectedValue = "none";
							
				//EDIT
				ddl = (DropDownList)e.Item.FindControl("_ddlEdit");
				Translate(ddl);
				// Same three-way mapping as View: EditAll gives "all", else EditOwn gives "own",
				// else "none".
				if (Role.HasPermission(new CRMPermission(permissionObjectName, "EditAll")))
					ddl.SelectedValue = "all";
				else if (Role.HasPermission(new CRMPermission(permissionObjectName, "EditOwn")))
					ddl.SelectedValue = "own";
				else
					ddl.SelectedValue = "none";
							
				//DELETE
				ddl = (DropDownList)e.Item.FindControl("_ddlDelete");
				Translate(ddl);
				// Same three-way mapping for DeleteAll and DeleteOwn.
				if (Role.HasPermission(new CRMPermission(permissionObjectName, "DeleteAll")))
					ddl.SelectedValue = "all";
				else if (Role.HasPermission(new CRMPermission(permissionObjectName, "DeleteOwn")))
					ddl.SelectedValue = "own";
				else
					ddl.SelectedValue = "none";
				
				//EXPORT
				ddl = (DropDownList)e.Item.FindControl("_ddlExport");
				Translate(ddl);
				if (Role.HasPermission(new CRMPermission(permissionObjectName, "Export")))
					ddl.SelectedValue = "all";
				else
					ddl.SelectedValue = "none";

				//IMPORT
				ddl = (DropDownList)e.Item.FindControl("_ddlImport");
				Translate(ddl);
				if (Role.HasPermission(new CRMPermission(permissionObjectName, "Import")))
					ddl.SelectedValue = "all";
				else
					ddl.SelectedValue = "none";
			}
			else if (e.Item.ItemType == ListItemType.Header)
			{
				TableCell tc = null;
				// Cell 0 is the object-name column; cells 1 to 7 are the seven permission columns
				// in the same order as the drop-downs filled above.
				tc = ((TableRow)e.Item).Cells[1];
				if (tc != null)
					tc.Text = "&nbsp;" + Resources.GetString("Permissions.Access");
				tc = ((TableRow)e.Item).Cells[2];
				if (tc != null)
					tc.Text = "&nbsp;" + Resources.GetString("Permissions.View");
				tc = ((TableRow)e.Item).Cells[3];
				if (tc != null)
					tc.Text = "&nbsp;" + Resources.GetString("Permissions.Add");
				tc = ((TableRow)e.Item).Cells[4];
				if (tc != null)
					tc.Text = "&nbsp;" + Resources.GetString("Permissions.Edit");
				tc = ((TableRow)e.Item).Cells[5];
				if (tc != null)
					tc.Text = "&nbsp;" + Resources.GetString("Permissions.Delete");
				tc = ((TableRow)e.Item).Cells[6];
				if (tc != null)
					tc.Text = "&nbsp;" + Resources.GetString("Permissions.Export");
				tc = ((TableRow)e.Item).Cells[7];
				if (tc != null)
					tc.Text = "&nbsp;" + Resources.GetString("Permissions.Import");
			}
		}
		#endregion

		#region Button Events
		/// <summary>
		/// Returns the saved role's UniqueID, or an empty string when validation fails or the save
		/// raises InvalidVersionException; the caller redirects only on a non-empty id.
		/// </summary>
		private string Save()
		{
			ValidatePage(errError);
			
			if (IsValid) 
			{ 
				Role.Name = this._txtName.Text;
				Role.Description = this._txtDescription.Text;
				// Permissions are rebuilt from scratch, so a choice of "none" removes a permission
				// just by not adding it again; for example, changing Lead Edit from "all" to "own"
				// drops EditAll and adds EditOwn.
				Role.ClearPermissions();
				Role.IsAdministrative = this._chkIsAdministrative.Checked;
                Role.IsTeamLeader = this._chkIsTeamLeader.Checked;

				string permissionObjectName;
				DropDownList ddl;

				// DataGrid.Items holds only data rows, not the header, so every row here has the
				// hidden field and all seven drop-downs.
				foreach (System.Web.UI.WebControls.DataGridItem dgi in this._dgPermissions.Items)
				{
					// The object name comes from the hidden field, not the label, because the
					// label text is localized.
					permissionObjectName = ((HtmlInputHidden)dgi.FindControl("_permissionName")).Value;
					ddl = null;
					ddl = (DropDownList)dgi.FindControl("_ddlAccess");
					if (ddl.SelectedValue == "all")
						Role.AddPermission(new mivilio.CRM.Security.CRMPermission(permissionObjectName, "Access"));
					
					ddl = (DropDownList)dgi.FindControl("_ddlView");
					if (ddl.SelectedValue == "all")
						Role.AddPermission(new mivilio.CRM.Security.CRMPermission(permissionObjectName, "ViewAll"));
					else if (ddl.SelectedValue == "own")
						Role.AddPermission(new mivilio.CRM.Security.CRMPermission(permissionObjectName, "ViewOwn"));
					
					ddl = (DropDownList)dgi.FindControl("_ddlAdd");
					if (ddl.SelectedValue == "all")
						Role.AddPermission(new mivilio.CRM.Security.CRMPermission(permissionObjectName, "Add"));
					
					ddl = (DropDownList)dgi.FindControl("_ddlEdit");
					if (ddl.SelectedValue == "all")
						Role.AddPermission(new mivilio.CRM.Security.CRMPermission(permissionObjectName, "EditAll"));
					else if (ddl.SelectedValue == "own")
						Role.AddPermission(new mivilio.CRM.Security.CRMPermission(permissionObjectName, "EditOwn"));
					
					ddl = (DropDownList)dgi.FindControl("_ddlDelete");
					if (ddl.SelectedValue == "all")
						Role.AddPermission(new mivilio.CRM.Security.CRMPermission(permissionObjectName, "DeleteAll"));
					else if (ddl.SelectedValue == "own")
						Role.AddPermission(new mivilio.CRM.Security.CRMPermission(permissionObjectName, "DeleteOwn"));
					
					ddl = (DropDownList)dgi.FindControl("_ddlExport");
					if (ddl.SelectedValue == "all")
						Role.AddPermission(new mivilio.CRM.Security.CRMPermission(permissionObjectName, "Export"));
					
					ddl = (DropDownList)dgi.FindControl("_ddlImport");
					if (ddl.SelectedValue == "all")
						Role.AddPermission(new mivilio.CRM.Security.CRMPermission(permissionObjectName, "Import"));
				}
				// On InvalidVersionException a localized message, filled with the entered name and
				// the request URL, is added to the error control and nothing is returned for the
				// redirect.
				try {
					Role.Save();
				}
				catch(mivilio.CRM.Data.Exceptions.InvalidVersionException)
				{
					this.errError.Errors.Add(new mivilio.CRM.Web.UI.Controls.ErrorMessage(string.Format(Resources.GetString("ErrorMessage.VersionAltered.Text"), _txtName.Text, Request.Url)));
					return string.Empty;
				}
				return Role.UniqueID;
			}
			else 
				return string.Empty;
		}

		private void _btnSubmit_Click(object sender, EventArgs e)
		{
			// Cleared before saving, so clone mode ends even if the save fails and the form is
			// shown again.
			Session["CloneRole"] = null;

			string id = Save();
			if (id != null && id != string.Empty)
				Response.Redirect("vrole.aspx?id=" + id, true);
		}

		private void _btnCancel_Click(object sender, EventArgs e)
		{
			Session["CloneRole"] = null;
			goToLastPage("~/admin/admin.aspx");
		}
		#endregion

		#region Properties
		/// <summary>
		/// On a first load with a clone in the session, the clone is returned. Otherwise the role
		/// is loaded from the id query value, or a new role is created when the value is missing or
		/// empty. For example, a GET of ?id=abc with a clone shows the clone's data, and the
		/// postback then loads and saves role abc.
		/// </summary>
		private CRMRole Role
		{
			get
			{
				if (!this.Page.IsPostBack && this._roleToClone != null)
				{
					return _roleToClone;
				}

				if (this._role == null)
				{
					string uniqueID = Request["id"];
					if (uniqueID != null && uniqueID != string.Empty)
						this._role = new CRMRole((ICRMUser)User, uniqueID);
					else
						this._role = new CRMRole((ICRMUser)User);
				}
				return this._role;
			}
		}
		#endregion

		/// <summary>
		/// Looks up "Permissions." plus each item's current text, for example "Permissions.own";
		/// when no resource is found the item keeps its text.
		/// </summary>
		private void Translate(DropDownList ddl)
		{
			for (int i = 0; i < ddl.Items.Count; i++)
			{
				string translatedItem = Resources.GetString("Permissions." + ddl.Items[i].Text);
				if (translatedItem != null && translatedItem != string.Empty)
					ddl.Items[i].Text = translatedItem;
			}
		}
	}
}
