/*
 * Edits one product line of an order: its price list, sales quantity and sales price. The first
 * request reads orderID and productID, checks the user may edit the order, lists the product's
 * price lists in the dropdown with the order's current list selected, and shows the list price,
 * stored sales price, quantity and their total. Changing the selected list on postback only
 * updates the shown list price. Submit reloads the order from orderID, checks rights again, sets
 * price, quantity and list, saves, then returns through goToLastPage to the order view, the same
 * target cancel uses.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using mivilio.CRM;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Data;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Web.utils;


namespace mivilio.CRM.Web.tools
{
	/// <summary>
	/// Order2Product page
	/// </summary>
	public class EditProduct2OrderPage : alsaLixPage
	{
		#region Controls & Attributes
        protected System.Web.UI.WebControls.Button _btnSubmit;
        protected System.Web.UI.WebControls.Label _lblProduct;
        protected System.Web.UI.WebControls.Label _lblProductName;
        protected System.Web.UI.WebControls.Label _lblPriceList;
        protected System.Web.UI.WebControls.DropDownList _ddlPriceLists;
        protected System.Web.UI.WebControls.Label _lblPrice;
        protected System.Web.UI.WebControls.Label _lblPriceValue;
        protected System.Web.UI.WebControls.Label _lblQuantity;
        protected System.Web.UI.WebControls.TextBox _txtQuantity;
        protected System.Web.UI.WebControls.Label _lblSalesPrice;
        protected System.Web.UI.WebControls.TextBox _txtSalesPrice;
        protected System.Web.UI.WebControls.Label _lblTotal;
        protected System.Web.UI.WebControls.Label _lblTotalValue;
        protected System.Web.UI.WebControls.RequiredFieldValidator _vldSalesPrice;
        protected System.Web.UI.WebControls.CompareValidator _vldCompareSalesPrice;
        protected System.Web.UI.WebControls.RequiredFieldValidator _vldQuantity;
        protected System.Web.UI.WebControls.CompareValidator _vldCompareQuantity;
        protected System.Web.UI.WebControls.Button _btnCancel;
        protected System.Web.UI.WebControls.Label _lblEditProduct;
        protected System.Web.UI.WebControls.Label _lblOrder;
        protected System.Web.UI.WebControls.Label _lblOrderName;
        protected mivilio.CRM.Web.UI.Controls.Error errError;
		#endregion

		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e)
		{
			//Check if the user is Authenticated
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("../user/logon.aspx");		

			// Only the first request loads data into the controls; postbacks rely on the values
			// the browser sent back so the user's edits reach the submit handler.
			if(!Page.IsPostBack)
			{
				//Get the IDs from the URL
				string orderID = Request["orderID"];
				string productID = Request["productID"];
				// An empty or absent ID throws here, before the order or product is loaded.
				if(orderID == null || orderID == string.Empty)
					throw new System.Exception("You should provide a valid order ID!");
				if(productID == null || productID == string.Empty)
					throw new System.Exception("You should provide a valid product ID!");

				//Get the instances, depeding on the url Parameters
				Order order = new Order((ICRMUser)User, orderID);
				//checking if user has write privilege for this action
				UserActions.CheckCanEdit((ICRMUser)User, order);

				Product product = new Product((ICRMUser)User ,productID);

				//fill in the amount labels
				_lblOrderName.Text = order.DisplayName;
				_lblProductName.Text = product.DisplayName;

				PriceListCollection pricelists = product.PriceLists;
				foreach(PriceList pricelist in pricelists)
					_ddlPriceLists.Items.Add(new ListItem(pricelist.DisplayName, pricelist.UniqueID));
				
				// The selected item must be one of the product's lists added above for the
				// dropdown to show the order's current list.
				PriceList currentPriceList = order.GetProductPriceList(product.UniqueID);
				_ddlPriceLists.SelectedValue = currentPriceList.UniqueID;		
	
				// The price shown comes from the price list; the sales price text box below holds
				// what the order stores, which may differ.
				_lblPriceValue.Text = currentPriceList.GetProductPrice(product.UniqueID).ToString();

				_txtSalesPrice.Text = order.GetProductSalesPrice(product.UniqueID).ToString();				
				_txtQuantity.Text = order.GetProductSalesQuantity(product.UniqueID).ToString();				

				// Total equals stored sales price times quantity, e.g. 9.99 × 3 = 29.97; editing
				// the boxes does not update it until the page loads again from the server.
				_lblTotalValue.Text = (order.GetProductSalesPrice(product.UniqueID) * order.GetProductSalesQuantity(product.UniqueID)).ToString();				
			}
		}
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this._ddlPriceLists.SelectedIndexChanged += new System.EventHandler(this._ddlPriceLists_SelectedIndexChanged);
			this._btnSubmit.Click += new System.EventHandler(this._btnSubmit_Click);
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region _ddlPriceLists_SelectedIndexChanged
		//PriceList for the selected Product is changed
		private void _ddlPriceLists_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			PriceList pricelist = new PriceList((ICRMUser)User ,_ddlPriceLists.SelectedValue);
			// The product ID is read from the request on each postback; only the list price label
			// is refreshed, not the sales price or total.
			_lblPriceValue.Text = pricelist.GetProductPrice(Request["productID"]).ToString();
		}
		#endregion

		#region _btnSubmit_Click

		private void _btnSubmit_Click(object sender, System.EventArgs e)
		{
			// The quantity and sales price validators gate the write through IsValid.
			ValidatePage(errError);
			if(this.IsValid)
			{
				string orderID = Request["orderID"];
				string productID = Request["productID"];

				// The order is loaded fresh on submit because no instance is kept between
				// requests, and edit rights are checked again before any change.
				Order order = new Order((ICRMUser)User, orderID);				
				//checking if user has write privilege for this action
				UserActions.CheckCanEdit((ICRMUser)User, order);
				order.SetProductSalesPrice(productID, Convert.ToDouble(_txtSalesPrice.Text));
				// Convert.ToInt32 fails on fractional or non-numeric text, so this conversion
				// relies on the quantity validators having passed.
				order.SetProductSalesQuantity(productID, Convert.ToInt32(_txtQuantity.Text));
				order.SetProductPriceList(productID, new PriceList((ICRMUser)User, _ddlPriceLists.SelectedValue));
				// Save runs once after the price, quantity and price list have all been set on the
				// order.
				order.Save();

				goToLastPage("~/vbo.aspx?bot=Order&id=" + Request["orderID"]);
			}
		}
		#endregion

		#region _btnCancel_Click

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			goToLastPage("~/vbo.aspx?bot=Order&id=" + Request["orderID"]);
		}
		#endregion
    }
}
