/*
 * Adds products from a chosen price list to the opportunity named by the id query value. First
 * load fills a drop-down with a NONE entry that has an empty value. If the user may view products,
 * every price list found is added after it, and the product grid stays hidden. Choosing a list
 * binds that list's products with their list prices; products already on the opportunity are
 * checked and locked. Submit adds each newly checked product, records the chosen list and its
 * price as the sales price, saves once, and redirects with both IDs.
 */
namespace mivilio.CRM.Web.tools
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
    ///		Product2OpportunityPage 的摘要说明。
    /// </summary>
    public class Product2OpportunityPage : alsaLixPage
    {
        protected Button _btnSubmit;
        protected Button _btnCancel;
        protected Label _lblOpportunity;
        protected Label _lblOpportunityName;
        protected Label _lblPriceList;
        protected DropDownList _ddlPriceLists;
        protected DataGrid _dgProducts;
        protected Label _lblNoItems;
        protected Error errError;
        protected Label _lblChoosePriceList;

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!User.Identity.IsAuthenticated)
                Response.Redirect("../user/logon.aspx");

            // The opportunity is loaded through the lazy property here, before the id check below
            // runs.
            UserActions.CheckCanEdit(User, Opportunity);

            if (!IsPostBack)
            {
                string id = Request["id"];
                if (id == null || id == string.Empty)
                    throw new System.ArgumentNullException("id", "You should provide a valid opportunity ID!");

                _lblOpportunityName.Text = Opportunity.DisplayName;

                // The NONE entry has an empty value, so choosing it makes the PriceList property
                // return null.
                _ddlPriceLists.Items.Add(new ListItem(NONE, string.Empty));
                if (UserActions.CanView(User, "Product", false))
                {
                    PriceListCollection priceLists = PriceList.Find(User);
                    foreach (PriceList priceList in priceLists)
                        _ddlPriceLists.Items.Add(new ListItem(priceList.DisplayName, priceList.UniqueID));
                }

                // Starts in the empty state: the grid is hidden and the localized "no items" label
                // is shown until a list is chosen.
                _dgProducts.Visible = false;
                _lblNoItems.Visible = true;
                _lblNoItems.Text = ("&nbsp;&nbsp;" + Resources.GetString("_lblNoItems.Text"));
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
            this._ddlPriceLists.SelectedIndexChanged += new System.EventHandler(this._ddlPriceLists_SelectedIndexChanged);
            this._dgProducts.ItemDataBound += new DataGridItemEventHandler(_dgProducts_ItemDataBound);
            this._btnSubmit.Click += new EventHandler(_btnSubmit_Click);
            this._btnCancel.Click += new EventHandler(_btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// Resets to the empty state first and shows the grid only for a list with at least one
        /// product. A list with zero products is still bound but stays hidden behind the label.
        /// NONE binds a null source, which clears the grid.
        /// </summary>
        private void _ddlPriceLists_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            _dgProducts.Visible = false;
            _lblNoItems.Visible = true;
            if (PriceList != null)
            {
                _dgProducts.DataSource = PriceList.Products;
                if (PriceList.Products != null && PriceList.Products.Count > 0)
                {
                    _dgProducts.Visible = true;
                    _lblNoItems.Visible = false;
                }
            }
            else
                _dgProducts.DataSource = null;
            _dgProducts.DataBind();
        }

        private void _dgProducts_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Product product = (Product)e.Item.DataItem;

                // Rows for products the user may not view are hidden but still bound.
                if (!UserActions.CanView(User, product))
                    e.Item.Visible = false;

                CheckBox _chkSelect = (CheckBox)e.Item.FindControl("_chkSelect");
                if (_chkSelect != null)
                    if (Opportunity.Products.FindProduct(product.UniqueID) >= 0)
                    {
                        _chkSelect.Checked = true;
                        _chkSelect.Enabled = false;
                    }

                ((TableRow)e.Item).Cells[2].Text = "&nbsp;" + PriceList.GetProductPrice(product.UniqueID).ToString();
            }
            else if (e.Item.ItemType == ListItemType.Header)
            {
                TableCell row = null;
                CRMWebResourceManager resources = ((alsaLixPage)this.Page).Resources;
                // Header cells 1 to 3 get localized titles for name, price and description. Cell 0
                // keeps its markup.
                row = ((TableRow)e.Item).Cells[1];
                if (row != null)
                    row.Text = "&nbsp;" + resources.GetString("Header.Product.Name");
                row = ((TableRow)e.Item).Cells[2];
                if (row != null)
                    row.Text = "&nbsp;" + resources.GetString("Header.PriceList.Price");
                row = ((TableRow)e.Item).Cells[3];
                if (row != null)
                    row.Text = "&nbsp;" + resources.GetString("Header.Product.Description");
            }
        }

        private void _btnSubmit_Click(object sender, EventArgs e)
        {
            ValidatePage(errError);
            if (IsValid)
            {
                foreach (DataGridItem row in _dgProducts.Items)
                {
                    CheckBox _chkSelect = (CheckBox)row.FindControl("_chkSelect");
                    HtmlInputHidden _hdnProductID = (HtmlInputHidden)row.FindControl("_hdnProductID");
                    if (_chkSelect != null && _chkSelect.Enabled && _chkSelect.Checked)
                    {
                        // The product is added first, and then the price list and sales price are
                        // set for it. The sales price starts at the chosen list's price.
                        Opportunity.Products.Add(_hdnProductID.Value);
                        Opportunity.SetProductPriceList(_hdnProductID.Value, PriceList);
                        Opportunity.SetProductSalesPrice(_hdnProductID.Value, PriceList.GetProductPrice(_hdnProductID.Value));
                    }
                }

                // Saved once, after every newly checked row has been applied.
                Opportunity.Save();

                // Both IDs are taken from the loaded objects. PriceList comes from the drop-down's
                // posted selection.
                Response.Redirect(String.Format("epros2opp.aspx?opportunityID={0}&pricelistID={1}", Opportunity.UniqueID, PriceList.UniqueID), true);
            }
        }

        private void _btnCancel_Click(object sender, EventArgs e)
        {
            // The view URL uses the raw id query value.
            goToLastPage("~/vbo.aspx?bot=Opportunity&id=" + Request["id"]);
        }

        protected Opportunity _opportunity = null;
        /// <summary>
        /// Built on first use from User and the id query value, then reused for the rest of the
        /// request.
        /// </summary>
        private Opportunity Opportunity
        {
            get
            {
                if (_opportunity == null)
                    _opportunity = new Opportunity( User, Request["id"]);
                return _opportunity;
            }
        }

        protected PriceList _pricelist = null;
        /// <summary>
        /// Loads only while the field is still null and the drop-down has a non-empty value. With
        /// NONE selected the field stays null, and every access returns null.
        /// </summary>
        private PriceList PriceList
        {
            get
            {
                if ((_pricelist == null) && (_ddlPriceLists.SelectedValue != null && _ddlPriceLists.SelectedValue != string.Empty))
                    _pricelist = new PriceList(User, _ddlPriceLists.SelectedValue);
                return _pricelist;
            }
        }
    }
}
