/*
 * Lists price lists in a paged grid, gated by the user's Product permissions. Page_Load checks
 * access, binds the grid on first load and hides the create button when adding is not allowed.
 * During binding, each row hides its view, edit and delete parts according to permission and gets
 * a delete confirmation naming the row. Header cells get localized titles. Paging and deletion
 * both re-run LoadData, which queries all price lists again.
 */
using System;

using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Security;

namespace mivilio.CRM.Web
{
	public class PriceListsPage : alsaLixPage
	{
		protected System.Web.UI.WebControls.DataGrid _dgPriceLists;
		protected System.Web.UI.WebControls.Label _lblPriceLists;
		protected System.Web.UI.WebControls.Button _btnCreatePriceList;
		protected Error _errControl;
			
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");
			// Runs on every request, postbacks included, before any data is loaded.
			UserActions.CheckCanAccess((ICRMUser)User, "Product");
			if (!IsPostBack)
			{
				LoadData();
				if (!UserActions.CanAdd((ICRMUser)User, "Product"))
					this._btnCreatePriceList.Visible = false;
			}
		}
		override protected void OnInit(EventArgs e)
		{			
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this._btnCreatePriceList.Click += new System.EventHandler(this._btnCreatePriceList_Click);
			this._dgPriceLists.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this._dgPriceLists_PageIndexChanged);
			this._dgPriceLists.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this._dgPriceLists_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void LoadData()
		{
			_dgPriceLists.DataSource = PriceList.Find((ICRMUser)User);
			_dgPriceLists.DataBind();
		}

		private void _btnCreatePriceList_Click(object sender, System.EventArgs e)
		{
			Response.Redirect( this.ResolveUrl("~/addeditpricelist.aspx"), true);
		}

		/// <summary>
		/// Price-list permissions are checked against the Product entity. A row hidden here is
		/// still bound but is not rendered.
		/// </summary>
		private void HideControls(ICRMUser _user, System.Web.UI.WebControls.DataGridItem _item)
		{
			System.Web.UI.Control control = null;

			BusinessObject bo = (BusinessObject)_item.DataItem;

			// can view the bo?
			if (!UserActions.CanView(_user, "Product", false))
				_item.Visible = false;
			// edit button?
			if (!UserActions.CanEdit(_user, "Product", false))
			{
				control = _item.FindControl("_hlkEdit");
				if (control != null)
					control.Visible = false;
			}				
			// delete button?
			if (!UserActions.CanDelete(_user, "Product", false))
			{
				control = _item.FindControl("_ibtDel");
				if (control != null)
					control.Visible = false;
			}
		}

		private static string JavaScriptStringEncode(string value)
		{
			if (value == null)
				return string.Empty;
			System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
			foreach (char c in value)
			{
				if (c == '\\' || c == '\'' || c == '"' || c == '<' || c == '>' || c == '&' || c < ' ' || c == '\u2028' || c == '\u2029')
					sb.AppendFormat("\\u{0:x4}", (int)c);
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		private void _dgPriceLists_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The new page index must be set before rebinding so that LoadData binds the page the
			// user chose.
			_dgPriceLists.CurrentPageIndex = e.NewPageIndex;
			LoadData();
		}

		public void DeleteItem_Command(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			try
			{
				PriceList.Remove((ICRMUser)User, e.CommandArgument.ToString());
			}
			catch(Exception ex)
			{
				throw ex;
			}
			LoadData();
		}

		private void _dgPriceLists_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			switch (e.Item.ItemType)
			{
				case System.Web.UI.WebControls.ListItemType.Item:
				case System.Web.UI.WebControls.ListItemType.AlternatingItem:
				HideControls((ICRMUser)User, e.Item);
				System.Web.UI.WebControls.ImageButton btnDel = (System.Web.UI.WebControls.ImageButton)e.Item.FindControl("_ibtDel");
				if(btnDel != null)
				{
					// The escaped display name replaces {0}, and the result goes straight into
					// window.confirm, so the resource text itself must supply the script string
					// quotes.
					string message = Resources.GetString("DeleteButton.Confirm").Replace("{0}", JavaScriptStringEncode(((IBusinessObject)e.Item.DataItem).DisplayName));
					btnDel.Attributes.Add("onclick","return window.confirm(" + message + ")");
				}
					break;
				case System.Web.UI.WebControls.ListItemType.Header:
					System.Web.UI.WebControls.TableCell cell = null;
					// The header assumes at least three columns, in the order action, name and
					// description.
					cell = e.Item.Cells[0];
					if (cell != null)
						cell.Text = "&nbsp;" + Resources.GetString("Header.Action");
					cell = e.Item.Cells[1];
					if (cell != null)
						cell.Text = "&nbsp;" + Resources.GetString("Header.PriceList.Name");
					cell = e.Item.Cells[2];
					if (cell != null)
						cell.Text = "&nbsp;" + Resources.GetString("Header.PriceList.Description");
					break;
			}
		}
	}
}
