/*
 * Lets a user who may edit products add products to one price list, which is named by the
 * "pricelistID" request value. The first request binds every product returned for the user into a
 * grid and shows a message when there are none. During binding, rows the user cannot edit are
 * hidden, and products already in the list are shown checked and locked. Submit adds each newly
 * checked product ID, saves the list and redirects to the edit page, while Cancel goes back to the
 * price list view.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Web;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;

namespace mivilio.CRM.Web.tools
{
	/// <summary>
	///		Summary description for Products2Pricelist.
	/// </summary>
	public class Products2PriceListPage : alsaLixPage
	{
		protected System.Web.UI.WebControls.Label _lblPriceList;
		protected System.Web.UI.WebControls.Label _lblPriceListName;
		protected System.Web.UI.WebControls.Label _lblChooseProducts;
		protected System.Web.UI.WebControls.Label _lblNoItems;
		protected System.Web.UI.WebControls.Button _btnSubmit;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected System.Web.UI.WebControls.DataGrid _dgProducts;
		protected mivilio.CRM.Web.UI.Controls.Error errError;
		/// <summary>
		/// Backing field for the lazily loaded PriceList property.
		/// </summary>
		protected PriceList _pricelist;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if ( !User.Identity.IsAuthenticated )
				Response.Redirect( "../user/logon.aspx" );

			utils.UserActions.CheckCanEdit( ( ICRMUser ) User, "Product", false );

			if ( !IsPostBack )
			{
				// Request[] searches the query string, form, cookies and server variables in turn.
				string pricelistID = Request["pricelistID"];
				if (pricelistID == null || pricelistID == String.Empty)
					throw new ArgumentNullException("pricelistID", "You should provide a valid pricelist ID!");

				// This first use of PriceList loads the price list from the request's ID.
				_lblPriceListName.Text = PriceList.DisplayName;

				// load Products
				ProductsCollection products = Product.Find( ( ICRMUser ) User );
				if (products != null && products.Count > 0)
				{
					_dgProducts.DataSource = products;
					_dgProducts.DataBind();
				}
				else
				{
					_lblNoItems.Text = "&nbsp;&nbsp;" + Resources.GetString("_lblNoItems.Text");
					_lblNoItems.Visible = true;
				}
			}
		}

		override protected void OnInit( EventArgs e )
		{
			InitializeComponent();

			base.OnInit( e );
		}

		private void InitializeComponent()
		{
			this._dgProducts.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this._dgProducts_ItemDataBound);
			this._btnSubmit.Click += new System.EventHandler(this._btnSubmit_Click);
			this._btnCancel.Click += new System.EventHandler( this._btnCancel_Click );
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void _dgProducts_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			if ( e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem )
			{
				Product pd = ( Product ) e.Item.DataItem;
				if ( !utils.UserActions.CanEdit( ( ICRMUser ) User, pd ) )
					e.Item.Visible = false;

				CheckBox cb = ( CheckBox ) e.Item.FindControl( "_chkSelect" );
				// Products already in the list are locked as checked, so this page can only add
				// products and never removes them.
				if ( cb != null && PriceList.Products.Contains( pd ) )
				{
					cb.Checked = true;
					cb.Enabled = false;
				}
			}
			else if ( e.Item.ItemType == ListItemType.Header )
			{
				TableCell cell = null;
				CRMWebResourceManager wrm = ( this.Page as alsaLixPage ).Resources;
				// Only header cells 1 and 2 get localized text, each prefixed with a non-breaking
				// space.
				cell = e.Item.Cells[1];
				if (cell != null)
					cell.Text = "&nbsp;" + wrm.GetString("Header.Product.Name");

				cell = e.Item.Cells[2];
				if (cell != null)
					cell.Text = "&nbsp;" + wrm.GetString("Header.Product.Description");
			}
		}

		private void _btnSubmit_Click( object sender, System.EventArgs e )
		{
			// ValidatePage reports through the errError control, and nothing is saved unless the
			// page is valid.
			ValidatePage( errError );

			if ( IsValid )
			{
				// iterate on all items and add to the pricelist just the checked products
				foreach ( DataGridItem i in _dgProducts.Items )
				{
					CheckBox cb = ( CheckBox ) i.FindControl( "_chkSelect" );
					HtmlInputHidden hdnProductID = ( HtmlInputHidden ) i.FindControl( "_hdnProductID" );

					// IDs that are already in the list are skipped so that no product is added
					// twice.
					if ( cb != null && cb.Checked && !PriceList.Products.Contains( hdnProductID.Value ) )
						PriceList.Products.Add( hdnProductID.Value );
				}

				PriceList.Save();
				// Passing true ends the current response once the redirect is issued.
				Response.Redirect( string.Format( "EditAllProducts2Pricelist.aspx?pricelistID={0}",
					PriceList.UniqueID ), true );
			}
		}

		private void _btnCancel_Click( object sender, System.EventArgs e )
			=> goToLastPage( "~/viewpricelist.aspx?id=" + Request[ "pricelistID" ] );

		/// <summary>
		/// Built on first access and then reused for the rest of the request, so every handler
		/// works on the same instance that Save persists.
		/// </summary>
		private mivilio.CRM.Data.PriceList PriceList
		{
			get
			{
				if ( _pricelist == null )
					_pricelist = new mivilio.CRM.Data.PriceList( ( ICRMUser ) User, Request[ "pricelistID" ] );

				return _pricelist;
			}
		}
	}
}
