/*
 * Shows an account's contacts in a grid and trims its links and buttons to the current user's
 * rights. The host page calls LoadData. That method checks section-level rights, then either binds
 * the contacts or shows the "no items" label, and saves the account ID in ViewState. During
 * binding, each data row gets per-contact permission checks and a delete confirmation, and the
 * header row gets localized captions. The add and delete handlers read the saved ID back on
 * postback to redirect. Every path casts Page to alsaLixPage and its User to ICRMUser.
 */
using System;
using System.ComponentModel;
using System.Data;

using System.Text;
using Telerik.WebControls;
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
	public class AssignedContacts : UserControl
	{
		protected Button _btnAddContact;
		protected Label _lblContacts,_lblNoItems;
		protected DataGrid _dgContacts;
		/// <summary>
		/// The account being shown. LoadData sets it before DataBind because the row handler reads
		/// it to decide whether delete is allowed.
		/// </summary>
		protected mivilio.CRM.Data.BusinessObject _ownerBO = null;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Set only on the first request. On postbacks the label keeps its text through its own
			// view state.
			if (!IsPostBack)
				_lblNoItems.Text = "&nbsp;&nbsp;" + ((UI.alsaLixPage)Page).Resources.GetString("_lblNoItems.Text");
		}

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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			_btnAddContact.Click += new System.EventHandler(_btnAddContact_Click);
			_dgContacts.ItemDataBound += new DataGridItemEventHandler(_dgContacts_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		public void LoadData(Account account)
		{
			_ownerBO = account;
			// Runs before binding, so the control is hidden or has its add button removed even
			// when the account has no contacts.
			HideControls((ICRMUser)((UI.alsaLixPage)Page).User, account);
			// With zero contacts the grid is never bound. The grid is hidden and the localized "no
			// items" label is shown instead.
			if(account.Contacts.Count > 0)
			{
				_dgContacts.DataSource = account.Contacts;
				_dgContacts.DataBind();
			}
			else
			{
				_dgContacts.Visible = false;
				_lblNoItems.Visible = true;
			}
			
			// Postback handlers read this back to build the add-contact and return-to-account
			// URLs.
			ViewState["ID"] = account.UniqueID;
		}
		private void HideControls(ICRMUser _user, BusinessObject _bo)
		{
			// Without access to contacts the whole control is hidden. Otherwise adding needs both
			// edit rights on the account and add rights on contacts.
			if(!UserActions.CanAccess(_user, "Contact"))
				this.Visible = false;
			else if(!UserActions.CanEdit(_user, _bo) || !UserActions.CanAdd(_user, "Contact"))
				_btnAddContact.Visible = false;
		}
		private void HideControls(ICRMUser _user, DataGridItem _item)
		{
			Control ctrl = null;
			Contact item = (Contact) _item.DataItem;
			// If the contact can't be viewed, its link is hidden and the HTML-encoded name is
			// added to the same parent, so the name still shows as plain text.
			if(!UserActions.CanView(_user, item))
			{
				ctrl = _item.FindControl("_hlkViewContact");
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
			// Deleting needs edit rights on the owning account as well as delete rights on the
			// contact itself.
			if(!UserActions.CanEdit(_user, _ownerBO) || !UserActions.CanDelete(_user, item))
			{
				ctrl = _item.FindControl("_ibtDel");
				if(ctrl != null)
					ctrl.Visible = false;
			}
		}
		private void _btnAddContact_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("addeditcontact.aspx?accid=" + (string)ViewState["ID"]);
		}

		public void DeleteContact_Command(object sender, CommandEventArgs e)
		{

			try
			{
				UI.alsaLixPage page = Page as UI.alsaLixPage;
				ICRMUser user = page.User as ICRMUser;
				// CommandArgument carries the contact's ID. If Remove throws, the exception
				// propagates and the redirect below never runs.
				Contact.Remove(user, e.CommandArgument.ToString());
			}
			catch (Exception ex)
			{
				throw(ex);
			}
			Response.Redirect("viewaccount.aspx?id=" + (string)ViewState["ID"]);
		}
		
		private void _dgContacts_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			// Only data rows get permission checks and the delete script. Header rows are
			// relabelled, and any other item type is left alone.
			if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				HideControls((ICRMUser)((UI.alsaLixPage)Page).User, e.Item);
				ImageButton ibtnDeactivateContact = (ImageButton) e.Item.FindControl("_ibtDel");
				if(ibtnDeactivateContact != null)
				{
					// The resource text's {0} is replaced by the name, escaped for JavaScript but
					// not wrapped in quotes. The resource string must therefore supply the quotes
					// of the JS string literal itself.
					String scriptConfDel = ((UI.alsaLixPage)Page).Resources.GetString("DeleteButton.Confirm").Replace("{0}", HttpUtility.JavaScriptStringEncode(((IBusinessObject)e.Item.DataItem).DisplayName));
					// When window.confirm returns false, the click is cancelled and no delete
					// postback is sent.
					ibtnDeactivateContact.Attributes.Add("onclick", "return window.confirm(" + scriptConfDel + ")");
					ibtnDeactivateContact.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_delete.gif");
				}
			}
			else if(e.Item.ItemType == ListItemType.Header)
			{
				//
				// Change header names
				//

				TableCell cell = null;
				CRMWebResourceManager resources = (Page as UI.alsaLixPage).Resources;
				// Header captions are assigned by position, so indexes 0–6 must match the grid's
				// column order: action, name, position, email, phone, cellphone, fax.
				cell = e.Item.Cells[0];
				if(cell != null)		cell.Text = "&nbsp;" + resources.GetString("Header.Action");
				cell = e.Item.Cells[1];
				if(cell != null)		cell.Text = "&nbsp;" + resources.GetString("Header.Contact.Name");
				cell = e.Item.Cells[2];
				if(cell != null)		cell.Text = "&nbsp;" + resources.GetString("Header.Contact.Position");
				cell = e.Item.Cells[3];
				if(cell != null)		cell.Text = "&nbsp;" + resources.GetString("Header.Contact.Email");
				cell = e.Item.Cells[4];
				if(cell != null)		cell.Text = "&nbsp;" + resources.GetString("Header.Contact.Phone");
				cell = e.Item.Cells[5];
				if(cell != null)		cell.Text = "&nbsp;" + resources.GetString("Header.Contact.Cellphone");
				cell = e.Item.Cells[6];
				if(cell != null)		cell.Text = "&nbsp;" + resources.GetString("Header.Contact.Fax");
			}
		}
	}
}
