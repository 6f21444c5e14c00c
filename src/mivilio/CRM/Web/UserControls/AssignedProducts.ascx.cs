/*
 * Shows the products of an opportunity, an order or a price list, with quantity, price and price
 * list on each row, and sends the user to the matching add, edit-all and single-edit pages.
 * LoadData records the record's id and short type name in ViewState and binds the grid. On a
 * postback the BO property rebuilds the record from those two values, and that is how the buttons
 * and the delete command know which record and which pages to use. CanEdit checks price lists
 * against the right on products and other records against the record itself.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web.UserControls
{
	/// <summary>
	///		The products of an opportunity, an order or a price list, with their quantities and prices:
	///		add products, edit one or all of them, remove one.
	/// </summary>
	public class AssignedProducts : System.Web.UI.UserControl
	{
		#region Controls
		protected System.Web.UI.WebControls.Label _lblProducts;
		protected System.Web.UI.WebControls.DataGrid _dgProducts;
		protected System.Web.UI.WebControls.Button _btnAddProduct;
		protected System.Web.UI.WebControls.Button _btnEditAll;
		protected System.Web.UI.WebControls.Label _lblNoItems;
		protected BusinessObject _bo;
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
				_lblNoItems.Text = "&nbsp;&nbsp;" + ((alsaLixPage)Page).Resources.GetString("_lblNoItems.Text");
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this._btnAddProduct.Click += new System.EventHandler(this._btnAddProduct_Click);
			this._btnEditAll.Click += new System.EventHandler(this._btnEditAll_Click);
			this._dgProducts.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this._dgProducts_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Shows the products of an opportunity, an order or a price list.
		/// </summary>
		public void LoadData(ProductsCollection products, BusinessObject bo)
		{
			// Both values survive the postback, and BO and BOType depend on them; BOType is the
			// class's short name, e.g. "Opportunity".
			this.ViewState["ID"] = bo.UniqueID;
			this.ViewState["BOType"] = bo.GetType().Name;
			// Setting _bo here lets ItemDataBound use the record that was passed in instead of
			// loading it again through BO.
			_bo = bo;

			// a price list has one price per product: no quantity, no price list column
			_dgProducts.Columns[2].Visible = !(bo is PriceList);
			// Columns 2 and 4 are the quantity and price list columns, matching the header texts
			// set in ItemDataBound.
			_dgProducts.Columns[4].Visible = !(bo is PriceList);

			if (!CanEdit)
			{
				_btnAddProduct.Visible = false;
				_btnEditAll.Visible = false;
			}

			if (products != null && products.Count > 0)
			{
				_dgProducts.DataSource = products;
				_dgProducts.DataBind();
			}
			else
			{
				// With no products there is nothing to edit, so the edit-all button is hidden
				// along with the grid.
				_dgProducts.Visible = false;
				_btnEditAll.Visible = false;
				_lblNoItems.Visible = true;
			}
		}

		#region Buttons
		private void _btnAddProduct_Click(object sender, System.EventArgs e)
		{
			string id = Server.UrlEncode((string)ViewState["ID"]);
			// Any type name other than "Opportunity" or "Order" is handled as a price list.
			if (BOType == "Opportunity")
				Response.Redirect(ResolveUrl("~/tools/pro2opp.aspx?id=" + id), true);
			else if (BOType == "Order")
				Response.Redirect(ResolveUrl("~/tools/pro2ord.aspx?id=" + id), true);
			else
				Response.Redirect(ResolveUrl("~/tools/Products2PriceList.aspx?pricelistID=" + id), true);
		}

		private void _btnEditAll_Click(object sender, System.EventArgs e)
		{
			string id = Server.UrlEncode((string)ViewState["ID"]);
			if (BOType == "Opportunity")
				Response.Redirect(ResolveUrl("~/tools/epros2opp.aspx?opportunityID=" + id), true);
			else if (BOType == "Order")
				Response.Redirect(ResolveUrl("~/tools/epros2ord.aspx?orderID=" + id), true);
			else
				Response.Redirect(ResolveUrl("~/tools/EditAllProducts2Pricelist.aspx?pricelistID=" + id), true);
		}

		/// <summary>
		/// Removes the product given as CommandArgument from the opportunity, order or price list.
		/// </summary>
		public void DeleteProduct_Command(Object sender, CommandEventArgs e)
		{
			string productID = e.CommandArgument.ToString();
			// On this postback _bo is null, so BO loads the record from the id and type kept in
			// ViewState.
			BusinessObject bo = BO;
			if (bo is Opportunity)
				((Opportunity)bo).Products.Remove(productID);
			else if (bo is Order)
				((Order)bo).Products.Remove(productID);
			else
				((PriceList)bo).Products.Remove(productID);
			// The change is saved before the redirect; passing true ends the response, and
			// reloading RawUrl shows the list without the removed product.
			bo.Save();
			Response.Redirect(Request.RawUrl, true);
		}
		#endregion

		private void _dgProducts_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			CRMWebResourceManager res = ((alsaLixPage)Page).Resources;
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				Product product = (Product)e.Item.DataItem;
				// Both ids are URL-encoded because they go into the edit link's query string.
				string id = Server.UrlEncode(BO.UniqueID);
				string productID = Server.UrlEncode(product.UniqueID);
				HyperLink editLink = (HyperLink)e.Item.FindControl("_hlkEdit");
				ImageButton ibtDel = (ImageButton)e.Item.FindControl("_ibtDel");
				double price = 0;
				PriceList priceList = null;

				if (BO is Opportunity)
				{
					Opportunity opportunity = (Opportunity)BO;
					// Quantity, price and price list are read for each product from the
					// opportunity or order, not from the product itself.
					e.Item.Cells[2].Text = opportunity.GetProductSalesQuantity(product.UniqueID).ToString();
					price = opportunity.GetProductSalesPrice(product.UniqueID);
					priceList = opportunity.GetProductPriceList(product.UniqueID);
					editLink.NavigateUrl = String.Format("~/tools/EditProduct2Opportunity.aspx?opportunityID={0}&productID={1}", id, productID);
				}
				else if (BO is Order)
				{
					Order order = (Order)BO;
					e.Item.Cells[2].Text = order.GetProductSalesQuantity(product.UniqueID).ToString();
					price = order.GetProductSalesPrice(product.UniqueID);
					priceList = order.GetProductPriceList(product.UniqueID);
					editLink.NavigateUrl = String.Format("~/tools/EditProduct2Order.aspx?orderID={0}&productID={1}", id, productID);
				}
				else
				{
					// A price list has one price per product, so no quantity or price list is set,
					// and cells 2 and 4 stay empty in columns that LoadData hides.
					price = ((PriceList)BO).GetProductPrice(product.UniqueID);
					editLink.NavigateUrl = String.Format("~/tools/EditProduct2PriceList.aspx?pricelistID={0}&productID={1}", id, productID);
				}
				// The price is formatted with the current culture's number format.
				e.Item.Cells[3].Text = price.ToString();
				if (priceList != null)
					e.Item.Cells[4].Text = Server.HtmlEncode(priceList.DisplayName);

				if (!CanEdit)
				{
					editLink.Visible = false;
					ibtDel.Visible = false;
				}
				else
				{
					// Both names pass through EncodeJsString before they are put into the confirm
					// text.
					string message = String.Format(res.GetString("DeleteButton.ConfirmXFromY"), EncodeJsString(product.DisplayName), EncodeJsString(BO.DisplayName));
					ibtDel.Attributes.Add("onclick", "return window.confirm(" + message + ")");
				}
			}
			else if (e.Item.ItemType == ListItemType.Header)
			{
				e.Item.Cells[0].Text = "&nbsp;" + res.GetString("Header.Action");
				e.Item.Cells[1].Text = "&nbsp;" + res.GetString("Header.Product.Name");
				e.Item.Cells[2].Text = "&nbsp;" + res.GetString("Header.Opportunity.Quantity");
				e.Item.Cells[3].Text = "&nbsp;" + res.GetString("Header.PriceList.Price");
				e.Item.Cells[4].Text = "&nbsp;" + res.GetString("Header.PriceList.Name");
			}
		}

		private static string EncodeJsString(string value)
		{
			if (value == null)
				return String.Empty;
			StringBuilder sb = new StringBuilder(value.Length);
			foreach (char ch in value)
			{
				if (ch == '\\' || ch == '\'' || ch == '"' || ch == '<' || ch == '>' || ch == '&' || ch < ' ' || ch == '\u2028' || ch == '\u2029')
					sb.AppendFormat("\\u{0:x4}", (int)ch);
				else
					sb.Append(ch);
			}
			return sb.ToString();
		}

		#region Properties
		protected ICRMUser User
		{
			// The user is read from the session entry, not from the page.
			get { return ((ICRMUser)Session["ALSALIX_USER"]); }
		}

		private string BOType
		{
			get { return (string)ViewState["BOType"]; }
		}

		/// <summary>
		/// The opportunity, order or price list whose products are shown.
		/// </summary>
		protected BusinessObject BO
		{
			get
			{
				if (_bo == null)
				{
					// Any type other than "Opportunity" or "Order" loads a price list, which
					// matches how the buttons choose their pages.
					if (BOType == "Opportunity")
						_bo = new Opportunity(User, (string)ViewState["ID"]);
					else if (BOType == "Order")
						_bo = new Order(User, (string)ViewState["ID"]);
					else
						_bo = new PriceList(User, (string)ViewState["ID"]);
				}
				return _bo;
			}
		}

		/// <summary>
		/// Price lists are edited with the right on products, as the price list pages do.
		/// </summary>
		private bool CanEdit
		{
			get
			{
				if (BO is PriceList)
					return UserActions.CanEdit(User, "Product", false);
				return UserActions.CanEdit(User, BO);
			}
		}
		#endregion
	}
}
