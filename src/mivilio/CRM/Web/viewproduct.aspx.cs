/*
 * Shows one product, picked by the "id" query value, with an active flag, code, description,
 * attachments and its price lists. Page_Load checks sign-in, product access and the right to view
 * this record, hides the edit and delete buttons the user may not use, and builds the delete
 * confirmation. On the first request it loads the product, fills the page and keeps the id in
 * ViewState for the edit and delete handlers.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Web.UserControls;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Summary description for ViewProductPage.
	/// </summary>
	public class ViewProductPage : alsaLixPage
	{
		protected System.Web.UI.WebControls.Button _btnEdit;
		protected System.Web.UI.WebControls.Label _lblViewProduct;
		protected System.Web.UI.WebControls.Label _lblName;
		protected System.Web.UI.WebControls.Image _imgIsActive;
		protected System.Web.UI.WebControls.Label _lblCode;
		protected System.Web.UI.WebControls.Label _lblCreateDate;
		protected System.Web.UI.WebControls.Label _lblLastModifiedDate;
		protected System.Web.UI.WebControls.Label _lblCreatedBy;
		protected System.Web.UI.WebControls.Label _lblLastModifiedBy;
		protected System.Web.UI.WebControls.Label _lblDescription;
		protected System.Web.UI.WebControls.Label _lblContactName;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblCode;
		protected System.Web.UI.WebControls.Label lblIsActive;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Button _btnDelete;
		protected System.Web.UI.WebControls.Label lblModifiedBy;
		protected System.Web.UI.WebControls.Label lblCreatedBy;
		protected System.Web.UI.WebControls.Label _lblProductDetail;
		protected System.Web.UI.WebControls.Label _lblProduct;
		protected System.Web.UI.WebControls.Label _lblPriceList;
		protected System.Web.UI.WebControls.Label _lblViewPriceList;
		protected System.Web.UI.WebControls.Label _lblPriceListDetail;
		protected AssignedDocuments _assignedDocuments;
		protected PriceListsControl _pricelists;
		/// <summary>
		/// Runs on every request. The rights checks and button setup happen on postbacks too, while
		/// the fields are filled only on the first request.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// With only a URL, Response.Redirect ends the response, so an anonymous request stops
			// here.
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			UserActions.CheckCanAccess(User, "Product");

			if (Request["id"] != null)
			{
				Product product = new Product(User,Request["id"]);
				UserActions.CheckCanView(User, product);

				//hide the controls
				HideControls(User, product);

				// JavaScriptStringEncode escapes the name without adding quotes, so the resource
				// text must make the result a valid JavaScript string. A false result from confirm
				// stops the postback, so _btnDelete_Click does not run.
				string alertScript = Resources.GetString("DeleteButton.Confirm").Replace("{0}",HttpUtility.JavaScriptStringEncode(product.DisplayName));
				_btnDelete.Attributes.Add("onclick","return window.confirm(" + alertScript + ")");
			}
			// Button postbacks redirect away, so the labels only need filling on the first
			// request.
			if (!IsPostBack)
			{
				string _productID = Request["id"];
				if (_productID != null)
				{
					// The edit and delete handlers read the id from ViewState on postback.
					ViewState["ID"] = _productID;
					Product _product = new Product(User,_productID);

					//details info
					_lblViewProduct.Text = Server.HtmlEncode(_product.Name);
					_lblName.Text = Server.HtmlEncode(_product.Name);
					// The image appears only for active products; an inactive product shows
					// nothing in that place.
					_imgIsActive.Visible = _product.IsActive;
					_lblCode.Text = Server.HtmlEncode(_product.Code);
					// Encoding first keeps the description's own markup literal; only the added
					// <br> tags render as line breaks.
					_lblDescription.Text = Server.HtmlEncode(_product.Description).Replace("\n","<br>");
					_lblLastModifiedDate.Text = _product.UpdateDate.ToString();
					_lblCreateDate.Text = _product.CreateDate.ToString();
					_lblCreatedBy.Text = Server.HtmlEncode(_product.CreatedBy.Name);
					_lblLastModifiedBy.Text = Server.HtmlEncode(_product.UpdatedBy.Name);

					//Attachments
					_assignedDocuments.LoadData(_product.Attachments,_product);

					//Prices
					_pricelists.LoadData(_product);

					// Adds the product to the base page's recent list, keyed by id and type, which
					// the delete handler later removes.
					AddRecentVisitedBO(_product.UniqueID,typeof(Product),_product.Name);
				}
				else
					throw new Exception("You should specify an product ID!");
			}
		}
		/// <summary>
		/// Only hides buttons when a check fails; it never sets Visible to true.
		/// </summary>
		private void HideControls(ICRMUser _user, Product _product) 
		{
			if (!UserActions.CanEdit(_user, _product))
				_btnEdit.Visible = false;
			if (!UserActions.CanDelete(_user, _product))
				_btnDelete.Visible = false;
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Attaches the click handlers and Page_Load on every request, before the base Init runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this._btnEdit.Click += new System.EventHandler(this._btnEdit_Click);
			this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void _btnEdit_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("addeditproduct.aspx?id=" + (string)ViewState["ID"]);
		}

		private void _btnDelete_Click(object sender, System.EventArgs e)
		{
			// The product is removed, its recent-list entry is dropped so no link points to the
			// deleted record, and the browser returns to the product list.
			Product.Remove(User, (string)ViewState["ID"]);
			RemoveRecentVisitedBO((string)ViewState["ID"],typeof(Product));
			Response.Redirect("products.aspx");
		}
	}
}
