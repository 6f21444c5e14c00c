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
	/// This page edits More than one products in to the opportunity
	/// </summary>
	public class EditAllProducts2OpportunityPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		#region Controls & Attributes
        protected System.Web.UI.WebControls.Label _lblOpportunity;
        protected System.Web.UI.WebControls.Label _lblOpportunityName;
        protected System.Web.UI.WebControls.Label lblChoosePriceList;
        protected System.Web.UI.WebControls.DataGrid _dgProducts;
        protected System.Web.UI.WebControls.Button _btnSubmit;
        protected System.Web.UI.WebControls.Button _btnCancel;
        protected mivilio.CRM.Web.UI.Controls.Error errError;
		protected mivilio.CRM.Data.Opportunity _opportunity;
        protected System.Web.UI.WebControls.Label _lblEditProducts;
		protected mivilio.CRM.Data.PriceList _pricelist;

		#endregion

		#region Page_Load
		/// <summary>
		/// Authentication and edit permission are checked on every request, postbacks included; the
		/// grid is filled only on the first request.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//Check if the user is Authenticated
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("../user/logon.aspx");
			//checking if user has write privilege for this action
			UserActions.CheckCanEdit((ICRMUser)User, Opportunity);

			// Binding only on the first request lets the rows be rebuilt from view state on
			// postback, so the values the user typed survive until the submit handler reads them;
			// binding again here would replace them with the stored values.
			if(!Page.IsPostBack)
			{
				_lblOpportunityName.Text = Opportunity.DisplayName;

				//Set the datasource to the Products list
                _dgProducts.DataSource = Opportunity.Products;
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
				TextBox txtQuantity = (TextBox)e.Item.FindControl("_txtQuantity");
				TextBox txtSalesPrice = (TextBox)e.Item.FindControl("_txtSalesPrice");

				// A non-empty pricelistID narrows the grid to products whose price list on this
				// opportunity has that ID; with the parameter missing or empty every product is
				// shown.
				if(Request["pricelistID"] != null && Request["pricelistID"] != string.Empty)
				{
					if(Opportunity.GetProductPriceList(product.UniqueID).UniqueID !=  Request["pricelistID"])
					{
						// The hidden row keeps its Visible state across the postback and the
						// submit handler skips it, so products outside the chosen price list are
						// never written.
						e.Item.Visible = false;
						// Returning here also leaves the text boxes and validator messages of the
						// hidden row unset.
						return;
					}
				}

				//Set the product's quantity and sales price
				if (txtQuantity != null)
					txtQuantity.Text = Opportunity.GetProductSalesQuantity(product.UniqueID).ToString();
				if (txtSalesPrice != null)
					txtSalesPrice.Text = Opportunity.GetProductSalesPrice(product.UniqueID).ToString();

				//String Resources
                IValidator vldQuantity = (IValidator)e.Item.FindControl("_vldQuantity");
				// Each validator is optional in the row template; only the ones present get a
				// localised message.
				if (vldQuantity != null)
					vldQuantity.ErrorMessage = resources.GetString("EditAllProducts2OpportunityPage._vldQuantity.ErrorMessage");
                IValidator vldCompareQuantity = (IValidator)e.Item.FindControl("_vldCompareQuantity");
				if (vldCompareQuantity != null)
					vldCompareQuantity.ErrorMessage = resources.GetString("EditAllProducts2OpportunityPage._vldCompareQuantity.ErrorMessage");
                IValidator vldSalesPrice = (IValidator)e.Item.FindControl("_vldSalesPrice");
				if (vldSalesPrice != null)
					vldSalesPrice.ErrorMessage = resources.GetString("EditAllProducts2OpportunityPage._vldSalesPrice.ErrorMessage");
                IValidator vldCompareSalesPrice = (IValidator)e.Item.FindControl("_vldCompareSalesPrice");
				if (vldCompareSalesPrice != null)
					vldCompareSalesPrice.ErrorMessage = resources.GetString("EditAllProducts2OpportunityPage._vldCompareSalesPrice.ErrorMessage");
			}
			//For the header, show names in the correct language
			else if(e.Item.ItemType == ListItemType.Header)
			{
				//Get the header cells and display their text as the language-specific text
				TableCell cell = null;            
                // Header cells are taken by position, so the grid's column order must stay product
                // name, quantity, price.
                cell = e.Item.Cells[0];
				if(cell != null)
					cell.Text = "&nbsp;" + resources.GetString("Header.Product.Name");
                cell = e.Item.Cells[1];
                if (cell != null)
                    cell.Text = "&nbsp;" + resources.GetString("Header.Opportunity.Quantity");
                cell = e.Item.Cells[2];
                if (cell != null)
                    cell.Text = "&nbsp;" + resources.GetString("Header.PriceList.Price");
			}
		}
		#endregion

		#region _btnCancel_Click

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			// The opportunity ID comes straight from the request, so cancelling never loads the
			// opportunity.
			goToLastPage("~/vbo.aspx?bot=Opportunity&id=" + Request["opportunityID"]);
		}
		#endregion

		#region _btnSubmit_Click

		private void _btnSubmit_Click(object sender, System.EventArgs e)
		{
			// IsValid is read only after ValidatePage has run; nothing is written when it is
			// false.
			ValidatePage(this.errError);
			if(this.IsValid)
			{
				TextBox txtQuantity;
				TextBox txtSalesPrice;
				HtmlInputHidden hfHiddenID;
				foreach(DataGridItem item in _dgProducts.Items)
				{
                    if (!item.Visible)
                        continue;

					txtQuantity = (TextBox)item.FindControl("_txtQuantity");
					txtSalesPrice = (TextBox)item.FindControl("_txtSalesPrice");
					hfHiddenID = (HtmlInputHidden)item.FindControl("_hdnProductID");
					Opportunity.SetProductSalesQuantity(hfHiddenID.Value, Convert.ToInt32(txtQuantity.Text));
					Opportunity.SetProductSalesPrice(hfHiddenID.Value, Convert.ToDouble(txtSalesPrice.Text));
				}
				// Every visible row is set on the one cached opportunity and saved with a single
				// call.
				Opportunity.Save();
				Response.Redirect("~/vbo.aspx?bot=Opportunity&id=" + Opportunity.UniqueID, true);
			}
		}
		#endregion

		#region Opportunity
		/// <summary>
		/// Created lazily from opportunityID and cached for the request, so Page_Load, every row
		/// binding and the submit handler share one instance.
		/// </summary>
		private mivilio.CRM.Data.Opportunity Opportunity
		{
			get
			{
				if (_opportunity == null)
					_opportunity = new Opportunity((ICRMUser)this.User, Request["opportunityID"]);		
				return _opportunity;
			}
		}
		#endregion

    }
}
