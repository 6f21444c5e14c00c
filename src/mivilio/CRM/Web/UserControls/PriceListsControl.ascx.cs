/*
 * Shows the price lists containing one product, with the product's price in each, plus links to
 * add, edit or remove that product's membership. LoadData stores the product ID in view state and
 * binds the grid. Later requests, such as the add or delete postbacks, read the ID back from view
 * state and rebuild the product and user through the Product and User properties.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Data.Collections;

namespace mivilio.CRM.Web.UserControls {
  public class PriceListsControl : System.Web.UI.UserControl {
    protected System.Web.UI.WebControls.Label _lblPriceLists;
    protected System.Web.UI.WebControls.DataGrid _dgPriceLists;
    protected System.Web.UI.WebControls.Button _btnAddPriceList;
    protected System.Web.UI.WebControls.Label _lblNoItems;
    protected Product _product;
    
    private void Page_Load(object sender, System.EventArgs e) {
      if (!IsPostBack)
        _lblNoItems.Text = "&nbsp;&nbsp;" + ((alsaLixPage)Page).Resources.GetString("_lblNoItems.Text");
    }
    
    override protected void OnInit(EventArgs e) {
      InitializeComponent();
      base.OnInit(e);
    }
    
    private void InitializeComponent() {    
      this._btnAddPriceList.Click += new System.EventHandler(this._btnAddPriceList_Click);
      this._dgPriceLists.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this._dgPriceList_ItemDataBound);
      this.Load += new System.EventHandler(this.Page_Load);
    }
    
    /// <summary>
    /// With a null or empty collection, the grid is hidden and the no-items label is shown instead.
    /// </summary>
    public void LoadData(Product product) {
      this.ViewState["ID"] = product.UniqueID;
      _product = product;
      PriceListCollection collection = product.PriceLists;
      if (collection != null && collection.Count > 0)
      {
        this._dgPriceLists.DataSource = collection;
        this._dgPriceLists.DataBind();
      }
      else
      {
        this._dgPriceLists.Visible = false;
        this._lblNoItems.Visible = true;
      }
    }
    
    /// <summary>
    /// Rights are checked on the Product type as a whole: no access hides the whole control, and no
    /// add right hides only the add button.
    /// </summary>
    private void HideControls(ICRMUser _user, BusinessObject _bo) {
      if (!mivilio.CRM.Web.utils.UserActions.CanAccess(_user, "Product"))
        this.Visible = false;
      else if(!mivilio.CRM.Web.utils.UserActions.CanAdd(_user, "Product"))
        this._btnAddPriceList.Visible = false;
    }
    
    /// <summary>
    /// Row checks are type-level: no view right hides the row, and no edit right hides both the
    /// edit link and the delete button.
    /// </summary>
    private void HideControls(ICRMUser _user, DataGridItem _item)
    {
      Control c = null;
      if (!mivilio.CRM.Web.utils.UserActions.CanView(_user, "Product", false))
        _item.Visible = false;
      if (!mivilio.CRM.Web.utils.UserActions.CanEdit(_user, "Product", false))
      {
        c = _item.FindControl("_hlkEditPriceList");
        if (c != null)
          c.Visible = false;
        c = _item.FindControl("_ibtDel");
        if (c != null)
          c.Visible = false;
      }
    }

    private void _btnAddPriceList_Click(object sender, System.EventArgs e) {
      Response.Redirect(ResolveUrl("~/tools/Product2PriceLists.aspx?productID="+ViewState["ID"]), true);
    }
    
    public void DeletePriceList_Command(Object sender, CommandEventArgs e) {
      try {
        // Removes only this product from the price list named by the command argument, then saves
        // the list; the price list itself remains. The redirect then shows the product page again.
        PriceList priceList = new PriceList(User, e.CommandArgument.ToString());
        priceList.Products.Remove((string)ViewState["ID"]);
        priceList.Save();
      }
      catch (Exception ex) {
        throw ex;
      }
      Response.Redirect(String.Format("~/viewproduct.aspx?id={0}", this.ViewState["ID"]));
    }

    private void _dgPriceList_ItemDataBound(object sender, DataGridItemEventArgs e)
    {
      if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
        HideControls((ICRMUser) ((alsaLixPage)Page).User, e.Item);
        PriceList priceList = e.Item.DataItem as PriceList;
        HyperLink editLink = (HyperLink) e.Item.FindControl("_hlkEditPriceList");
        editLink.NavigateUrl = String.Format("~/tools/EditProduct2PriceList.aspx?pricelistID={0}&productID={1}", priceList.UniqueID,ViewState["ID"]);
				ImageButton ibtDel = (ImageButton)e.Item.FindControl("_ibtDel");
        string deleteConfirmMessage;
        if (ibtDel != null)
        {
          // The resource text is a format string with {0} for the escaped price-list name and {1}
          // for the escaped product name. The result is placed unquoted inside
          // window.confirm(...), so the format string must supply the quotes.
          deleteConfirmMessage = String.Format(((alsaLixPage)Page).Resources.GetString("DeleteButton.ConfirmXFromY"),EncodeJsString(((IBusinessObject)e.Item.DataItem).DisplayName), EncodeJsString(Product.DisplayName));
          ibtDel.Attributes.Add("onclick", "return window.confirm("+deleteConfirmMessage+")");
          ibtDel.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_delete.gif");
        }
        Label priceLbl = e.Item.FindControl("_lblPrice") as Label;
        // The price shown is the one this price list holds for the product ID in view state.
        if(priceLbl != null)
          priceLbl.Text = priceList.GetProductPrice((string)ViewState["ID"]).ToString();
			}
      else if (e.Item.ItemType == ListItemType.Header)
      {
        // Ustaw nazwy kolumn
        TableCell th = null;
        CRMWebResourceManager res = (Page as alsaLixPage).Resources;
        th = e.Item.Cells[0];
        if (th != null) th.Text = "&nbsp;"+res.GetString("Header.Action");
        th = e.Item.Cells[1];
        if (th != null) th.Text = "&nbsp;"+res.GetString("Header.PriceList.Name");
        th = e.Item.Cells[2];
        if (th != null) th.Text = "&nbsp;"+res.GetString("Header.PriceList.Price");
      }
    }
    
    private static string EncodeJsString(string value) {
      if (value == null)
        return String.Empty;
      StringBuilder sb = new StringBuilder(value.Length);
      foreach (char ch in value) {
        switch (ch) {
          case '\\': sb.Append("\\\\"); break;
          case '\'': sb.Append("\\'"); break;
          case '"': sb.Append("\\\""); break;
          default:
            if (ch < 0x20 || ch == '<' || ch == '>' || ch == '&' || ch == '\u2028' || ch == '\u2029')
              sb.AppendFormat("\\u{0:x4}", (int)ch);
            else
              sb.Append(ch);
            break;
        }
      }
      return sb.ToString();
    }
    
    /// <summary>
    /// Reads the user from session state; the result is null when the session has no such entry.
    /// </summary>
    protected ICRMUser User {
      get {
        return ((ICRMUser) Session["ALSALIX_USER"]);
      }
    }
    
    /// <summary>
    /// Loads the product lazily from the ID in view state, so on a postback where LoadData was not
    /// called, the product is fetched again on first use.
    /// </summary>
    protected Product Product {
      get {
        if (_product == null)
          _product = new Product(User, (string)ViewState["ID"]);
        return _product;
      }
    }
  }
}
