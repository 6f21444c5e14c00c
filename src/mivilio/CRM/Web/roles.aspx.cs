/*
 * Lists roles in a paged grid for administrators, with a per-row delete button and a button to the
 * add page. The grid is rebound from CRMRole.GetRoles on first load, after a page change and after
 * a successful delete. ItemDataBound writes the header texts and attaches a confirm prompt to each
 * delete button.
 */
using System;
using System.Web.UI.WebControls;
using System.Resources;

using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Zusammenfassung für roles.
	/// </summary>
	public class RolesPage : alsaLixPage
	{
		protected System.Web.UI.WebControls.Label _lblRoles;
		protected System.Web.UI.WebControls.DataGrid _dgRoles;
		protected System.Web.UI.WebControls.Button _btnNew;
		protected mivilio.CRM.Web.UI.Controls.Error _errControl;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// check if the user is authenticated
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("~/user/logon.aspx");

            // check if the user is an administrator
            ((ICRMUser)User).CheckIsAdministrator();

			// Postbacks skip binding, so control events see the rows restored from view state
			// until a handler calls LoadData.
			if(!IsPostBack)
				LoadData();
		}

		#region Web Form Designer
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this._btnNew.Click += new System.EventHandler(this._btnNew_Click);
			this._dgRoles.PageIndexChanged += new DataGridPageChangedEventHandler(this._dgRoles_PageIndexChanged);
			this._dgRoles.ItemDataBound += new DataGridItemEventHandler(this._dgRoles_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion				

		private void LoadData()
		{			
			_dgRoles.DataSource = CRMRole.GetRoles((ICRMUser)User);
			_dgRoles.DataBind();
		}

		private void _dgRoles_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			_dgRoles.CurrentPageIndex = e.NewPageIndex;
			LoadData();
		}

		/// <summary>
		/// The role ID comes from CommandArgument. On any exception the message goes to the error
		/// control and the grid is not rebound.
		/// </summary>
		public void DeleteItem_Command(object sender, CommandEventArgs e)
		{
			try
			{
				CRMRole.Remove((ICRMUser)User, e.CommandArgument.ToString());
				LoadData();
			}
			catch(Exception ex)
			{
				_errControl.Errors.Add(new ErrorMessage(ex.Message));
			}
		}

		private void _dgRoles_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if(e.Item.ItemType == ListItemType.Item
			   || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				ImageButton InageButton = (ImageButton)e.Item.FindControl("_ibtDel");
				if( InageButton != null )
				{
                    // The escaped role name replaces {0} by plain string replacement, not
                    // string.Format. The resulting text is inserted unquoted into
                    // window.confirm(...). Returning false from onclick cancels the postback.
                    string confirmJS = Resources.GetString("DeleteButton.Confirm").Replace("{0}", EscapeJsString(((ICRMRole)e.Item.DataItem).Name));
					InageButton.Attributes.Add("onclick", "return window.confirm(" + confirmJS + ")");
				}
			}
			else if(e.Item.ItemType == ListItemType.Header)
			{
				TableCell cell = null;
				// Header cells 0, 1 and 2 receive the action, name and description titles. The
				// grid needs at least three columns or the indexer throws.
				cell = e.Item.Cells[0];			
				if(cell != null)
					cell.Text = "&nbsp;" + Resources.GetString("Header.Action");

				cell = e.Item.Cells[1];
				if(cell != null)
					cell.Text = "&nbsp;" + Resources.GetString("Header.Role.Name");
			
				cell = e.Item.Cells[2];
				if(cell != null)
					cell.Text = "&nbsp;" + Resources.GetString("Header.Role.Description");
			
			}
		}

		private static string EscapeJsString(string value)
		{
			if (value == null)
				return string.Empty;
			return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"")
				.Replace("\r", "\\r").Replace("\n", "\\n").Replace("<", "\\x3C").Replace(">", "\\x3E");
		}

		/// <summary>
		/// Passing true ends the current response after the redirect.
		/// </summary>
		private void _btnNew_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("aerole.aspx", true);
		}

	}
}
