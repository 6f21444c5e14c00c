/*
 * Lets a signed-in user set one product's price in every price list they may edit, on a single
 * page. On first load Page_Load reads productID from the request and binds the product's price
 * lists to the grid, and _dgPriceLists_ItemDataBound then fills each row's price box and hides
 * rows the user may not edit. On submit, _btnSubmit_Click walks the visible rows, takes each
 * list's ID from the row's hidden field, saves the typed price and redirects to the product view.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using mivilio.CRM.Data;
using mivilio.CRM.Security;

using mivilio.CRM.Data.View;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.UI.Controls;


namespace mivilio.CRM.Web
{
	/// <summary>
	/// Summary description for EditAllPriceLists2ProductPage.
	/// </summary>
	public class EditAllPriceLists2ProductPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		#region Page Controls
		protected System.Web.UI.WebControls.Label _lblProduct;
		protected System.Web.UI.WebControls.Label _lblProductName;
		protected System.Web.UI.WebControls.Label _lblEditPriceLists;
		protected System.Web.UI.WebControls.DataGrid _dgPriceLists;
		protected System.Web.UI.WebControls.Button _btnSubmit;
		protected System.Web.UI.WebControls.Button _btnCancel;
		
		protected mivilio.CRM.Web.UI.Controls.Error errError;
		#endregion

		#region Page methods
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect with only a URL ends the response, so the rest of Page_Load does
			// not run for anonymous users.
			if( !User.Identity.IsAuthenticated )
				Response.Redirect("../user/logon.aspx");
			
			if(!IsPostBack)
			{
				string productID = Request["productID"];

				// Only the first load checks productID, but the click handlers read
				// Request["productID"] again on postback, so it must stay in the query string.
				if ( null == productID || productID == string.Empty )
					throw new System.ArgumentNullException ( "productID", "You should provide a valid product ID!" );

				Product product = new Product(User, productID);
				_lblProductName.Text = product.DisplayName;
				_dgPriceLists.DataSource = product.PriceLists;
				_dgPriceLists.DataBind();

			}
		}	

		#endregion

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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this._dgPriceLists.ItemDataBound += new DataGridItemEventHandler(_dgPriceLists_ItemDataBound);
			this._btnSubmit.Click += new EventHandler(_btnSubmit_Click);
			this._btnCancel.Click += new EventHandler(_btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void _btnSubmit_Click(object sender, EventArgs e)
		{
			ValidatePage(errError);

			if(IsValid)
			{
				
				// Rows hidden in _dgPriceLists_ItemDataBound because CanEdit failed are skipped
				// here, so only lists the user may edit are written.
				foreach(DataGridItem item in _dgPriceLists.Items)
				{
					if (!item.Visible)
						continue;
					TextBox txtPrice = (TextBox) item.FindControl("_txtPrice");
					HtmlInputHidden hdnID = (HtmlInputHidden) item.FindControl("_hdnPriceListID");

					// Each row loads and saves its own PriceList, so an exception on one row
					// leaves the rows before it already saved.
					PriceList priceList = new PriceList(User, hdnID.Value);
					priceList.SetProductPrice(Request["productID"], Convert.ToDouble(txtPrice.Text));
					priceList.Save();
				}
				Response.Redirect(string.Format("~/vbo.aspx?bot=Product&id={0}", Request["productID"]), true);
			}
		}

		private void _btnCancel_Click(object sender, EventArgs e)
		{

            goToLastPage("~/viewproduct.aspx?id=" + Request["productID"]);
		}

		private void _dgPriceLists_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			mivilio.CRM.Web.UI.CRMWebResourceManager resource = (this.Page as mivilio.CRM.Web.UI.alsaLixPage).Resources;
			if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				PriceList priceList = (PriceList) e.Item.DataItem;
				
				// The row is hidden rather than removed, which keeps the grid's items in step with
				// the data, and the submit loop skips it by its Visible flag.
				if ( false == UserActions.CanEdit(User, priceList) )
						e.Item.Visible = false;

				TextBox txtPrice = (TextBox) e.Item.FindControl("_txtPrice");
				
				if(txtPrice != null)
					txtPrice.Text = priceList.GetProductPrice(Request["productID"]).ToString();
					
				IValidator rfvPrice = (IValidator) e.Item.FindControl("_vldPrice");
				if ( null != rfvPrice )
					rfvPrice.ErrorMessage = resource.GetString("EditAllProducts2PriceListPage._vldPrice.ErrorMessage");

				IValidator rvPrice = (IValidator) e.Item.FindControl("_vldComparePrice");
				if ( null != rvPrice )
					rvPrice.ErrorMessage = resource.GetString("EditAllProducts2PriceListPage._vldComparePrice.ErrorMessage");
			}
			else
				if ( e.Item.ItemType == ListItemType.Header )
			{
				// The header row's first two cells get localized titles; the &nbsp; prefix puts a
				// space before each title.
				TableCell col = null;
				col = ((DataGridItem)e.Item).Cells[0];
				if(col != null)
					col.Text = "&nbsp;" + resource.GetString("Header.PriceList.Name");
				col = ((DataGridItem)e.Item).Cells[1];
				if(col != null)
					col.Text = "&nbsp;" + resource.GetString("Header.PriceList.Price");
			}

		}
	}
}
