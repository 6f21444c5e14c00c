/*
 * Lists the opportunities of an account in a grid, with a button to add one, and hides each row's
 * view, edit and delete controls according to the current user's rights. The host calls LoadData,
 * which keeps the account in _ownerBO, trims the controls, binds the grid and stores the account
 * id in ViewState. While the grid binds, ItemDataBound adjusts each row and fills the header
 * texts. The add button and the delete command read the stored id after a postback, because
 * _ownerBO is set only inside LoadData.
 */
using System;
using System.ComponentModel;
using System.Data;

using System.Text;
using mivilio.CRM.Data;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Security;
using mivilio.CRM.Web;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace mivilio.CRM.Web.UserControls
{
	/// <summary>
	/// The opportunities of an account (view account page): list, add, delete.
	/// </summary>
	public class AssignedOpportunities : UserControl
	{
		protected Button _btnAddOpportunity;
		protected Label _lblOpportunities,_lblNoItems;
		protected DataGrid _dgOpportunities;
		/// <summary>
		/// Set by LoadData before the grid binds, so the row checks in ItemDataBound can test the
		/// user's edit rights on the account; it stays null on a postback that does not call
		/// LoadData.
		/// </summary>
		protected mivilio.CRM.Data.BusinessObject _ownerBO = null;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The label text is set only on the first request; on a postback the label gets it
			// back from view state.
			if (!IsPostBack)
				_lblNoItems.Text = "&nbsp;&nbsp;" + ((UI.alsaLixPage)Page).Resources.GetString("_lblNoItems.Text");
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			_btnAddOpportunity.Click += new System.EventHandler(_btnAddOpportunity_Click);
			_dgOpportunities.ItemDataBound += new DataGridItemEventHandler(_dgOpportunities_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		public void LoadData(Account account)
		{
			// This must come before DataBind, because the delete check on each row reads _ownerBO.
			_ownerBO = account;
			HideControls((ICRMUser)((UI.alsaLixPage)Page).User, account);
			if(account.Opportunities.Count > 0)
			{
				_dgOpportunities.DataSource = account.Opportunities;
				_dgOpportunities.DataBind();
			}
			else
			{
				_dgOpportunities.Visible = false;
				_lblNoItems.Visible = true;
			}
			
			ViewState["ID"] = account.UniqueID;
		}
		private void HideControls(ICRMUser _user, BusinessObject _bo)
		{
			// A user with no access to opportunities gets the whole control hidden; otherwise only
			// the add button is hidden, when the user may not edit the account or may not add
			// opportunities.
			if(!UserActions.CanAccess(_user, "Opportunity"))
				this.Visible = false;
			else if(!UserActions.CanEdit(_user, _bo) || !UserActions.CanAdd(_user, "Opportunity"))
				_btnAddOpportunity.Visible = false;
		}
		private void HideControls(ICRMUser _user, DataGridItem _item)
		{
			Control ctrl = null;
			Opportunity item = (Opportunity) _item.DataItem;
			// Without view rights the name link is hidden and the HTML-encoded name is added
			// beside it as plain text, so the row still shows which opportunity it is.
			if(!UserActions.CanView(_user, item))
			{
				ctrl = _item.FindControl("_hlkViewOpportunity");
				if(ctrl != null)
				{
					ctrl.Visible = false;
					ctrl.Parent.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(item.DisplayName)));
				}
			}
			if (!UserActions.CanEdit(_user, item))
			{
				ctrl = _item.FindControl("_hlkEdit");
				if(ctrl != null)
					ctrl.Visible = false;
			}
			// Deleting needs edit rights on the account as well as delete rights on the
			// opportunity.
			if(!UserActions.CanEdit(_user, _ownerBO) || !UserActions.CanDelete(_user, item))
			{
				ctrl = _item.FindControl("_ibtDel");
				if(ctrl != null)
					ctrl.Visible = false;
			}
		}
		private void _btnAddOpportunity_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("addeditopportunity.aspx?accid=" + (string)ViewState["ID"]);
		}

		public void DeleteOpportunity_Command(object sender, CommandEventArgs e)
		{
			UI.alsaLixPage page = Page as UI.alsaLixPage;
			// After the removal the account page is requested again, so the list is bound anew
			// without the deleted row.
			Opportunity.Remove(page.User as ICRMUser, e.CommandArgument.ToString());
			Response.Redirect("viewaccount.aspx?id=" + (string)ViewState["ID"]);
		}
		
		private void _dgOpportunities_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				HideControls((ICRMUser)((UI.alsaLixPage)Page).User, e.Item);
				ImageButton ibtnDelete = (ImageButton) e.Item.FindControl("_ibtDel");
				if(ibtnDelete != null)
				{
					// The display name is escaped for a JavaScript string before it replaces {0}
					// in the resource text, and that text becomes the argument of window.confirm.
					String scriptConfDel = ((UI.alsaLixPage)Page).Resources.GetString("DeleteButton.Confirm").Replace("{0}", HttpUtility.JavaScriptStringEncode(((IBusinessObject)e.Item.DataItem).DisplayName));
					ibtnDelete.Attributes.Add("onclick", "return window.confirm(" + scriptConfDel + ")");
					ibtnDelete.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_delete.gif");
				}
			}
			else if(e.Item.ItemType == ListItemType.Header)
			{
				CRMWebResourceManager resources = (Page as UI.alsaLixPage).Resources;
				// Cells 0 to 4 must follow the order of the grid's columns.
				e.Item.Cells[0].Text = "&nbsp;" + resources.GetString("Header.Action");
				e.Item.Cells[1].Text = "&nbsp;" + resources.GetString("Header.Opportunity.Name");
				e.Item.Cells[2].Text = "&nbsp;" + resources.GetString("Header.Opportunity.Stage");
				e.Item.Cells[3].Text = "&nbsp;" + resources.GetString("Header.Opportunity.Amount");
				e.Item.Cells[4].Text = "&nbsp;" + resources.GetString("Header.Opportunity.CloseDate");
			}
		}
	}
}
