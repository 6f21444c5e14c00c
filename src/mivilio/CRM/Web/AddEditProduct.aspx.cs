/*
 * Backs a form that creates or edits a product. A product loaded by "id" on the first request is
 * kept in session under a key built from that id. On submit, it is updated from the form and
 * saved; when the session holds none, a new product is created. A version conflict keeps the user
 * on the form with a message; success redirects to the product's view page.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Data.Exceptions;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.utils;



namespace mivilio.CRM.Web
{
	public class AddEditProductPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		protected System.Web.UI.WebControls.TextBox _txtName;
		protected System.Web.UI.WebControls.TextBox _txtCode;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldName;
		protected System.Web.UI.WebControls.CheckBox _chkIsActive;
		protected System.Web.UI.WebControls.TextBox _txtDescription;
		protected System.Web.UI.WebControls.Button _btnSubmit;
		protected System.Web.UI.WebControls.Label _lblProducts;
		protected System.Web.UI.WebControls.Label _lblProductName;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label lblIsActive;
		protected System.Web.UI.WebControls.Label lblCode;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblDescriptionInformation;
		protected System.Web.UI.WebControls.Label lblProductInformation;
     protected Error errControl;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			if( !User.Identity.IsAuthenticated ) Response.Redirect( "./user/logon.aspx" );

         UserActions.CheckCanAccess(User, "Product");

			if(!IsPostBack)
			{
				_lblProductName.Text = Resources.GetString( "AddEditProductPage.NewProduct.Text" );
				// Clears any product left in session under this id by an earlier visit; it is set
				// again only when an id is given.
				Product = null;

				string id = Request[ "id" ];
                    
				if( id!=null)
				{
					Product product = new Product(User, id);
					// Kept in session so the submit handler updates this same object instead of
					// creating one.
					Product = product;
					// Cancel reads this to return to the product's view page.
					ViewState["ID"] = id;

               UserActions.CheckCanEdit(User, product);

					_lblProductName.Text = Server.HtmlEncode( product.DisplayName );
					_txtName.Text = product.Name;
					_chkIsActive.Checked = product.IsActive;
					_txtCode.Text = product.Code;
					_txtDescription.Text = product.Description;

					AddRecentVisitedBO( product.UniqueID, typeof( Product ), product.Name );
				}
            else
               UserActions.CheckCanAdd(User, "Product");	
			}
		}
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

		/// <summary>
		/// Validates, copies the form onto the session product or a new one, then saves and
		/// redirects to the view page.
		/// </summary>
		private void _btnSubmit_Click(object sender, System.EventArgs e)
		{
			ValidatePage(errControl);

			if(Page.IsValid)
			{
				Product product = Product;
				if( product == null ) product = new Product(User);

				product.Name = _txtName.Text.Trim();
				product.IsActive = _chkIsActive.Checked;
				product.Code = _txtCode.Text.Trim();
				product.Description = _txtDescription.Text;

				try
				{
					product.Save();
				}
				catch( InvalidVersionException )
				{
					errControl.ErrorMessage = 
						String.Format( Resources.GetString( "ErrorMessage.VersionAltered.Text" ), 
						_txtName.Text,
						this.Request.Url );

					// Returning here skips the redirect, so the form re-renders with the error
					// message.
					return;
				}

            AddRecentVisitedBO( product.UniqueID, typeof( Product ), product.Name );

				Response.Redirect("viewproduct.aspx?id=" + product.UniqueID);
			}
		}

		/// <summary>
		/// The session key joins "OPENED_PRODUCT" with the current "id" query value, so forms for
		/// different products keep separate entries; with no id, the key is just "OPENED_PRODUCT".
		/// </summary>
		private Product Product
		{
			get
			{ 
				return this.Session["OPENED_PRODUCT" + Request["id"]] as Product;
			}

			set
			{
				this.Session["OPENED_PRODUCT" + Request["id"]] = value;
			}
		}

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			// Editing returns to the product's view page; adding falls back to the product list.
			if(this.ViewState["ID"]!=null)
				goToLastPage("viewproduct.aspx?id=" + (string)this.ViewState["ID"]);
			else
				goToLastPage("products.aspx");
		}
	}
}
