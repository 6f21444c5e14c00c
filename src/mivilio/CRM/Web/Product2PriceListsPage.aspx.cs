/*
 * Lets a signed-in user add the product named by the productID query value to price lists they may
 * edit. On first load every price list found for the user is bound into a grid. Rows the user
 * cannot edit are hidden, and rows whose list already holds the product are checked and locked. On
 * submit, each row that is checked and still enabled has its list reloaded from the row's hidden
 * ID; the product is added and that list is saved. The browser then goes to the page that edits
 * all price lists of the product.
 */
namespace mivilio.CRM.Web
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using mivilio.CRM.Data;
    using mivilio.CRM.Data.Collections;
    using mivilio.CRM.Security;
    using mivilio.CRM.Web.utils;
    using mivilio.CRM.Web.UI;
    using mivilio.CRM.Web.UI.Controls;
	using log4net;

	/// <summary>
    ///		Product2PriceListsPage 的摘要说明。
	/// </summary>
    public class Product2PriceListsPage : alsaLixPage
	{
        protected Label _lblNoItems;
        protected Button _btnSubmit;
        protected DataGrid _dgPriceLists;
        protected Label _lblProduct;
        protected Label _lblProductName;
        protected Button _btnCancel;
        protected Error errError;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if ( !User.Identity.IsAuthenticated )
				Response.Redirect( "../user/logon.aspx" );

			// Runs on every request, postbacks included, before anything is bound or saved.
			UserActions.CheckCanEdit( User, Product );

			if (!IsPostBack)
			{
				// The ID is checked only on first load. Postbacks reach the product through the
				// Product property, which reads productID again.
				string productID = Request["productID"];
				if ( productID == null || productID == string.Empty )
					throw new System.ArgumentNullException("productID", "You should provide a valid opportunity ID!");

                _lblProductName.Text = Product.DisplayName;

				PriceListCollection priceLists = PriceList.Find( User );
				if ( priceLists != null && priceLists.Count > 0 )
				{
					_dgPriceLists.DataSource = priceLists;
					_dgPriceLists.DataBind();
				}
				else 
				{
					// Two non-breaking spaces indent the localized empty message.
					_lblNoItems.Text = ("&nbsp;&nbsp;" + Resources.GetString("_lblNoItems.Text"));
					_lblNoItems.Visible = true;
				}
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
            this._dgPriceLists.ItemDataBound += new DataGridItemEventHandler(_dgPriceLists_ItemDataBound);
            this._btnSubmit.Click += new EventHandler(_btnSubmit_Click);
            this._btnCancel.Click += new EventHandler(_btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void _dgPriceLists_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			// Only data rows carry a PriceList. The header is handled below, and other row types
			// are left as they are.
			if ( e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem )
			{
				PriceList pricelist = (PriceList)e.Item.DataItem;

				if( !UserActions.CanEdit( User, pricelist ) )
					e.Item.Visible = false;

				// A list that already holds the product is checked and disabled. The submit
				// handler skips disabled boxes, so the product is not added to that list again.
				CheckBox _chkSelect = (CheckBox)e.Item.FindControl("_chkSelect");
				if( _chkSelect != null )
					if ( Product.PriceLists.Contains( pricelist.UniqueID ) )
					{
						_chkSelect.Checked = true;
						_chkSelect.Enabled = false;
					}
			}
			else if( e.Item.ItemType == ListItemType.Header )
			{
				TableCell row = null;
                CRMWebResourceManager resources = ((alsaLixPage)this.Page).Resources;
				// Header cells 1 and 2 get localized titles. Cell 0 keeps whatever the markup
				// gives it.
				row = ((TableRow)e.Item).Cells[1];
				if ( row != null )
					row.Text = "&nbsp;" + resources.GetString("Header.PriceList.Name");
				row = ((TableRow)e.Item).Cells[2];
				if ( row != null )
					row.Text = "&nbsp;" + resources.GetString("Header.PriceList.Description");
		    }
		}

		private void _btnSubmit_Click(object sender, EventArgs e)
		{
			ValidatePage( errError );
			if( IsValid )
			{
				foreach (DataGridItem row in _dgPriceLists.Items)
				{
					CheckBox _chkSelect = (CheckBox)row.FindControl("_chkSelect");
					HtmlInputHidden _hdnPriceListID = (HtmlInputHidden)row.FindControl("_hdnPriceListID");
					// Only boxes that are both checked and enabled count, which leaves out the
					// lists that were pre-checked as already holding the product.
					if ( _chkSelect != null && _chkSelect.Enabled && _chkSelect.Checked )
					{
						// The list is rebuilt from the hidden field's ID because rows recreated on
						// postback carry no data item.
						PriceList pricelist = new PriceList( User, _hdnPriceListID.Value );
						// Edit rights are checked again here, since hidden rows are still part of
						// the grid's Items.
						if( !UserActions.CanEdit( User, pricelist ) )
							continue;
						pricelist.Products.Add( Product );
						pricelist.Save();
					}
				}

                // The true argument ends the response once the redirect header is written.
                Response.Redirect(String.Format("EditAllPriceLists2Product.aspx?productID={0}", Product.UniqueID) , true);
			}
		}

		private void _btnCancel_Click(object sender, EventArgs e)
		{
            goToLastPage("~/viewproduct.aspx?id=" + Request["productID"]);
		}

		protected Product _product = null;
        protected Label _lblChoosePriceLists;
		/// <summary>
		/// Built on first access from User and the productID query value, then reused for the rest
		/// of this request. It is not kept across postbacks.
		/// </summary>
		private Product Product
		{
			get
			{
				if (_product == null)
					_product = new Product( User, Request["productID"] );
				return _product;
			}
		}
	}
}
