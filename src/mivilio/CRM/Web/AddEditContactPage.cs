/*
 * Serves a form that creates, edits or copies a contact, using the same flow as the case form. On
 * the first GET, Page_Load fills the salutation and lead-source lists and loads the contact named
 * by the id query value into the controls. Unless a clone value is given, that Contact is kept in
 * session through the Contact property, and SaveContact later updates it instead of creating a new
 * one. The links to an account and to a reporting contact travel as unique IDs in hidden fields,
 * which SaveContact turns back into objects. The save handlers redirect only when SaveContact
 * returns a non-empty ID.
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
	public class AddEditContactPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		// Control used to display errors
		protected mivilio.CRM.Web.UI.Controls.Error errControl;

		protected System.Web.UI.WebControls.ImageButton linkEdit;
		protected System.Web.UI.WebControls.Label lbStatus;
		protected System.Web.UI.WebControls.Label lbName;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Label lblMailingState;
		protected System.Web.UI.WebControls.Label _lblContact;
		protected System.Web.UI.WebControls.Label _lblContactName;
		protected System.Web.UI.WebControls.Label _lblContactInformation;
		protected System.Web.UI.WebControls.Label lblContactOwner;
		protected System.Web.UI.WebControls.Label _lblOwner;
		protected System.Web.UI.WebControls.Label lblPhone;
		protected System.Web.UI.WebControls.TextBox _txtPhone;
		protected System.Web.UI.WebControls.Label lblFirstName;
		protected System.Web.UI.WebControls.DropDownList _ddlSalutation;
		protected System.Web.UI.WebControls.TextBox _txtFirstName;
		protected System.Web.UI.WebControls.Label lblHomePhone;
		protected System.Web.UI.WebControls.TextBox _txtHomePhone;
		protected System.Web.UI.WebControls.Label lblLastName;
		protected System.Web.UI.WebControls.TextBox _txtLastName;
		protected System.Web.UI.WebControls.RequiredFieldValidator		_vldLastName;
		protected System.Web.UI.WebControls.Label lblMobile;
		protected System.Web.UI.WebControls.TextBox _txtMobile;
		protected System.Web.UI.WebControls.Label lblAccount;
		protected System.Web.UI.WebControls.TextBox _txtAccount;
		protected System.Web.UI.WebControls.Label lblFax;
		protected System.Web.UI.WebControls.TextBox _txtFax;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.TextBox _txtTitle;
		protected System.Web.UI.WebControls.Label lblEmail;
		protected System.Web.UI.WebControls.TextBox _txtEmail;
		protected System.Web.UI.WebControls.Label lblDepartment;
		protected System.Web.UI.WebControls.TextBox _txtDepartment;
		protected System.Web.UI.WebControls.Label lblAssistant;
		protected System.Web.UI.WebControls.TextBox _txtAssistant;
		protected System.Web.UI.WebControls.Label lblBirthdate;
		protected mivilio.CRM.Web.UI.Controls.DatePicker _Birthdate;
		protected System.Web.UI.WebControls.Label lblAsstPhone;
		protected System.Web.UI.WebControls.TextBox _txtAssistantPhone;
		protected System.Web.UI.WebControls.Label lblReportsTo;
		protected System.Web.UI.WebControls.TextBox _txtReportsTo;
		protected System.Web.UI.WebControls.Label lblEmailOptOut;
		protected System.Web.UI.WebControls.CheckBox _chkEmailOptOut;
		protected System.Web.UI.WebControls.Label lblLeadSource;
		protected System.Web.UI.WebControls.DropDownList ddlLeadSource;
		protected System.Web.UI.WebControls.Label lblDoNotCall;
		protected System.Web.UI.WebControls.CheckBox _chkPhoneCallOptOut;
		protected System.Web.UI.WebControls.Label lblMailingStreet;
		protected System.Web.UI.WebControls.TextBox _txtMailingStreet;
		protected System.Web.UI.WebControls.Label lblOtherStreet;
		protected System.Web.UI.WebControls.TextBox _txtOtherStreet;
		protected System.Web.UI.WebControls.Label lblMailingCity;
		protected System.Web.UI.WebControls.TextBox _txtMailingCity;
		protected System.Web.UI.WebControls.Label lblOtherCity;
		protected System.Web.UI.WebControls.TextBox _txtOtherCity;
		protected System.Web.UI.WebControls.TextBox _txtMailingState;
		protected System.Web.UI.WebControls.Label lblOtherState;
		protected System.Web.UI.WebControls.TextBox _txtOtherState;
		protected System.Web.UI.WebControls.Label lblMailingZip;
		protected System.Web.UI.WebControls.TextBox _txtMailingPostcode;
		protected System.Web.UI.WebControls.Label lblOtherZip;
		protected System.Web.UI.WebControls.TextBox _txtOtherPostcode;
		protected System.Web.UI.WebControls.Label lblMailingCountry;
		protected System.Web.UI.WebControls.TextBox _txtMailingCountry;
		protected System.Web.UI.WebControls.Label lblOtherCountry;
		protected System.Web.UI.WebControls.TextBox _txtOtherCountry;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.TextBox _txtDescription;
		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.Button _btnSaveAndNew;
		protected System.Web.UI.WebControls.Button _btnCancel;	
		/// <summary>
		/// Unique ID of the linked account, filled from the accid query value or from the loaded
		/// contact. A blank value clears the account on save.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden _hdnaccID;
		/// <summary>
		/// Unique ID of the contact this one reports to. A blank or whitespace-only value clears
		/// the link on save.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden _hdnreptoID;
		protected System.Web.UI.WebControls.HyperLink hlCopyAddress;
		protected System.Web.UI.WebControls.Label lblAddressInformation;
		protected System.Web.UI.WebControls.Label lblDescriptionInformation;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The one-argument redirect ends the response, so the access check and form loading
			// never run for an anonymous user.
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");
				
			utils.UserActions.CheckCanAccess(User, "Contact");
			if (!IsPostBack)
			{
				_lblContactName.Text = Resources.GetString("AddEditContactPage.NewContact.Text");
				// An accid query value presets the account for a new contact. For an existing
				// contact that has an account, the loaded account overwrites it below.
				string accID = Request["accid"];
				if(accID != null)
					_hdnaccID.Value = accID;	
				
				UIHelpers._LoadDDL(ddlLeadSource, new LeadSourceValuesManager(User).GetValues());
				UIHelpers._LoadDDL(_ddlSalutation, new SalutationsValuesManager(User).GetValues());
				this._lblOwner.Text = User.Name;
				// show save and new button depend on rights
				_btnSaveAndNew.Visible = UserActions.CanAdd(User, "Contact");
				// Drops any object stored under this id by an earlier visit. Only a non-clone edit
				// below puts one back for SaveContact to update.
				this.Contact = null;
				string id = Request["id"];
				if(id != null)
				{
					Contact ctc = new Contact(User, id);
					// The id is kept in view state so that Cancel can return to this contact's
					// view page after postbacks.
					ViewState["ID"] = id;
					UserActions.CheckCanEdit(User, ctc);
					// if BO doesn't need cloning -> store it for BO update
					string clone = Request["clone"];
					// With a non-empty clone value the loaded contact only fills the form. Contact
					// stays null, so saving creates a new record from these values.
					if(clone == null || clone.Length == 0)
						this.Contact = ctc;
					this._lblContactName.Text = Server.HtmlEncode(ctc.Name);
					this._lblOwner.Text = Server.HtmlEncode(ctc.Owner.Name);
				
					// A salutation that is missing from the list leaves the default item selected,
					// and SaveContact writes that item back.
					if((_ddlSalutation.Items.FindByValue(ctc.Salutation) != null))
						_ddlSalutation.SelectedValue = ctc.Salutation;
					_txtFirstName.Text = ctc.FirstName;
					_txtLastName.Text = ctc.LastName;
					_txtTitle.Text = ctc.Position;
					_txtDepartment.Text = ctc.Department;
					// MinValue marks an unset birthdate, so the picker is left empty in that case.
					if(ctc.Birthdate != DateTime.MinValue)
						this._Birthdate.SelectedDate = ctc.Birthdate;
					_txtEmail.Text = ctc.Email;
					_txtPhone.Text = ctc.Phone;
					_txtMobile.Text = ctc.Handy;
					_txtFax.Text = ctc.Fax;
					_txtMailingStreet.Text = ctc.Address;
					_txtMailingCity.Text = ctc.City;
					_txtMailingState.Text = ctc.State;
					_txtMailingPostcode.Text = ctc.Postcode;
					_txtMailingCountry.Text = ctc.Country;
					_txtOtherStreet.Text = ctc.SecondAddress;
					_txtOtherCity.Text = ctc.SecondCity;
					_txtOtherState.Text = ctc.SecondState;
					_txtOtherPostcode.Text = ctc.SecondPostcode;
					_txtOtherCountry.Text = ctc.SecondCountry;
					// The record stores acceptance while the form shows opt-outs, so each checkbox
					// holds the negation, and SaveContact negates it back.
					_chkEmailOptOut.Checked = !(ctc.AcceptsEmail);
					_chkPhoneCallOptOut.Checked = !(ctc.AcceptsPhoneCall);
					_txtDescription.Text = ctc.Description;
					_txtAssistant.Text = ctc.Assistant;
					_txtAssistantPhone.Text = ctc.AssistantPhone;
					_txtHomePhone.Text = ctc.HomePhone;
					if((ddlLeadSource.Items.FindByValue(ctc.LeadSource) != null))
						ddlLeadSource.SelectedValue = ctc.LeadSource;
					Account acc = ctc.Account;

					if(acc != null)
					{
						_txtAccount.Text = acc.Name;
						this._hdnaccID.Value = acc.UniqueID;
					}
					Contact repto = ctc.ReportsTo;
					if (repto != null)
					{
						_txtReportsTo.Text = repto.DisplayName;
						this._hdnreptoID.Value = repto.UniqueID;
					}
					AddRecentVisitedBO(ctc.UniqueID, typeof(Contact), ctc.Name);
				}
				else
					UserActions.CheckCanAdd(User, "Contact");

				// Runs after the branch above for both new and existing contacts, so any non-empty
				// hidden account ID, from accid or from the loaded contact, gets its account name
				// shown.
				if(this._hdnaccID.Value.Trim().Length > 0)
				{
					Account a = new Account(User, this._hdnaccID.Value);
					_txtAccount.Text = a.Name;
				}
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

		private string SaveContact()
		{
			//check the validity of the page itself
			ValidatePage(errControl);
			if (IsValid)
			{
				// A null session object, as for a new contact, a clone or an expired session,
				// leads to a new Contact being created and saved.
				Contact c = this.Contact;
				if(c == null)
					c = new Contact(User);
				if(this._hdnaccID.Value.Trim().Length > 0)
				{
					// The account object is replaced only when the trimmed hidden ID differs from
					// the current one, so an unchanged link keeps the loaded object.
					if(c.Account == null || !c.Account.UniqueID.Equals(this._hdnaccID.Value.Trim()))
						c.Account = new Account(User, this._hdnaccID.Value);
				}
				if(this._hdnaccID.Value.Trim().Length == 0)
					c.Account = null;
				c.Salutation = _ddlSalutation.SelectedValue;
				c.FirstName = _txtFirstName.Text.Trim();
				c.LastName = _txtLastName.Text.Trim();
				c.Position = _txtTitle.Text.Trim();
				// A MinValue date from the picker is not copied, so the stored birthdate stays as
				// it was.
				if(this._Birthdate.SelectedDate != DateTime.MinValue)
					c.Birthdate = this._Birthdate.SelectedDate;
				c.Email = _txtEmail.Text.Trim();
				c.Phone = _txtPhone.Text.Trim();
				c.Handy = _txtMobile.Text.Trim();
				c.Fax = _txtFax.Text.Trim();
				// The trimmed street is cut to the text box's MaxLength. With MaxLength 5, "  Main
				// Street " trims to "Main Street" (11 characters), and Math.Min(5, 11) keeps the
				// first 5 characters, "Main ".
				if (this._txtMailingStreet.Text != null)
					c.Address = _txtMailingStreet.Text.Trim()
                        .Substring(
                            0, 
                            Math.Min(
                                _txtMailingStreet.MaxLength, 
                                _txtMailingStreet.Text.Trim().Length));
				else 
					c.Address = null;
				c.City = _txtMailingCity.Text.Trim();
				c.State = _txtMailingState.Text.Trim();
				c.Postcode = _txtMailingPostcode.Text.Trim();
				c.Country = _txtMailingCountry.Text.Trim();
				// Uses the same trim-and-cut rule as the mailing street, limited by this text
				// box's own MaxLength.
				if (this._txtOtherStreet.Text != null)
					c.SecondAddress = _txtOtherStreet.Text.Trim()
                        .Substring(0, Math.Min(_txtOtherStreet.MaxLength, _txtOtherStreet.Text.Trim().Length));
				else 
					c.SecondAddress = null;
				c.SecondCity = _txtOtherCity.Text.Trim();
				c.SecondState = _txtOtherState.Text.Trim();
				c.SecondPostcode = _txtOtherPostcode.Text.Trim();
				c.SecondCountry = _txtOtherCountry.Text.Trim();
				c.AcceptsEmail = !(_chkEmailOptOut.Checked);
				c.AcceptsPhoneCall = !(_chkPhoneCallOptOut.Checked);
				c.Description = _txtDescription.Text;
				c.Department = _txtDepartment.Text.Trim();
				// The reports-to object is rebuilt only when the hidden ID is non-empty and
				// differs by string equality from the current link's ID.
				if(_hdnreptoID.Value.Length > 0)
					if(c.ReportsTo == null || c.ReportsTo.UniqueID != _hdnreptoID.Value)
						c.ReportsTo= new Contact(User, _hdnreptoID.Value);
				if(_hdnreptoID.Value.Trim().Length == 0)
					c.ReportsTo = null;
				c.Assistant = _txtAssistant.Text.Trim();
				c.AssistantPhone = _txtAssistantPhone.Text.Trim();
				c.HomePhone = _txtHomePhone.Text.Trim();
				c.LeadSource = ddlLeadSource.SelectedValue;

				try
				{
					c.Save();
				}
				catch(InvalidVersionException)
				{
					// The message names the contact by its trimmed first and last names joined
					// with a space, so "Ann" and "Lee" give "Ann Lee", followed by the current
					// URL. The empty return keeps the user on the form.
					this.errControl.ErrorMessage = 
						string.Format(Resources.GetString("ErrorMessage.VersionAltered.Text"), 
						_txtFirstName.Text.Trim() + ' ' + _txtLastName.Text.Trim(), Request.Url);
					return string.Empty;
				}
				AddRecentVisitedBO(c.UniqueID, typeof(Contact), c.Name);
			
				return c.UniqueID;
			}
			return string.Empty;
		}

		#region methods handling the BO

		private Contact Contact
		{
			get
			{
				// The session key is the prefix plus the id query value, so id 7 gives
				// OPENED_CONTACT7. Without an id, all new-contact forms in a session share the
				// bare prefix.
				return Session["OPENED_CONTACT" + Request["id"]] as Contact;
			}
			set
			{
				Session["OPENED_CONTACT" + Request["id"]] = value;
			}
		}
		#endregion

		private void _btnSave_Click(object sender, System.EventArgs e)
		{
			string ctcId = SaveContact();
			if (ctcId.Length > 0)
				Response.Redirect("viewcontact.aspx?id=" + Server.UrlEncode(ctcId));
		}

		private void _btnSaveAndNew_Click(object sender, System.EventArgs e)
		{
			string ctcId = SaveContact();
			// Passing false does not end the current response, unlike the one-argument redirect
			// used by Save.
			if (ctcId.Length > 0)
				Response.Redirect("addeditcontact.aspx", false);
		}

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			// ViewState ID exists only when an id query value was loaded, so cancelling a new
			// contact returns to the contact list.
			if(this.ViewState["ID"] != null)
			{
				goToLastPage("viewcontact.aspx?id=" + (string)this.ViewState["ID"]);
			}
			else
			{
				goToLastPage("contacts.aspx");
			}
		}
	}
}
