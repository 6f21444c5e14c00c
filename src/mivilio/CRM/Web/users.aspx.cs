/*
 * Shows all users to administrators in a paged grid, bound from CRMUser.GetUsers on first load and
 * after each page change. The reset link walks the current grid rows, takes each row's first-cell
 * checkbox, then rebinds the list.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Resources;

using mivilio.CRM.Security;
using mivilio.CRM.Security.Collections;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Zusammenfassung für users.
	/// </summary>
	public class UsersPage : alsaLixPage
	{
		protected System.Web.UI.WebControls.Label _lblViewUsers;
		protected System.Web.UI.WebControls.HyperLink _hlkCheckAll;
		protected System.Web.UI.WebControls.HyperLink _hlkClearAll;
	    protected System.Web.UI.WebControls.DataGrid _dgUsers;
		protected System.Web.UI.WebControls.Button _btnNewUser;
		protected System.Web.UI.WebControls.LinkButton _lbtResetPasswords;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("../user/logon.aspx");
			
			((ICRMUser)User).CheckIsAdministrator();

			// Postbacks skip binding so control events still see the rows from view state.
			if(!IsPostBack)
				LoadUsersList();
		}

		private void LoadUsersList()
		{		
			ICRMUserCollection users = CRMUser.GetUsers((ICRMUser)User);
			_dgUsers.DataSource = users;
			_dgUsers.DataBind();
		}
		
		#region Web Form Designer
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this._btnNewUser.Click += new System.EventHandler(this._btnNewUser_Click);
			this._lbtResetPasswords.Click+=new EventHandler(this._lbtResetPasswords_Click);
			_dgUsers.PageIndexChanged += new DataGridPageChangedEventHandler(this._dgUsers_PageIndexChanged);
			this._dgUsers.ItemDataBound += new DataGridItemEventHandler(this._dgUsers_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		
		private void _dgUsers_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			// CurrentPageIndex must be set before rebinding so the grid renders the chosen page.
			_dgUsers.CurrentPageIndex = e.NewPageIndex;
			LoadUsersList();
		}

		private void _dgUsers_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
		}

		private void _lbtResetPasswords_Click(object sender, System.EventArgs e)
		{
			try
			{
				foreach (DataGridItem item in _dgUsers.Items )
				{
					// The checkbox is expected as the second control of cell 0. Any other layout
					// makes the index or cast throw.
					HtmlInputCheckBox cb = (HtmlInputCheckBox)item.Cells[0].Controls[1];
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			LoadUsersList();
		}

		private void _btnNewUser_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("aeuser.aspx");
		}
	}
}
