/*
 * Serves a form that creates a case, edits an existing one, or copies one when a clone query value
 * is present. On the first GET, Page_Load fills the drop-downs and the product list, then loads
 * the case named by the id query value into the controls. Unless the request is a clone, it keeps
 * that object in session through the Case property. On a Save postback, SaveCase either updates
 * that session object or builds a new Case, copies the control values into it and saves it. The
 * button handlers redirect only when SaveCase returns a non-empty ID, and Cancel uses the ID kept
 * in view state to choose where to return.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using mivilio.CRM.Data;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.Exceptions;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;


namespace mivilio.CRM.Web
{
	public class AddEditCasePage : mivilio.CRM.Web.UI.alsaLixPage
	{
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.Button _btnSaveAndNew;
		protected System.Web.UI.WebControls.Label _lblOwner;
		protected System.Web.UI.WebControls.DropDownList _ddlCaseTypes;
		protected System.Web.UI.WebControls.DropDownList _ddlCaseStatuses;
		protected System.Web.UI.WebControls.DropDownList _ddlPriority;
		protected System.Web.UI.WebControls.DropDownList _ddlCaseOrigin;
		protected System.Web.UI.WebControls.TextBox _txtDescription;
		protected System.Web.UI.WebControls.TextBox _txtSubject;
		protected System.Web.UI.WebControls.RequiredFieldValidator		_vldSubject;
		protected System.Web.UI.WebControls.DropDownList _ddlProduct;
		protected System.Web.UI.WebControls.TextBox _txtProductVersion;
		protected System.Web.UI.WebControls.TextBox _txtResolution;
		protected System.Web.UI.WebControls.TextBox _txtContact;
		protected System.Web.UI.WebControls.Label _lblCase;
		protected System.Web.UI.WebControls.Label _lblCaseName;
		/// <summary>
		/// Holds the unique ID of the linked contact; SaveCase treats a blank or whitespace-only
		/// value as no contact.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden _hdnctcID;
		protected System.Web.UI.WebControls.Label lblCaseOwner;
		protected System.Web.UI.WebControls.Label lblContactName;
		protected System.Web.UI.WebControls.Label lblType;
		protected System.Web.UI.WebControls.Label lblStatus;
		protected System.Web.UI.WebControls.Label lblPriority;
		protected System.Web.UI.WebControls.Label lblCaseOrigin;
		protected System.Web.UI.WebControls.Label lblProduct;
		protected System.Web.UI.WebControls.Label lblVersion;
		protected System.Web.UI.WebControls.Label lblSubject;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblResolution;
		protected System.Web.UI.WebControls.Label _lblInfoCaseInformation;
		protected System.Web.UI.WebControls.Label lblAdditionalInformation;
		protected System.Web.UI.WebControls.Label lblDescriptionInformation;

		// Control used to display errors
		protected mivilio.CRM.Web.UI.Controls.Error errControl;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect with one argument ends the response, so an unauthenticated user
			// never reaches the access checks below.
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");
		
						
			utils.UserActions.CheckCanAccess(User, "Case");
			if (!IsPostBack)
			{
				this._lblOwner.Text = User.Name;
				_lblCaseName.Text = Resources.GetString("AddEditCasePage.NewCase.Text");
				UIHelpers._LoadDDL(_ddlCaseStatuses, new CaseStatusValuesManager(User).GetValues());
				UIHelpers._LoadDDL(_ddlCaseTypes, new CaseTypeValuesManager(User).GetValues());

				UIHelpers._LoadDDL(_ddlPriority, new CasePriorityValuesManager(User).GetValues());
				UIHelpers._LoadDDL(_ddlCaseOrigin, new CaseOriginValuesManager(User).GetValues());

				// The first product item has an empty value, and SaveCase reads an empty selection
				// as no product. Only active products are listed, so a case linked to an inactive
				// product keeps this empty item selected.
				this._ddlProduct.Items.Add(new ListItem(NONE, ""));
				foreach(Product p in Product.Find(User))
					if (p.IsActive)
						this._ddlProduct.Items.Add(new ListItem(p.Name, p.UniqueID));

				// A contactID query value preselects a contact for a new case; when an id is also
				// given and the loaded case has a contact, that contact replaces it below.
				string ctcID = Request["contactID"];
				if (ctcID != null)
				{
					Contact ctc = new Contact(User, ctcID);
					_txtContact.Text = ctc.DisplayName;
					this._hdnctcID.Value = ctc.UniqueID;
				}
				// show save and new button depend on rights
				_btnSaveAndNew.Visible = UserActions.CanAdd(User, "Case");
				// Clears any object left in session under this id by an earlier visit, so that
				// only a non-clone edit below leaves one for SaveCase to update.
				this.Case = null;
				string id = Request["id"];

				if(id != null)
				{
					Case s = new Case(User, id);
					UserActions.CheckCanEdit(User, s);
					ViewState["ID"] = id;
					// if BO doesn't need cloning -> store it for BO update
					string clone = Request["clone"];
					// With a non-empty clone value, the loaded case only fills the form. Case
					// stays null, so SaveCase inserts a new case built from the copied values.
					if(clone == null || clone.Length == 0)
						this.Case = s;
					this._lblCaseName.Text = Server.HtmlEncode(s.DisplayName);
					this._lblOwner.Text = Server.HtmlEncode(s.Owner.Name);
				
					_txtSubject.Text = s.Subject;
					_txtDescription.Text = s.Description;
					_txtResolution.Text = s.Resolution;
					_txtProductVersion.Text = s.ProductVersion;
					// A stored value that is not in the list leaves the list's default selection,
					// and that selection is what SaveCase writes back.
					if((_ddlCaseStatuses.Items.FindByValue(s.Status) != null))
							_ddlCaseStatuses.SelectedValue = s.Status;

					if((_ddlCaseTypes.Items.FindByValue(s.Type) != null))
						_ddlCaseTypes.SelectedValue = s.Type;

				
					if((_ddlPriority.Items.FindByValue(s.Priority) != null))
						_ddlPriority.SelectedValue = s.Priority;
					if((_ddlCaseOrigin.Items.FindByValue(s.Origin) != null))
						_ddlCaseOrigin.SelectedValue = s.Origin;
				
					if(s.Product != null)
						if(_ddlProduct.Items.FindByValue(s.Product.UniqueID) != null)
							_ddlProduct.SelectedValue = s.Product.UniqueID;
									
					Contact c = s.Contact;
					if(c != null)
					{
						_txtContact.Text = c.DisplayName;
						this._hdnctcID.Value = c.UniqueID;
					}
					AddRecentVisitedBO(s.UniqueID, typeof(Case), s.Subject);
				}
				else
					UserActions.CheckCanAdd(User, "Case");
			}		
		}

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
			this._btnSave.Click += new System.EventHandler(this._btnSave_Click);
			this._btnSaveAndNew.Click += new System.EventHandler(this._btnSaveAndNew_Click);
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private string SaveCase()
		{
			//check the validity of the page itself
			ValidatePage(errControl);
			if (IsValid)
			{
				// A null session object, as for a new case, a clone or an expired session, makes
				// this save create a new case.
				Case s = this.Case;
				if(s == null)
					s = new Case(User);
				if(this._hdnctcID.Value.Trim().Length > 0)
				{
					// The contact object is replaced only when the hidden ID differs from the
					// current link, so an unchanged link keeps the loaded object.
					if(s.Contact == null || !s.Contact.UniqueID.Equals(this._hdnctcID.Value.Trim()))
						s.Contact = new Contact(User,this._hdnctcID.Value);
				}
				if(this._hdnctcID.Value.Trim().Length == 0)
					s.Contact = null;
				s.Subject = this._txtSubject.Text.Trim();				
				s.Description = this._txtDescription.Text;
				s.Resolution = this._txtResolution.Text;

				s.Status = this._ddlCaseStatuses.SelectedValue;
				s.Type = this._ddlCaseTypes.SelectedValue;
				s.Origin = this._ddlCaseOrigin.SelectedValue;
				s.Priority = this._ddlPriority.SelectedValue;
				s.ProductVersion = this._txtProductVersion.Text.Trim();
				
				if(this._ddlProduct.SelectedValue.Trim().Length > 0)
					if(s.Product == null || !s.Product.UniqueID.Equals(this._ddlProduct.SelectedValue.Trim()))
						s.Product = new Product(User, this._ddlProduct.SelectedValue);
				if(this._ddlProduct.SelectedValue.Trim().Length == 0)
					s.Product = null;				
				// On InvalidVersionException the error control shows the VersionAltered message,
				// filled with the case name label and the current URL. The empty return tells the
				// click handler to stay on the page.
				try
				{
					s.Save();
				}
				catch(InvalidVersionException)
				{
					this.errControl.ErrorMessage = 
						string.Format(Resources.GetString("ErrorMessage.VersionAltered.Text"), _lblCaseName.Text, Request.Url);
					return string.Empty;
				}
				AddRecentVisitedBO(s.UniqueID, typeof(Case), s.Subject);
				return s.UniqueID;
			}
			return string.Empty;
		}

		#region methods handling the BO

		private Case Case
		{
			get
			{
				// The key is the prefix plus the id query value, so id 42 gives OPENED_CASE42.
				// With no id the key is just OPENED_CASE, which every new-case form in the session
				// shares.
				return Session["OPENED_CASE" + Request["id"]] as Case;
			}
			set
			{
				Session["OPENED_CASE" + Request["id"]] = value;
			}
		}
		#endregion

		private void _btnSave_Click(object sender, System.EventArgs e)
		{
			string caseID = SaveCase();
			if (caseID.Length > 0)
				Response.Redirect("viewcase.aspx?id=" + caseID);
		}

		private void _btnSaveAndNew_Click(object sender, System.EventArgs e)
		{
			string caseID = SaveCase();
			// Passing false does not end the current response, unlike the one-argument redirect in
			// the Save handler.
			if (caseID.Length > 0)
				Response.Redirect("addeditcase.aspx", false);
		}

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			// ViewState ID is set whenever an id query value was loaded, clones included. A new
			// case therefore returns to the case list, and an edit or clone returns to the view
			// page of that id.
			if(this.ViewState["ID"] != null)
			{
				goToLastPage("viewcase.aspx?id=" + (string)this.ViewState["ID"]);
			}
			else
			{
				goToLastPage("cases.aspx");
			}
		}
	}
}
