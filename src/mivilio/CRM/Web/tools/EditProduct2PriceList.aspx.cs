using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM;
using mivilio.CRM.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;


namespace mivilio.CRM.Web.tools
{
	/// <summary>
	/// Summary description for EditProduct2PriceList.
	/// </summary>
	public class EditProduct2PriceListPage : alsaLixPage
	{
		#region Controls & Attributes
        protected System.Web.UI.WebControls.Label _lblProduct;
        protected System.Web.UI.WebControls.Label _lblProductName;
        protected System.Web.UI.WebControls.Label _lblPriceList;
        protected System.Web.UI.WebControls.Label _lblPrice;
        protected System.Web.UI.WebControls.Button _btnSubmit;
        protected System.Web.UI.WebControls.Label _lblPriceListName;
        protected System.Web.UI.WebControls.TextBox _txtPrice;
        protected System.Web.UI.WebControls.RequiredFieldValidator _vldPrice;
        protected System.Web.UI.WebControls.CompareValidator _vldComparePrice;
        protected System.Web.UI.WebControls.Button _btnCancel;
        protected System.Web.UI.WebControls.Label _lblEditProduct;
        protected mivilio.CRM.Web.UI.Controls.Error errError;
        #endregion

		#region Page_Load
		/// <summary>
		/// The IDs are checked only on the first request; a postback reads the same query string
		/// again.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//Check if the user is Authenticated
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("../user/logon.aspx");		

			if(!Page.IsPostBack)
			{
				//Get the IDs from the URL
				string pricelistID = Request["pricelistID"];
				string productID = Request["productID"];
				if(pricelistID == null || pricelistID == string.Empty)
					throw new Exception("You should provide a valid Price List ID!");
				if(productID == null || productID == string.Empty)
					throw new Exception("You should provide a valid product ID!");

				//Get the instances, depeding on the url Parameters
				PriceList pricelist = new PriceList((ICRMUser)User, pricelistID);
				//checking if user has write privilege for this action
				UserActions.CheckCanEdit((ICRMUser)User, "Product", false);

				Product product = new Product((ICRMUser)User ,productID);

				//fill in the amount labels
				_lblPriceListName.Text = pricelist.DisplayName;
				_lblProductName.Text = product.DisplayName;

				_txtPrice.Text = pricelist.GetProductPrice(product.UniqueID).ToString();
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
			this._btnSubmit.Click += new System.EventHandler(this._btnSubmit_Click);
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region _btnSubmit_Click

		private void _btnSubmit_Click(object sender, System.EventArgs e)
		{
			ValidatePage(errError);
			if(this.IsValid)
			{
				string pricelistID = Request["pricelistID"];
				string productID = Request["productID"];

				// The price list is reloaded from the query string; nothing is kept from the first
				// request.
				PriceList pricelist = new PriceList((ICRMUser)User, pricelistID);				
				//checking if user has write privilege for this action
				UserActions.CheckCanEdit((ICRMUser)User, "Product", false);
				pricelist.SetProductPrice(productID, Convert.ToDouble(_txtPrice.Text));
				pricelist.Save();

				// After saving, the return target is the product view, not the price list.
				goToLastPage("~/viewproduct.aspx?id=" + productID);
			}
		}
		#endregion

		#region _btnCancel_Click

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			goToLastPage("~/viewproduct.aspx?id=" + Request["productID"]);
		}
		#endregion
	}
}
