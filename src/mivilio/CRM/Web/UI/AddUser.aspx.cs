/*
 * Lets an administrator create or edit a user account with its profile, role and SMTP settings. On
 * first load Page_Load fills the role list. When an id query value is present, it also copies that
 * user and profile into the form and stores the id in ViewState, which _btnSave_Click later reads
 * to choose between editing and creating. Saving checks the SMTP fields, copies the form back onto
 * the user and profile, replaces the role when it changed, saves, can mail a generated password,
 * and redirects to the user view page. The edit and cancel link buttons toggle whether the SMTP
 * password box is shown, and that also decides whether save writes the password.
 */
using System;

using System.Data;
using System.Net.Mail;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Telerik.WebControls;
using alsaLix = mivilio.CRM.Security;
using mivilio.CRM.Web;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Mail;

namespace mivilio.CRM.Web.UI
{
	public class AddEditUserPage : alsaLixPage
	{
		#region Declarations
		protected System.Web.UI.WebControls.Label _lblUser;
		protected System.Web.UI.WebControls.TextBox _txtFirstName;
		protected System.Web.UI.WebControls.TextBox _txtPhone;
		protected System.Web.UI.WebControls.TextBox _txtLastName;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldLastName;
		protected System.Web.UI.WebControls.TextBox _txtUsername;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldUsername;
		protected System.Web.UI.WebControls.TextBox _txtMobile;
		protected System.Web.UI.WebControls.TextBox _txtFax;
		protected System.Web.UI.WebControls.TextBox _txtTitle;
		protected System.Web.UI.WebControls.TextBox _txtEmail;
		protected System.Web.UI.WebControls.TextBox _txtCompany;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldEmail;
		protected System.Web.UI.WebControls.TextBox _txtDepartment;
		protected System.Web.UI.WebControls.DropDownList _ddlRole;
		protected System.Web.UI.WebControls.CheckBox _chkIsActive;
		protected System.Web.UI.WebControls.TextBox _txtStreet;
		protected System.Web.UI.WebControls.TextBox _txtCity;
		protected System.Web.UI.WebControls.TextBox _txtState;
		protected System.Web.UI.WebControls.TextBox _txtPostcode;
		protected System.Web.UI.WebControls.TextBox _txtCountry;
		protected System.Web.UI.WebControls.TextBox _txtEmployeeNumber;
		protected System.Web.UI.WebControls.TextBox _txtSMTPServer;
		protected System.Web.UI.WebControls.TextBox _txtSMTPPort;
		protected System.Web.UI.WebControls.TextBox _txtSMTPUser;
		protected System.Web.UI.WebControls.TextBox _txtSMTPPassword;
		protected System.Web.UI.WebControls.CheckBox _chkUseSMTPAuthentication;
		protected System.Web.UI.WebControls.CheckBox _chkGeneratePassword;
		protected System.Web.UI.WebControls.CustomValidator _vldSMTPServer;
		protected System.Web.UI.WebControls.CustomValidator _vldSMTPUsername;
		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.Label lblFirstName;
		protected System.Web.UI.WebControls.Label lblUserInformation;
		protected System.Web.UI.WebControls.Label lblLastName;
		protected System.Web.UI.WebControls.Label lblUsername;
		protected System.Web.UI.WebControls.Label lblEmail;
		protected System.Web.UI.WebControls.Label lblCompany;
		protected System.Web.UI.WebControls.Label lblDepartment;
		protected System.Web.UI.WebControls.Label lblBirthdate;
		protected System.Web.UI.WebControls.Label lblRole;
		protected System.Web.UI.WebControls.Label lblIsActive;
		protected System.Web.UI.WebControls.Label lblPhone;
		protected System.Web.UI.WebControls.Label lblMobile;
		protected System.Web.UI.WebControls.Label lblFax;
		protected System.Web.UI.WebControls.Label lblEmployeeNumber;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.Label lblStreet;
		protected System.Web.UI.WebControls.Label lblCity;
		protected System.Web.UI.WebControls.Label lblState;
		protected System.Web.UI.WebControls.Label lblZip;
		
		protected System.Web.UI.WebControls.Label lblCountry;
		protected System.Web.UI.WebControls.Label lblSMTPServer;
		protected System.Web.UI.WebControls.Label lblSMTPUser;
		protected System.Web.UI.WebControls.Label lblUseSMTPAuthentication;
		protected System.Web.UI.WebControls.Label lblSMTPPort;
		protected System.Web.UI.WebControls.Label lblSMTPPassword;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected System.Web.UI.WebControls.Label _lblSMTPPassword;
		
		protected System.Web.UI.WebControls.LinkButton _lbtEdit;
		protected System.Web.UI.WebControls.LinkButton _lbtCancel;
		protected Telerik.WebControls.RadDatePicker _birthdate;
		protected mivilio.CRM.Web.UI.Controls.Error _errControl;
		#endregion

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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this._lbtEdit.Click += new EventHandler(this._lbtEdit_Click);
			this._lbtCancel.Click += new EventHandler(this._lbtCancel_Click);
			this._btnSave.Click += new EventHandler(_btnSave_Click);
			this._btnCancel.Click += new EventHandler(_btnCancel_Click);
			this.Load += new EventHandler(Page_Load);
		}
		#endregion

		#region Page Events
		private void Page_Load(object sender, EventArgs e)
		{
			// if the user isn't authenticated, bring him to the login page
			if( !User.Identity.IsAuthenticated ) Response.Redirect("../user/logon.aspx");
			((ICRMUser)User).CheckIsAdministrator();
			// Makes the Cancel button run the page's cancelForm() script in the browser when
			// clicked.
			this._btnCancel.Attributes.Add("onclick", "cancelForm();");
			if(!IsPostBack)
			{
				// Roles are added only on first load; the drop-down keeps its items through view
				// state, so adding them on every postback would duplicate them.
				foreach(alsaLix.CRMRole role in alsaLix.CRMRole.GetRoles((ICRMUser)User))
					this._ddlRole.Items.Add(new ListItem(role.Name, role.UniqueID));
			
				string uniqueID = Request["id"];
				// Without an id the form stays blank for a new user.
				if(uniqueID != null)
				{
					// Save reads the user id from ViewState rather than from the query string.
					ViewState["ID"] = uniqueID;
					alsaLix.CRMUser u = null;
					// When editing one's own account, the current principal object is used instead
					// of loading the user again.
					if (((ICRMUser)User).UniqueID.Equals(uniqueID)) u = User as CRMUser;
					else u = new CRMUser((ICRMUser)User, uniqueID);
					
					this._txtFirstName.Text = u.FirstName;
					this._txtLastName.Text = u.LastName;
					this._txtUsername.Text = u.LogonID;
					this._txtEmail.Text = u.Email;
					this._chkIsActive.Checked = u.IsActive;

					// Only the first role is shown; a role that is not in the list is not
					// selected, because setting SelectedValue to a missing value throws.
					if (u.Roles.Count > 0) 
					{
						ICRMRole role = u.Roles[0];
						if (this._ddlRole.Items.FindByValue(role.UniqueID) != null)
							this._ddlRole.SelectedValue = role.UniqueID;
					}

					CRMUserProfile profile = (CRMUserProfile)u.Profile;
					this._txtSMTPUser.Text = profile.SMTPUsername;
					this._txtSMTPServer.Text = profile.SMTPServer;
					this._txtSMTPPort.Text = profile.SMTPPort.ToString();
					this._chkUseSMTPAuthentication.Checked = profile.UseSMTPAuthentication;
					this._txtCompany.Text = profile.Company;
					this._txtDepartment.Text = profile.Department;
					// DateTime.MinValue stands for no birthdate and leaves the picker empty; save
					// maps an empty picker back to MinValue.
					if (profile.Birthdate != DateTime.MinValue) this._birthdate.SelectedDate = profile.Birthdate;
					this._txtPhone.Text = profile.Phone;
					this._txtMobile.Text = profile.Mobile;
					this._txtFax.Text = profile.Fax;
					this._txtEmployeeNumber.Text = profile.EmployeeNr;
					this._txtTitle.Text = profile.Title;
					this._txtStreet.Text = profile.Street;
					this._txtCity.Text = profile.City;
					this._txtState.Text = profile.State;
					this._txtPostcode.Text = profile.Zip;
					this._txtCountry.Text = profile.Country;
					this._chkGeneratePassword.Checked = false;

					// When editing, the password box starts hidden and the label shows instead, so
					// the stored SMTP password is kept unless Edit is clicked.
					_txtSMTPPassword.Visible = false; 
					_lblSMTPPassword.Visible = true;
					_lbtCancel.Visible = false;
					_lbtEdit.Visible = true;
				}
			}
		}
		#endregion
		#region Button Events
		private void _btnSave_Click(object sender, EventArgs e)
		{
			// The custom validators are marked invalid before ValidatePage, so missing SMTP server
			// or user name is reported together with the other validation errors when
			// authentication is checked.
			if (this._chkUseSMTPAuthentication.Checked)
			{
				if (_txtSMTPServer.Text.Trim().Length == 0)
					_vldSMTPServer.IsValid = false;
				if (_txtSMTPUser.Text.Trim().Length == 0)
					_vldSMTPUsername.IsValid = false;

			}
			
			ValidatePage(_errControl);

			if (IsValid) 
			{ 
				try 
				{ 
					alsaLix.CRMUser user = null;
					// Edits the user whose id is in ViewState, using the current principal for
					// one's own account, or creates a new user when ViewState has no id.
					if (ViewState["ID"] != null)
						if (((ICRMUser)User).UniqueID.Equals((string)ViewState["ID"])) user = User as CRMUser;
						else user = new alsaLix.CRMUser((ICRMUser)User, (string)ViewState["ID"]);
					else user = new alsaLix.CRMUser((ICRMUser)User);

					user.LogonID = _txtUsername.Text;
					user.FirstName = _txtFirstName.Text;
					user.LastName = _txtLastName.Text;
					user.Email = _txtEmail.Text;
					user.IsActive = _chkIsActive.Checked;
				
					string generatedPwd = "";
					if (_chkGeneratePassword.Checked)
					{
						// Takes the first 8 of the 32 hex digits of a new GUID, for example
						// "3f2a9c1d". An existing user gets it through SetPassword, and a new user
						// through the Password property before the first save.
						generatedPwd = Guid.NewGuid().ToString("N").Substring(0,8);
						if (ViewState["ID"] != null)
							user.SetPassword(generatedPwd);
						else user.Password = generatedPwd;
					}

					
					CRMUserProfile profile = (CRMUserProfile)user.Profile;
					profile.UseSMTPAuthentication = _chkUseSMTPAuthentication.Checked;
					profile.SMTPUsername = _txtSMTPUser.Text;
					// The box is hidden only after Page_Load set it up for an existing user and
					// Edit was not clicked; in that case the stored password stays unchanged.
					if (this._txtSMTPPassword.Visible)
						profile.SMTPPassword = _txtSMTPPassword.Text;
					
					profile.SMTPServer = _txtSMTPServer.Text;
					// A blank port leaves the profile's port unchanged; non-numeric text makes
					// Int64.Parse throw, and the general catch below reports it.
					if (_txtSMTPPort.Text.Trim().Length > 0)
						profile.SMTPPort = Int64.Parse(_txtSMTPPort.Text);

					profile.Company = _txtCompany.Text;
					profile.Department = _txtDepartment.Text;
					profile.Birthdate = _birthdate.IsEmpty ? DateTime.MinValue : _birthdate.SelectedDate;
					profile.Phone = _txtPhone.Text;
					profile.Mobile = _txtMobile.Text;
					profile.Fax = _txtFax.Text;
					profile.EmployeeNr = _txtEmployeeNumber.Text;
					profile.Title = _txtTitle.Text;
					profile.Street = _txtStreet.Text;
					profile.City = _txtCity.Text;
					profile.State = _txtState.Text;
					profile.Zip = _txtPostcode.Text;
					profile.Country = _txtCountry.Text;
					
					// Compares only the first role with the selection; when it differs, every role
					// is removed and the selected one added, so the user ends with exactly one
					// role.
					if (user.Roles.Count > 0) 
					{
						//Update user role
						if (!user.Roles[0].UniqueID.Equals(_ddlRole.SelectedValue))
						{
							//Remove old role
							foreach(CRMRole role in user.Roles)
								user.RemoveFromRole(role);
							//Add new role
							user.AddToRole(new CRMRole((ICRMUser)User, this._ddlRole.SelectedValue));
						}
					}
					else 
					{
						//Add role if not already defined
						user.AddToRole(new CRMRole((ICRMUser)User, _ddlRole.SelectedValue));
					}
					//Save User and Profile together
					user.Save();

					// For a new user this stores the id assigned by Save, used for the redirect
					// below.
					this.ViewState["ID"] = user.UniqueID;
					// The mail is sent only after the save succeeds; if sending throws, the
					// general catch shows the error and the redirect does not happen, even though
					// the user is already saved.
					if (_chkGeneratePassword.Checked)
						SendGeneratedLogonInfo(user, generatedPwd);

					// The redirect passes false for endResponse, so the rest of the request still
					// runs.
					Response.Redirect("viewuser.aspx?id=" + (string)ViewState["ID"], false);
				}
				catch(mivilio.CRM.Security.Exceptions.UsersLimitReachedException)
				{
					this._errControl.Errors.Add(new ErrorMessage(Resources.GetString("ErrorMessage.LicenseLimitReached.Text")));
				}
				catch(System.Exception ex)
				{
					this._errControl.Errors.Add(new ErrorMessage("An error has occured! Please contact your administrator.", ex.Message));
				}
			}
		}

		/// <summary>
		/// Sends an HTML mail with the logon name and the generated password from the current
		/// administrator's address to the user's address, through the administrator's own SMTP
		/// settings; the port is set only when it is not 25, otherwise the transport keeps its
		/// default.
		/// </summary>
		private void SendGeneratedLogonInfo(alsaLix.CRMUser newUser, string generatedPwd)
		{
			try 
			{
				alsaLix.ICRMUser admin = (alsaLix.ICRMUser)User;
				string subject = "Your CRMWeb Logon Information";
				string body = "<br>User name: " + newUser.LogonID + "<br>Password: " + generatedPwd;
				
				CRMMail mail = new CRMMail(admin.Email, newUser.Email, subject, null, null, body);
				mail.BodyFormat = System.Web.Mail.MailFormat.Html;
			
				ICRMUserProfile profile = admin.Profile;
				SmtpMailTransport smtp = new SmtpMailTransport(profile.SMTPServer, profile.SMTPUsername, profile.SMTPPassword);
				if (profile.SMTPPort != 25) smtp.ServerPort = profile.SMTPPort;
				
				CRMMail.SendMail(mail, smtp);
			}
			catch
			{
				throw;
			}
		}


		/// <summary>
		/// Shows the password box so the next save writes the SMTP password.
		/// </summary>
		private void _lbtEdit_Click(object sender, EventArgs e)
		{
			_txtSMTPPassword.Visible = true; 
			_lblSMTPPassword.Visible = false;
			_lbtCancel.Visible = true;
			_lbtEdit.Visible = false;
		}

		/// <summary>
		/// Hides the box again, so the next save keeps the stored SMTP password.
		/// </summary>
		private void _lbtCancel_Click(object sender, EventArgs e)
		{
			_txtSMTPPassword.Visible = false; 
			_lblSMTPPassword.Visible = true;
			_lbtCancel.Visible = false;
			_lbtEdit.Visible = true;
		}

		private void _btnCancel_Click(object sender, EventArgs e)
		{
			goToLastPage("users.aspx");
		}
		#endregion
	}
}
