/*
 * Edits the quantity and sales price of each product on the order named by the orderID query
 * value. On first load the order's products are bound into a grid. When a non-empty pricelistID is
 * given, rows whose product has a different price list on the order are hidden. Rows that stay
 * visible are prefilled from the order's stored quantity and price, and their validator messages
 * are localized. On submit, every visible row's text is converted and written back to the order.
 * The order is saved once, and the browser goes to the order's view page.
 */
namespace mivilio.CRM.Web.tools
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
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
    ///		EditAllProducts2OrderPage 的摘要说明。
    /// </summary>
    public class EditAllProducts2OrderPage : alsaLixPage
    {
        protected Label lblChoosePriceList;
        protected DataGrid _dgProducts;
        protected Button _btnSubmit;
        protected Button _btnCancel;
        protected Error errError;
        protected Label _lblEditProducts;
        protected Label _lblOrder;
        protected Label _lblOrderName;
        protected PriceList _pricelist;

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!User.Identity.IsAuthenticated)
                Response.Redirect("../user/logon.aspx");

            // Edit rights on the order are checked on every request, before binding or saving.
            UserActions.CheckCanEdit(User, Order);

            if (!IsPostBack)
            {
                _lblOrderName.Text = Order.DisplayName;

                _dgProducts.DataSource = Order.Products;
                _dgProducts.DataBind();
            }
        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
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
            this._dgProducts.ItemDataBound += new DataGridItemEventHandler(_dgProducts_ItemDataBound);
            this._btnSubmit.Click += new EventHandler(_btnSubmit_Click);
            this._btnCancel.Click += new EventHandler(_btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void _dgProducts_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // The resource manager is fetched once and used by both the data-row and header
            // branches.
            CRMWebResourceManager resources = ((alsaLixPage)this.Page).Resources;
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Product product = (Product)e.Item.DataItem;
                // For example, with pricelistID=P1, a product whose order price list has ID P2 is
                // hidden, while one whose list is P1 is shown. With no pricelistID, or an empty
                // one, every row is shown.
                if (Request["pricelistID"] != null && Request["pricelistID"] != string.Empty
                    && Order.GetProductPriceList( product.UniqueID).UniqueID != Request["pricelistID"])
                {
                    e.Item.Visible = false;
                }
                else
                {
                    // Only visible rows are prefilled and get localized messages; hidden rows are
                    // left unfilled.
                    TextBox _txtQuantity = (TextBox)e.Item.FindControl("_txtQuantity");
                    if (_txtQuantity != null)
                        _txtQuantity.Text = Order.GetProductSalesQuantity(product.UniqueID).ToString();
                    TextBox _txtSalesPrice = (TextBox)e.Item.FindControl("_txtSalesPrice");
                    if (_txtSalesPrice != null)
                        _txtSalesPrice.Text = Order.GetProductSalesPrice(product.UniqueID).ToString();

                    // i18n messages
                    IValidator _vldQuantity = (IValidator)e.Item.FindControl("_vldQuantity");
                    if (_vldQuantity != null)
                        _vldQuantity.ErrorMessage = resources.GetString("EditAllProducts2OrderPage._vldQuantity.ErrorMessage");
                    IValidator _vldCompareQuantity = (IValidator)e.Item.FindControl("_vldCompareQuantity");
                    if (_vldCompareQuantity != null)
                        _vldCompareQuantity.ErrorMessage = resources.GetString("EditAllProducts2OrderPage._vldCompareQuantity.ErrorMessage");
                    IValidator _vldSalesPrice = (IValidator)e.Item.FindControl("_vldSalesPrice");
                    if (_vldSalesPrice != null)
                        _vldSalesPrice.ErrorMessage = resources.GetString("EditAllProducts2OrderPage._vldSalesPrice.ErrorMessage");
                    IValidator _vldCompareSalesPrice = (IValidator)e.Item.FindControl("_vldCompareSalesPrice");
                    if (_vldCompareSalesPrice != null)
                        _vldCompareSalesPrice.ErrorMessage = resources.GetString("EditAllProducts2OrderPage._vldCompareSalesPrice.ErrorMessage");
                }
            }
            else if (e.Item.ItemType == ListItemType.Header)
            {
                TableCell row = null;
                // Header cells 0 to 2 get localized titles for product name, quantity and price,
                // in that order.
                row = ((TableRow)e.Item).Cells[0];
                if (row != null)
                    row.Text = "&nbsp;" + resources.GetString("Header.Product.Name");
                row = ((TableRow)e.Item).Cells[1];
                if (row != null)
                    row.Text = "&nbsp;" + resources.GetString("Header.Order.Quantity");
                row = ((TableRow)e.Item).Cells[2];
                if (row != null)
                    row.Text = "&nbsp;" + resources.GetString("Header.PriceList.Price");
            }
        }

        private void _btnCancel_Click(object sender, EventArgs e)
        {
            // The order view URL is built from the raw orderID query value, not from the loaded
            // order.
            goToLastPage("~/vbo.aspx?bot=Order&id=" + Request["orderID"]);
        }

        private void _btnSubmit_Click(object sender, EventArgs e)
        {
            ValidatePage(errError);
            if (IsValid)
            {
                foreach (DataGridItem row in _dgProducts.Items)
                {
                    // Hidden rows are skipped, so products filtered out by pricelistID keep the
                    // values already stored on the order.
                    if (!row.Visible)
                        continue;
                    TextBox _txtQuantity = (TextBox)row.FindControl("_txtQuantity");
                    TextBox _txtSalesPrice = (TextBox)row.FindControl("_txtSalesPrice");
                    HtmlInputHidden _hdnProductID = (HtmlInputHidden)row.FindControl("_hdnProductID");
                    Order.SetProductSalesQuantity(_hdnProductID.Value, Convert.ToInt32(_txtQuantity.Text));
                    Order.SetProductSalesPrice(_hdnProductID.Value, Convert.ToDouble(_txtSalesPrice.Text));
                }

                // Save is called once, after every visible row has been applied to the order.
                Order.Save();

                // Redirects using the loaded order's UniqueID and ends the response.
                Response.Redirect("~/vbo.aspx?bot=Order&id=" + Order.UniqueID, true);
            }
        }

        protected Order _order = null;
        /// <summary>
        /// Built on first use from User and the orderID query value, then reused for the rest of
        /// the request.
        /// </summary>
        private Order Order
        {
            get
            {
                if (_order == null)
                    _order = new Order(User, Request["orderID"]);
                return _order;
            }
        }
    }
}
