/*
 * Edits one product line of an opportunity: which price list it uses, its sales quantity and its
 * sales price. On the first request Page_Load reads opportunityID and productID from the request,
 * checks edit rights and fills the dropdown from the product's price lists. It then selects the
 * opportunity's current list and shows that list's price, the stored sales price, the quantity and
 * their total. A dropdown selection change on postback only refreshes the shown list price. Submit
 * reloads the opportunity, writes all three values, saves and leaves through goToLastPage, as
 * cancel does.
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
	/// Opportunity2Product page
	/// </summary>
	public class EditProduct2OpportunityPage : alsaLixPage
	{
		#region Controls & Attributes
        protected System.Web.UI.WebControls.Label _lblOpportunity;
        protected System.Web.UI.WebControls.Label _lblOpportunityName;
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
        protected mivilio.CRM.Web.UI.Controls.Error errError;
        protected System.Web.UI.WebControls.Label _lblEditProduct;
		#endregion

		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e)
		{
			//Check if the user is Authenticated
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("../user/logon.aspx");		

			// Fields are filled only on the first request; on postbacks the controls keep their
			// posted and view-state values, so refilling here would overwrite what the user typed
			// before the submit handler reads it.
			if(!Page.IsPostBack)
			{
				//Get the IDs from the URL
				string opportunityID = Request["opportunityID"];
				string productID = Request["productID"];
				// Both IDs are checked before any data object is built, so a missing or empty
				// parameter stops the page with an exception instead of loading an empty record.
				if(opportunityID == null || opportunityID == string.Empty)
					throw new System.Exception("You should provide a valid opportunity ID!");
				if(productID == null || productID == string.Empty)
					throw new System.Exception("You should provide a valid product ID!");

				//Get the instances, depeding on the url Parameters
				Opportunity opportunity = new Opportunity((ICRMUser)User, opportunityID);
				//checking if user has write privilege for this action
				UserActions.CheckCanEdit((ICRMUser)User, opportunity);

				Product product = new Product((ICRMUser)User ,productID);

				//fill in the amount labels
				_lblOpportunityName.Text = opportunity.DisplayName;
				_lblProductName.Text = product.DisplayName;

				PriceListCollection pricelists = product.PriceLists;
				foreach(PriceList pricelist in pricelists)
					_ddlPriceLists.Items.Add(new ListItem(pricelist.DisplayName, pricelist.UniqueID));
				
				PriceList currentPriceList = opportunity.GetProductPriceList(product.UniqueID);
				// The opportunity's current list is matched against the items added just above, so
				// it should be one of the product's price lists.
				_ddlPriceLists.SelectedValue = currentPriceList.UniqueID;		
	
				// This is the list price from the selected price list, while the text box below
				// holds the opportunity's own sales price; the two can differ.
				_lblPriceValue.Text = currentPriceList.GetProductPrice(product.UniqueID).ToString();

				_txtSalesPrice.Text = opportunity.GetProductSalesPrice(product.UniqueID).ToString();				
				_txtQuantity.Text = opportunity.GetProductSalesQuantity(product.UniqueID).ToString();				

				// The total is sales price times quantity from the stored values, for example 12.5
				// × 4 = 50; it is not recomputed when the dropdown or text boxes change.
				_lblTotalValue.Text = (opportunity.GetProductSalesPrice(product.UniqueID) * opportunity.GetProductSalesQuantity(product.UniqueID)).ToString();				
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
			// The product ID comes from the request again because the page keeps no product object
			// across postbacks; only the price label changes and the sales price box is left
			// untouched.
			PriceList pricelist = new PriceList((ICRMUser)User ,_ddlPriceLists.SelectedValue);
			_lblPriceValue.Text = pricelist.GetProductPrice(Request["productID"]).ToString();
		}
		#endregion

		#region _btnSubmit_Click

		private void _btnSubmit_Click(object sender, System.EventArgs e)
		{
			// The required and compare validators on quantity and sales price must pass before
			// anything is written.
			ValidatePage(errError);
			if(this.IsValid)
			{
				string opportunityID = Request["opportunityID"];
				string productID = Request["productID"];

				// The opportunity is rebuilt from the request ID and edit rights are checked
				// again, since nothing loaded on the first request survives to this postback.
				Opportunity opportunity = new Opportunity((ICRMUser)User, opportunityID);				
				//checking if user has write privilege for this action
				UserActions.CheckCanEdit((ICRMUser)User, opportunity);
				opportunity.SetProductSalesPrice(productID, Convert.ToDouble(_txtSalesPrice.Text));
				// Convert.ToInt32 throws on text that is not a whole number, such as "2.5", so the
				// quantity validators are what keep this call from failing.
				opportunity.SetProductSalesQuantity(productID, Convert.ToInt32(_txtQuantity.Text));
				// The price list saved is the one selected in the dropdown when the form was
				// posted.
				opportunity.SetProductPriceList(productID, new PriceList((ICRMUser)User, _ddlPriceLists.SelectedValue));
				// All three setters run first, so a single Save persists the changed price,
				// quantity and list together.
				opportunity.Save();

				goToLastPage("~/viewopportunity.aspx?id=" + Request["opportunityID"]);
			}
		}
		#endregion

		#region _btnCancel_Click

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			goToLastPage("~/viewopportunity.aspx?id=" + Request["opportunityID"]);
		}
		#endregion
    }
}
