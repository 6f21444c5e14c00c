/*
 * Shows one role read-only to administrators: name, description, administrative and team-leader
 * flags, and a permission grid per record type. The Role property loads the role lazily from the
 * id query value. Page_Load and every grid row share that one instance within a request. Edit and
 * Clone lead to aerole.aspx, Clone passing the role through session. Delete is hidden for built-in
 * roles.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using mivilio.CRM.Security;
using System.Resources;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Zusammenfassung für viewrole.
	/// </summary>
	public class ViewRolePage : alsaLixPage
	{        
		protected System.Web.UI.WebControls.Label _lblRole;        
		protected System.Web.UI.WebControls.Label _lblRoleName;
		protected System.Web.UI.WebControls.Label lblInfoRoleInformation;
		protected System.Web.UI.WebControls.Label lblInfoRoleName;
		protected System.Web.UI.WebControls.Label lblIsAdministrative;
		protected System.Web.UI.WebControls.Label lblInfoDescription;
		protected System.Web.UI.WebControls.Label lblPermissions;
		protected System.Web.UI.WebControls.DataGrid _dgPermissions;
		protected System.Web.UI.WebControls.Label _lblNoItems;
		protected System.Web.UI.WebControls.Label _lblName;
		protected System.Web.UI.WebControls.Label _lblDescription;
		protected System.Web.UI.WebControls.Image _imgIsAdministrative;
		protected System.Web.UI.WebControls.Button _btnEdit;
		protected System.Web.UI.WebControls.Button _btnDelete;


		protected mivilio.CRM.Web.UI.Controls.Error errError;




		protected System.Web.UI.WebControls.Label lblIsTeamLeader;
		protected System.Web.UI.WebControls.Image _imgIsTeamLeader;
		protected System.Web.UI.WebControls.Button _btnClone;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("~/user/logon.aspx");

            ((ICRMUser)User).CheckIsAdministrator();

			if(!IsPostBack)
			{
				string roleID = Request["id"];
				// An absent or empty id throws here. Without this check, Role would fall back to
				// the user-only constructor.
				if(roleID == null || roleID == string.Empty)
                    throw new ArgumentNullException("id","You have to specify a valid role ID!");

                // The first use of Role triggers the load, and every later call reuses the cached
                // object.
                _lblRoleName.Text = Role.Name;
                _lblName.Text = Role.Name;
				_lblDescription.Text = Role.Description;
				_imgIsAdministrative.Visible = Role.IsAdministrative;
                _imgIsTeamLeader.Visible = Role.IsTeamLeader;
				_btnDelete.Visible = !Role.BuiltIn;
              
				ShowPermissions();
			}
		}
		
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: Dieser Aufruf ist für den ASP.NET Web Form-Designer erforderlich.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. Der Inhalt der Methode darf mit
		/// dem Code-Editor nicht geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this._dgPermissions.ItemDataBound += new DataGridItemEventHandler(this._dgPermissions_ItemDataBound);
			this._btnEdit.Click += new System.EventHandler(this._btnEdit_Click);
			this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
            this._btnClone.Click += new System.EventHandler(this._btnClone_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion		    

		private void ShowPermissions()
		{            
            // Each item pairs a localized caption with the permission key used in CRMPermission
            // lookups. The grid gets nine rows, one per key, in this order.
            ListItem[] items =
            {
            	new ListItem(Resources.GetString("Header.Accounts"), "Account"),
							new ListItem(Resources.GetString("Header.Contacts"), "Contact"),
							new ListItem(Resources.GetString("Header.Leads"), "Lead"),
							new ListItem(Resources.GetString("Header.Campaigns"), "Campaign"),
							new ListItem(Resources.GetString("Header.Opportunities"), "Opportunity"),
							new ListItem(Resources.GetString("Header.Orders"), "Order"),
							new ListItem(Resources.GetString("Header.Cases"), "Case"),
							new ListItem(Resources.GetString("Header.Products"), "Product"),
							new ListItem(Resources.GetString("Header.Documents"), "Document")
			};

            _dgPermissions.DataSource = items;
            _dgPermissions.DataBind();
		}

		private void _dgPermissions_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
            if (e.Item.ItemType == ListItemType.Item ||
            e.Item.ItemType == ListItemType.AlternatingItem)
            {
            	string aPermissionString = ((ListItem)e.Item.DataItem).Value;
						Label lbl = null;
						// A missing or empty resource for the key falls back to the raw key, so an
						// untranslated row shows e.g. Campaign.
						string permName = Resources.GetString("Permissions." + aPermissionString);
						if(permName == null || permName == string.Empty)
							permName = aPermissionString;
						((Label)e.Item.FindControl("_lblPermissionName")).Text = permName;
						((HtmlInputHidden)e.Item.FindControl("_permissionName")).Value = aPermissionString;
						lbl = (Label)e.Item.FindControl("_lblAccess");
						// Access is a single permission, shown only as enabled or disabled.
						if(Role.HasPermission(new CRMPermission(aPermissionString, "Access")))
							lbl.Text = Resources.GetString("Permissions.enabled");    
						else
							lbl.Text = Resources.GetString("Permissions.disabled");

						lbl = (Label)e.Item.FindControl("_lblView");
						// View is tiered, and ViewAll is tested first. A role holding both ViewAll
						// and ViewOwn therefore shows all.
						if(Role.HasPermission(new CRMPermission(aPermissionString, "ViewAll")))
							lbl.Text = Resources.GetString("Permissions.all");
						else if (Role.HasPermission(new CRMPermission(aPermissionString, "ViewOwn")))
							lbl.Text = "Own";
						else
							lbl.Text = Resources.GetString("Permissions.none");

						lbl = (Label)e.Item.FindControl("_lblAdd");
						if(Role.HasPermission(new CRMPermission(aPermissionString, "Add")))
							lbl.Text = Resources.GetString("Permissions.all");
						else
							lbl.Text = Resources.GetString("Permissions.none");

						// The view label is computed again here, and this text replaces the one
						// set above. This block decides what the page shows.
						lbl = (Label)e.Item.FindControl("_lblView");
						if(Role.HasPermission(new CRMPermission(aPermissionString, "ViewAll")))
							lbl.Text = Resources.GetString("Permissions.all");
						else if (Role.HasPermission(new CRMPermission(aPermissionString, "ViewOwn")))
							lbl.Text = Resources.GetString("Permissions.own");
						else
							lbl.Text = Resources.GetString("Permissions.none");

						lbl = (Label)e.Item.FindControl("_lblEdit");
						// Edit and Delete use the same tiering: the All permission, then the Own
						// permission, else none.
						if(Role.HasPermission(new CRMPermission(aPermissionString, "EditAll")))
							lbl.Text = Resources.GetString("Permissions.all");
						else if (Role.HasPermission(new CRMPermission(aPermissionString, "EditOwn")))
							lbl.Text = Resources.GetString("Permissions.own");
						else
							lbl.Text = Resources.GetString("Permissions.none");

						lbl = (Label)e.Item.FindControl("_lblDelete");
						if(Role.HasPermission(new CRMPermission(aPermissionString, "DeleteAll")))
							lbl.Text = Resources.GetString("Permissions.all");
						else if (Role.HasPermission(new CRMPermission(aPermissionString, "DeleteOwn")))
							lbl.Text = Resources.GetString("Permissions.own");
						else
							lbl.Text = Resources.GetString("Permissions.none");

						lbl = (Label)e.Item.FindControl("_lblExport");
						// Export and Import are single permissions, so these columns show only all
						// or none.
						if(Role.HasPermission(new CRMPermission(aPermissionString, "Export")))
							lbl.Text = Resources.GetString("Permissions.all");
						else
							lbl.Text = Resources.GetString("Permissions.none");

						lbl = (Label)e.Item.FindControl("_lblImport");
						if(Role.HasPermission(new CRMPermission(aPermissionString, "Import")))
							lbl.Text = Resources.GetString("Permissions.all");
						else
							lbl.Text = Resources.GetString("Permissions.none");
            }
			else if (e.Item.ItemType == ListItemType.Header)
			{
				TableCell cell = null;
				// Header cell 0 keeps its markup text, and cells 1 to 7 get the Access to Import
				// titles. The grid needs at least eight columns or the indexer throws.
				cell = e.Item.Cells[1];
				if(cell != null)
					cell.Text = "&nbsp;" + Resources.GetString("Permissions.Access");

                cell = e.Item.Cells[2];
				if(cell != null)
					cell.Text = "&nbsp;" + Resources.GetString("Permissions.View");

                cell = e.Item.Cells[3];
				if(cell != null)
					cell.Text = "&nbsp;" + Resources.GetString("Permissions.Add");

                cell = e.Item.Cells[4];
				if(cell != null)
					cell.Text = "&nbsp;" + Resources.GetString("Permissions.Edit");

                cell = e.Item.Cells[5];
				if(cell != null)
					cell.Text = "&nbsp;" + Resources.GetString("Permissions.Delete");

				cell = e.Item.Cells[6];
				if(cell != null)
					cell.Text = "&nbsp;" + Resources.GetString("Permissions.Export");

                cell = e.Item.Cells[7];
				if(cell != null)
					cell.Text = "&nbsp;" + Resources.GetString("Permissions.Import");

            }
		}

        /// <summary>
        /// A new page object serves each request, so the role is built at most once per request
        /// however many rows ask for it.
        /// </summary>
        protected CRMRole _role = null;
        private CRMRole Role
        {
            get
            {
                if(_role == null)
                {
                    string roleID = Request["id"];
                    // Without an id, the single-argument constructor is used.
                    if(roleID != null && roleID != string.Empty)
                        _role = new CRMRole((ICRMUser)User, roleID);
                    else
                        _role = new CRMRole((ICRMUser)User);
                }

                return _role;
            }
        }


		private void _btnEdit_Click(object sender, System.EventArgs e)
		{
			// Request["ID"] reads the same value as Request["id"], because the request collections
			// compare keys case-insensitively.
			Response.Redirect("aerole.aspx?id=" + Request["ID"], true);
		}

		private void _btnDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Any exception from Remove is shown in the error control and the page stays. Only
				// a successful removal reaches goToLastPage.
				CRMRole.Remove((ICRMUser)User, Request["ID"]);
			}
			catch(Exception E)
			{
				errError.Errors.Add(new mivilio.CRM.Web.UI.Controls.ErrorMessage(E.Message));
				return;
			}	
			goToLastPage("~/user/roles.aspx");
		}


		private void _btnClone_Click(object sender, System.EventArgs e)
		{
            // The role loaded for this request is stored in session under CloneRole, and the
            // redirect carries no id.
            Session["CloneRole"] = Role;
			Response.Redirect("aerole.aspx", true);
		}

	}
}
