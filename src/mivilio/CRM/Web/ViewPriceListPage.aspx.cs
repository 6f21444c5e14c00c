/*
 * Shows one price list read-only. On the first request it loads the list named by the id query
 * value, or the default list when no id is given. It fills the labels and the assigned-products
 * control, and records the list's UniqueID in view state. The Edit and Delete buttons post back
 * and read that stored ID, so the first-load step must run before either handler can act. Which
 * buttons stay visible depends on the user's Product rights and on whether the list is the default
 * one.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Summary description for ViewPriceList.
	/// </summary>
	public class ViewPriceListPage : alsaLixPage
	{		
		#region Web controls
        protected System.Web.UI.WebControls.Label _lblPriceListDetail;
        protected System.Web.UI.WebControls.Button _btnEdit;
        protected System.Web.UI.WebControls.Button _btnDelete;
        protected System.Web.UI.WebControls.Label lblName;
        protected System.Web.UI.WebControls.Label _lblName;
        protected System.Web.UI.WebControls.Label lblCreatedBy;
        protected System.Web.UI.WebControls.Label _lblCreatedBy;
        protected System.Web.UI.WebControls.Label _lblCreateDate;
        protected System.Web.UI.WebControls.Label lblModifiedBy;
        protected System.Web.UI.WebControls.Label _lblLastModifiedBy;
        protected System.Web.UI.WebControls.Label _lblLastModifiedDate;
        protected System.Web.UI.WebControls.Label lblDescription;
        protected System.Web.UI.WebControls.Label _lblPriceList;
        protected System.Web.UI.WebControls.Label _lblViewPriceList;
        protected System.Web.UI.WebControls.Label _lblDescription;
        protected mivilio.CRM.Web.UserControls.AssignedProducts _products;
		#endregion
 
		#region Page_Load event

		/// <summary>
		/// Runs on every request, but on postbacks only the authentication and access checks run;
		/// the loading block below is skipped.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect with only a URL ends the current response, so the code below does
			// not run for anonymous users.
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			// Check if current user can view Price List.
			UserActions.CheckCanAccess(User, "Product");

			if(!IsPostBack)
			{   
				PriceList pricelist = null ;
                // Without an id in the request, the default price list is shown instead.
                if(Request["id"] != null)
                    pricelist = new PriceList(User, Request["id"]);
                else
                    pricelist = PriceList.GetDefaultPriceList(User);

				// The ID is kept in view state because the button handlers run on postbacks, when
				// this block is skipped and no price list object is loaded.
				this.ViewState["ID"] = pricelist.UniqueID ;			
				// Check permissions
     			UserActions.CheckCanView(User, "Product" , false);
				// HideControls runs first; the default-list check below can only hide Delete
				// further and never shows a button again.
				HideControls(User , pricelist);
				// If Price List is Default, disable delete button
				if(pricelist.IsDefault)
					this._btnDelete.Visible = false;
      
				this._lblViewPriceList.Text = Server.HtmlEncode(pricelist.Name);
                this._lblName.Text = Server.HtmlEncode(pricelist.Name);
                this._lblDescription.Text = Server.HtmlEncode(pricelist.Description);
                if(pricelist.CreatedBy != null)
                    this._lblCreatedBy.Text = Server.HtmlEncode(pricelist.CreatedBy.Name);
                // A date equal to DateTime.MinValue counts as unset, so the label stays empty
                // rather than showing the minimum date.
                if(pricelist.CreateDate.CompareTo(System.DateTime.MinValue) > 0)
                    this._lblCreateDate.Text = pricelist.CreateDate.ToString();
                if(pricelist.UpdatedBy != null)
                    this._lblLastModifiedBy.Text = Server.HtmlEncode(pricelist.UpdatedBy.Name);
                if(pricelist.UpdateDate.CompareTo(System.DateTime.MinValue) > 0)
                    this._lblLastModifiedDate.Text = pricelist.UpdateDate.ToString();

                // The products control receives both the list's products and the list itself.
                _products.LoadData(pricelist.Products, pricelist);
            }
		}

		#endregion

		#region HideControls

		/// <summary>
		/// Hides Edit or Delete when the user lacks that right on the Product entity; it never
		/// makes a button visible.
		/// </summary>
		private void HideControls(ICRMUser _user, PriceList _pricelist)
		{
			if (!UserActions.CanEdit(_user, "Product", false))
				this._btnEdit.Visible = false;
			if (!UserActions.CanDelete(_user, "Product" , false))
				this._btnDelete.Visible = false;
		}

		#endregion	

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches the Load and button handlers before base.OnInit runs, so
		/// they are in place for the rest of the page life cycle.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		#endregion
		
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

		private void _btnDelete_Click(object sender, System.EventArgs e)
		{			
			// Removes the list whose ID was stored on the first request, then leaves through
			// goToLastPage, passing default.aspx.
			mivilio.CRM.Data.PriceList.Remove(User, (string) this.ViewState["ID"]) ;
			
			goToLastPage("~/default.aspx");
		}		

		private void _btnEdit_Click(object sender, System.EventArgs e)
		{			
			// Opens the edit page for the same list, passing the stored ID in the query string.
			Response.Redirect("addeditpricelist.aspx?id=" + this.ViewState["ID"]);
		}
    }
}
