/*
 * Creates or edits a price list, with all permission checks made against "Product" rights. On
 * first load with an "id" query value, the list is loaded, edit rights are checked, and its id is
 * stored in view state for Save and Cancel; without an id, add rights are required. Submit saves
 * the list, then either shows it or, when a "productID" query value is present, adds that product
 * if it is missing and opens the tool page for that product's entry.
 */
namespace mivilio.CRM.Web
{
	using System;
	using mivilio.CRM.Data;
	using mivilio.CRM.Data.Exceptions;
	using mivilio.CRM.Web.UI;
	using mivilio.CRM.Web.UI.Controls;
	using mivilio.CRM.Web.utils;

	/// <summary>
	///		Summary description for AddEditPriceListPage.
	/// </summary>	
	public class AddEditPriceListPage : alsaLixPage
	{
		protected System.Web.UI.WebControls.TextBox _txtDescription;
		protected System.Web.UI.WebControls.Button _btnSubmit;
		protected System.Web.UI.WebControls.Label _lblPriceListName;
		protected System.Web.UI.WebControls.TextBox _txtName;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldName;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected System.Web.UI.WebControls.Label _lblPriceList;
		protected System.Web.UI.WebControls.Label _lblPriceListInformation;
		protected System.Web.UI.WebControls.Label _lblName;
		protected System.Web.UI.WebControls.Label _lblDescriptionInformation;
		protected System.Web.UI.WebControls.Label _lblDescription;
	
		protected Error errControl;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");
			UserActions.CheckCanAccess(User, "Product");

			if (!IsPostBack)
			{
				PriceList pl = null;
				string id = Request["id"];
				if (id != null)
				{
					pl = new PriceList(User, id);
					// Editing an existing list requires edit rights; creating a new one requires
					// add rights instead.
					UserActions.CheckCanEdit(User, "Product", false);
					ViewState["ID"] = pl.UniqueID;
					_txtName.Text = pl.Name;
					_txtDescription.Text = pl.Description;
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

		private string Save()
		{
			ValidatePage(errControl);
			if (IsValid)
			{
				// The list is created empty and then loaded from the stored id when editing; with
				// no stored id, saving creates a new price list.
				PriceList pl = new PriceList(User);
				if(ViewState["ID"] != null)
					pl.Load(ViewState["ID"] as string);

				pl.Name = _txtName.Text.Trim();
				pl.Description = _txtDescription.Text;
				try
				{
					pl.Save();
				}
				catch(InvalidVersionException)
				{
					// On a version conflict, the message is shown with the current URL, and the
					// empty id makes the submit handler skip all redirects.
					errControl.Errors.Add(new ErrorMessage(string.Format(Resources.GetString("ErrorMessage.VersionAltered.Text"), Request.Url)));
					return string.Empty;
				}
				return pl.UniqueID;
			}
			return string.Empty;
		}

		private void _btnSubmit_Click(object sender, System.EventArgs e)
		{
			string plId = Save();
			if (plId.Length > 0)
			{
				// If productID is missing or empty, the user is taken straight to the saved list's
				// view page.
				if(Request["productID"] == null || Request["productID"] == string.Empty)
					Response.Redirect(@"viewpricelist.aspx?id=" + plId, true);
				else
				{
					PriceList pl = new PriceList(User, plId);
					//add product to pricelist
					if(pl.Products.FindProduct(Request["productID"]) < 0)
					{
						pl.Products.Add(Request["productID"]);
						pl.Save();
					}
					//redirect to edit page
					Response.Redirect(String.Format(@"~/tools/EditProduct2PriceList.aspx?pricelistID={0}&productID={1}", plId, Request["productID"]), true);
				}
			}
		}


		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel returns to the list's view page when editing, and to the list overview when
			// creating.
			if(ViewState["ID"] != null)
				goToLastPage("viewpricelist.aspx?id=" + (string)ViewState["ID"]);
			else
				goToLastPage("PriceLists.aspx");
		}
	}
}
