/*
 * Runs the add/edit form for a CRM account: the first request checks access, fills the drop-down
 * lists and, when the query string carries an id, loads that account into the fields and keeps it
 * in session. On postback the Save and Save-and-New buttons call SaveAccount, which copies every
 * field back onto the session account, or onto a new one, and saves it. SaveAccount returns the
 * saved UniqueID, or an empty string on failure, and the handlers redirect only on a non-empty id.
 * Cancel picks its fallback page from whether an account is open.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Security;
using Utils = mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web {
	public class AddEditAccountPage : UI.alsaLixPage {
		protected Label _lblAccountName;
		protected Label _lblOwner;
		protected ImageButton linkEdit;
		protected Label lbStatus;
		protected TextBox _txtBillingStreet;
		protected TextBox _txtBillingCity;
		protected TextBox _txtBillingPostcode;
		protected TextBox _txtBillingState;
		protected TextBox _txtBillingCountry;
		protected TextBox _txtShippingStreet;
		protected TextBox _txtShippingCity;
		protected TextBox _txtShippingState;
		protected TextBox _txtShippingPostcode;
		protected TextBox _txtShippingCountry;
		protected TextBox _txtPhone;
		protected TextBox _txtFax;
		protected TextBox _txtDescription;
		protected Button _btnCancel;
		protected DropDownList _ddlAccountType;
		protected DropDownList _ddlIndustry;
		protected TextBox _txtParentAccount;
		/// <summary>
		/// Holds the UniqueID of the chosen parent account; SaveAccount reads this, not the parent
		/// name text box.
		/// </summary>
		protected HtmlInputHidden _hdnprnaccID;
		protected TextBox _txtAccountCode;
		protected TextBox _txtName;
		protected TextBox _txtWebPage;
		protected TextBox _txtAnnualRevenue;
		protected TextBox _txtNoOfEmployees;
		protected TextBox _txtSICCode;
		protected RequiredFieldValidator _vldAccountName;
		protected Button _btnSave;
		protected Label _lblAccount;
		protected Button _btnSaveAndNew;
		protected UI.Controls.Error errControl;
		protected DropDownList ddlOwnership;
		protected Label lblInfoAccountInformation;
		protected Label lblInfoAccountOwner;
		protected Label lblInfoRating;
		protected Label lblInfoAccountName;
		protected Label lblInfoPhone;
		protected Label lblInfoParentAccount;
		protected Label lblInfoFax;
		protected Label lblInfoAccountCode;
		protected Label lblInfoWebSite;
		protected Label lblInfoType;
		protected Label lblInfoAnnualRevenue;
		protected CompareValidator vldAnnualRevenue;
		protected Label lblInfoIndustry;
		protected Label lblInfoNoOfEmployees;
		protected CompareValidator vldNoOfEmployees;
		protected Label lblInfoOwnership;
		protected Label lblInfoSicCode;
		protected Label lblInfoAddressInformation;
		protected Label lblInfoBillingStreet;
		protected Label lblInfoShippingStreet;
		protected Label lblInfoBillingCity;
		protected Label lblInfoShippingCity;
		protected Label lblInfoBillingState;
		protected Label lblInfoShippingState;
		protected Label lblInfoBillingZipCode;
		protected Label lblInfoShippingZipCode;
		protected Label lblInfoBillingCountry;
		protected Label lblInfoShippingCountry;
		protected Label lblInfoDescriptionInformation;
		protected Label lblInfoDescription;
		protected HyperLink hlCopyAddress;
		protected DropDownList ddlRating;

		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e) {
			// Response.Redirect ends the response by default, so an anonymous request never
			// reaches the checks below.
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			Utils.UserActions.CheckCanAccess(User,"Account");

			if(!IsPostBack) {
				_lblAccountName.Text = Resources.GetString("AddEditAccountPage.NewAccount.Text");

				UIHelpers._LoadDDL(_ddlAccountType,new AccountTypeValuesManager(User).GetValues());
				UIHelpers._LoadDDL(_ddlIndustry,new IndustryValuesManager(User).GetValues());
				UIHelpers._LoadDDL(ddlOwnership,new AccountOwnershipValuesManager(User).GetValues());
				UIHelpers._LoadDDL(ddlRating,new RatingValuesManager(User).GetValues());

				_lblOwner.Text = User.Name;

				// Save-and-New is shown only to users allowed to add accounts, even when the page
				// is editing an existing one.
				_btnSaveAndNew.Visible = Utils.UserActions.CanAdd(User,"Account");

				// Clears this id's session slot first, so a stale account from an earlier visit is
				// not saved again as the edited one.
				Account = null;

				string id = Request["id"];
				// A present id means edit mode and the edit check runs; with no id the add check
				// runs instead.
				if(id != null) {
					Account acc = new Account(User,id);
					Account = acc;
					Utils.UserActions.CheckCanEdit(User,acc);

					_lblAccountName.Text = Server.HtmlEncode(acc.Name);
					_lblOwner.Text = acc.Owner.Name;
					
					_txtName.Text = acc.Name;
					_txtAccountCode.Text = acc.Code;
					_txtWebPage.Text = acc.WebPage;
					_txtBillingStreet.Text = acc.Address;
					_txtBillingCity.Text = acc.City;
					_txtBillingState.Text = acc.State;
					_txtBillingPostcode.Text = acc.Postcode;
					_txtBillingCountry.Text = acc.Country;
					_txtShippingStreet.Text = acc.SecondAddress;
					_txtShippingCity.Text = acc.SecondCity;
					_txtShippingState.Text = acc.SecondState;
					_txtShippingPostcode.Text = acc.SecondPostcode;
					_txtShippingCountry.Text = acc.SecondCountry;
					_txtPhone.Text = acc.Phone;
					_txtFax.Text = acc.Fax;
					_txtSICCode.Text = acc.SICCode;
					_txtDescription.Text = acc.Description;
					// Int32.MinValue marks "no value": SaveAccount writes it for a blank field,
					// and here it is shown as blank rather than as -2147483648.
					if(acc.NoOfEmployees != Int32.MinValue)
						_txtNoOfEmployees.Text = acc.NoOfEmployees.ToString();
					if(acc.AnnualRevenue != Int32.MinValue)
						_txtAnnualRevenue.Text = acc.AnnualRevenue.ToString();
					// A value is selected only if the list contains it, because setting
					// SelectedValue to a value absent from the list throws.
					if(ddlOwnership.Items.FindByValue(acc.Ownership) != null)
						ddlOwnership.SelectedValue = acc.Ownership;
					if(ddlRating.Items.FindByValue(acc.Rating) != null)
						ddlRating.SelectedValue = acc.Rating;
					if(_ddlAccountType.Items.FindByValue(acc.Type) != null)
						_ddlAccountType.SelectedValue = acc.Type;
					if(_ddlIndustry.Items.FindByValue(acc.Industry) != null)
						_ddlIndustry.SelectedValue = acc.Industry;
					// The parent is shown by name, while its UniqueID goes to the hidden field
					// that SaveAccount reads.
					Account prntAcc = acc.Parent;
					if(prntAcc != null) {
						_txtParentAccount.Text = prntAcc.Name;
						_hdnprnaccID.Value = prntAcc.UniqueID;
					}
					AddRecentVisitedBO(acc.UniqueID,typeof(Account),acc.Name);
				}
				else
					Utils.UserActions.CheckCanAdd(User,"Account");
			}
		}		
		#endregion
		#region On Init
		override protected void OnInit(EventArgs e) {

			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this._btnSave.Click += new System.EventHandler(this._btnSave_Click);
			this._btnSaveAndNew.Click += new System.EventHandler(this._btnSaveAndNew_Click);
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		#region SaveAccount
		/// <summary>
		/// Returns the saved account's UniqueID, or an empty string when validation fails or Save
		/// raises one of the three handled exceptions; the click handlers use the empty string to
		/// stay on the page with the error shown. On postback the account comes from session, so a
		/// new Account is created only when no id was loaded.
		/// </summary>
		private string SaveAccount() {
			ValidatePage(errControl);

			if(IsValid) {
				Account acc = Account;
				if(acc == null)
					acc = new Account(User);
				
				acc.Name = _txtName.Text.Trim();
				// A non-blank hidden id can set the parent to an Account built from that id; a
				// blank one clears the parent.
				if(_hdnprnaccID.Value.Trim().Length > 0) {
					if(acc.Parent == null ||!acc.Parent.UniqueID.Equals(_hdnprnaccID.Value.Trim()) ||!acc.UniqueID.Equals(_hdnprnaccID.Value.Trim()))					
						acc.Parent = new Account(User, _hdnprnaccID.Value);
				}
				else
					acc.Parent = null;
				acc.Code = _txtAccountCode.Text.Trim();
				acc.WebPage = _txtWebPage.Text.Trim();
				// Runs only after IsValid; a blank field stores int.MinValue, the same "no value"
				// marker Page_Load checks.
				if(_txtNoOfEmployees.Text.Trim().Length > 0)
					acc.NoOfEmployees = int.Parse(_txtNoOfEmployees.Text.Trim());
				else
					acc.NoOfEmployees = int.MinValue;
				acc.Address = _txtBillingStreet.Text.Trim();
				acc.City = _txtBillingCity.Text.Trim();
				acc.State = _txtBillingState.Text.Trim();
				acc.Postcode = _txtBillingPostcode.Text.Trim();
				acc.Country = _txtBillingCountry.Text.Trim();
				acc.SecondAddress = _txtShippingStreet.Text.Trim();
				acc.SecondCity = _txtShippingCity.Text.Trim();
				acc.SecondState = _txtShippingState.Text.Trim();
				acc.SecondPostcode = _txtShippingPostcode.Text.Trim();
				acc.SecondCountry = _txtShippingCountry.Text.Trim();
				acc.Phone = _txtPhone.Text.Trim();
				acc.Fax = _txtFax.Text.Trim();
				acc.Type = _ddlAccountType.SelectedValue;
				acc.Industry = _ddlIndustry.SelectedValue;
				acc.Description = _txtDescription.Text;
				acc.SICCode = _txtSICCode.Text.Trim();
				if(_txtAnnualRevenue.Text.Trim().Length > 0)
					acc.AnnualRevenue = int.Parse(_txtAnnualRevenue.Text.Trim());
				else
					acc.AnnualRevenue = int.MinValue;
				acc.Ownership = ddlOwnership.SelectedValue;
				acc.Rating = ddlRating.SelectedValue;
				
				// Each handled exception sets a message and returns empty; any other exception
				// leaves this method unhandled.
				try {
					acc.Save();
				}
				catch(mivilio.CRM.Data.Exceptions.InvalidAccountNameException) {
					errControl.ErrorMessage = string.Format(Resources.GetString("AddEditAccountPage.DuplicateAccountName.Text"),_txtName.Text);
					return string.Empty;
				}
				catch(mivilio.CRM.Data.Exceptions.InvalidVersionException) {
					errControl.ErrorMessage = string.Format(Resources.GetString("ErrorMessage.VersionAltered.Text"),_txtName.Text,Request.Url);
					return string.Empty;
				}
				catch(mivilio.CRM.Data.Exceptions.BusinessObjectsLimitReachedException) {
					errControl.ErrorMessage = Resources.GetString("ErrorMessage.LicenseLimitReached.Text");
					return string.Empty;
				}
				// Reached only after a successful Save, so acc.UniqueID is set for the redirect.
				AddRecentVisitedBO(acc.UniqueID,typeof(Account),acc.Name);
				return acc.UniqueID;
			}
			else
				return string.Empty;
		}
		#endregion
		/// <summary>
		/// Session slot keyed by "OPENED_ACCOUNT" plus the id query value, so each id has its own
		/// slot; with no id the key is just the prefix, since concatenating null adds nothing.
		/// </summary>
		private Account Account {
			get {
				return Session["OPENED_ACCOUNT" + Request["id"]] as Account;
			}
			set {
				Session["OPENED_ACCOUNT" + Request["id"]] = value;
			}
		}
		private void _btnSave_Click(object sender, System.EventArgs e) {
			string id = SaveAccount();
			if(id.Length > 0)
				Response.Redirect("viewaccount.aspx?id=" + id);
		}

		/// <summary>
		/// Redirecting without an id makes Page_Load clear the prefix-only slot, so the next form
		/// starts empty; passing false keeps the current response running.
		/// </summary>
		private void _btnSaveAndNew_Click(object sender, System.EventArgs e) {
			string id = SaveAccount();
			if(id.Length > 0)
				Response.Redirect("addeditaccount.aspx",false);
		}

		/// <summary>
		/// Returns toward the open account's view page when one is loaded, otherwise toward the
		/// account list.
		/// </summary>
		private void _btnCancel_Click(object sender, System.EventArgs e) {
			if(Account != null)
				goToLastPage("viewaccount.aspx?id=" + Account.UniqueID);
			else
				goToLastPage("accounts.aspx");
		}
	}
}
