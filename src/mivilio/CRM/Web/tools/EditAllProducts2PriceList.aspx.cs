using System;
using System.Data;
using System.Web;
using System.Web.UI;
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
	/// This page edits More than one products in to the price list
	/// </summary>
	public class EditAllProducts2PriceListPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		#region Controls & Attributes
		protected System.Web.UI.WebControls.DataGrid _dgProducts;
		protected System.Web.UI.WebControls.Button _btnSubmit;
		protected System.Web.UI.WebControls.Label _lblPriceList;
		protected System.Web.UI.WebControls.Label _lblPriceListName;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected mivilio.CRM.Web.UI.Controls.Error errError;
		protected System.Web.UI.WebControls.Label _lblEditProducts;
		protected mivilio.CRM.Data.PriceList _pricelist;
		#endregion

		#region Page_Load
		/// <summary>
		/// Permission is checked against the Product type rather than this price list.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//Check if the user is Authenticated
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("../user/logon.aspx");
			//checking if user has write privilege for this action
			UserActions.CheckCanEdit((ICRMUser)User, "Product", false);

			if(!Page.IsPostBack)
			{
				//Get the ID from the URL
				string pricelistID = Request["pricelistID"];
				// A missing or empty ID throws on the first request only; postbacks skip this
				// check.
				if(pricelistID == null || pricelistID == string.Empty)
					throw new ArgumentNullException("pricelistID", "You should provide a valid pricelist ID!");

				//fill in the name labels
				_lblPriceListName.Text = PriceList.DisplayName;

				//Set the datasource to the Products list
			    _dgProducts.DataSource = PriceList.Products;
			    // Binding only on the first request keeps the typed prices across the postback.
			    _dgProducts.DataBind();				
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
			this._dgProducts.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this._dgProducts_ItemDataBound);
			this._btnSubmit.Click += new System.EventHandler(this._btnSubmit_Click);
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		#region _btnSubmit_Click

		private void _btnSubmit_Click(object sender, System.EventArgs e)
		{
			ValidatePage(this.errError);
			if(this.IsValid)
			{
				TextBox txtPrice;
				HtmlInputHidden hfHiddenID;
				// No row is hidden on this page, so every row's price is written back.
				foreach(DataGridItem item in _dgProducts.Items)
				{
					txtPrice = (TextBox)item.FindControl("_txtPrice");
					hfHiddenID = (HtmlInputHidden)item.FindControl("_hdnProductID");
					// The product ID comes from the row's hidden field, because the bound data
					// item is not available when rows are rebuilt on postback.
					PriceList.SetProductPrice(hfHiddenID.Value, Convert.ToDouble(txtPrice.Text));
				}
				// All prices are set first and saved with a single call.
				PriceList.Save();
				Response.Redirect("~/viewpricelist.aspx?id=" + PriceList.UniqueID, true);
			}
		}
		#endregion

		#region _btnCancel_Click

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			goToLastPage("~/viewpricelist.aspx?id=" + Request["pricelistID"]);
		}
		#endregion

		#region _dgProducts_ItemDataBound

		//Event raised for each row generated into the datagrid
		private void _dgProducts_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
            CRMWebResourceManager resources = (this.Page as alsaLixPage).Resources;

			//For each Item or AlternatingItem, show some data of the relevant Product object
			if((e.Item.ItemType == ListItemType.Item)||(e.Item.ItemType == ListItemType.AlternatingItem))
			{
				//Get the Product item from the collection wich is bound to the datagrid
				Product product = (Product)e.Item.DataItem;
				//Get the controls
				TextBox txtPrice = (TextBox)e.Item.FindControl("_txtPrice");

				//Set the product's price
				if (txtPrice != null)
					txtPrice.Text = PriceList.GetProductPrice(product.UniqueID).ToString();
				//String Resources
                IValidator vldPrice = (IValidator)e.Item.FindControl("_vldPrice");
				if (vldPrice != null)
					vldPrice.ErrorMessage = resources.GetString("EditAllProducts2PriceListPage._vldPrice.ErrorMessage");
                IValidator vldComparePrice = (IValidator)e.Item.FindControl("_vldComparePrice");
				if (vldComparePrice != null)
					vldComparePrice.ErrorMessage = resources.GetString("EditAllProducts2PriceListPage._vldComparePrice.ErrorMessage");
			}
			//For the header, show names in the correct language
			else if(e.Item.ItemType == ListItemType.Header)
			{
				//Get the header cells and display their text as the language-specific text
				TableCell cell = null;            
                // Header cells are taken by position: column 0 is the name, column 1 the price.
                cell = e.Item.Cells[0];
				if(cell != null)
					cell.Text = "&nbsp;" + resources.GetString("Header.Product.Name");
                cell = e.Item.Cells[1];
                if (cell != null)
                    cell.Text = "&nbsp;" + resources.GetString("Header.PriceList.Price");
			}
		}
		#endregion

        #region PriceList
        /// <summary>
        /// Built lazily from pricelistID and cached for the request; Page_Load, row binding and
        /// submit all use this instance.
        /// </summary>
        public PriceList PriceList
        {
            get
            {
                if (_pricelist == null)
                    _pricelist = new PriceList((ICRMUser)this.User, Request["pricelistID"]);
                return _pricelist;
            }
        }

        #endregion

    }
}
