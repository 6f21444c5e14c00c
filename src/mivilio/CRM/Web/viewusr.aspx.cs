/*
 * Displays a user's account and profile details read-only. The target is the id query value or,
 * when that is blank, the signed-in user. Its ID is kept in ViewState for the Edit and Change
 * Password redirects made on postback. Most string fields are HTML-encoded before they go into
 * labels, and the SMTP password is masked.
 */
using System;
using System.Web.UI.WebControls;
using System.Resources;

using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Zusammenfassung für viewusr.
	/// </summary>
	public class ViewUserPage : alsaLixPage
	{        
		protected System.Web.UI.WebControls.Label _lblName;
		protected System.Web.UI.WebControls.Label _lblRole;
		protected System.Web.UI.WebControls.Label _lblUsername;
		protected System.Web.UI.WebControls.Label _lblPhone;
		protected System.Web.UI.WebControls.Label _lblCompanyName;
		protected System.Web.UI.WebControls.Label _lblFax;
		protected System.Web.UI.WebControls.HyperLink _hlkEmail;
		protected System.Web.UI.WebControls.Label _lblDescription;
		protected System.Web.UI.WebControls.Button _btnEdit;
		protected System.Web.UI.WebControls.Button _btnChangePwd;
		protected System.Web.UI.WebControls.Label _lblUser;
		protected System.Web.UI.WebControls.Label _lblSMTPServer;
		protected System.Web.UI.WebControls.Label _lblSMTPPort;
		protected System.Web.UI.WebControls.Label _lblSMTPUsername;
		protected System.Web.UI.WebControls.Label _lblSMTPPassword;
		protected System.Web.UI.WebControls.Label _lblCellPhone;
		protected System.Web.UI.WebControls.Label _lblDepartment;
		protected System.Web.UI.WebControls.Label _lblBirthdate;
		protected System.Web.UI.WebControls.Label _lblEmployeeNumber;
		protected System.Web.UI.WebControls.Label _lblTitle;
		protected System.Web.UI.WebControls.Label _lblAddress;
		protected System.Web.UI.WebControls.Label lblUseSMTPAuthentication;
		protected System.Web.UI.WebControls.Label lblSMTPPassword;
		protected System.Web.UI.WebControls.Label lblSMTPPort;
		protected System.Web.UI.WebControls.Label lblSMTPUser;
		protected System.Web.UI.WebControls.Label lblSMTPServer;
		protected System.Web.UI.WebControls.Label lblAddress;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.Label lblEmployeeNumber;
		protected System.Web.UI.WebControls.Label lblFax;
		protected System.Web.UI.WebControls.Label lblMobile;
		protected System.Web.UI.WebControls.Label lblPhone;
		protected System.Web.UI.WebControls.Label lblIsActive;
		protected System.Web.UI.WebControls.Label lblRole;
		protected System.Web.UI.WebControls.Label lblBirthdate;
		protected System.Web.UI.WebControls.Label lblDepartment;
		protected System.Web.UI.WebControls.Label lblCompany;
		protected System.Web.UI.WebControls.Label lblEmail;
		protected System.Web.UI.WebControls.Label lblUsername;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label _lblUserDetail;
		protected System.Web.UI.WebControls.Image _imgSMTPAuthentication;
		protected System.Web.UI.WebControls.Image _imgIsActive;
		protected System.Web.UI.WebControls.Label _lblUserString;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect ends the request, so anonymous visitors never reach the ICRMUser
			// casts below.
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("../user/logon.aspx");
			
			if(!IsPostBack)
			{
                string userID = Request["id"];
				ICRMUser user = null;

                // A blank or whitespace-only id falls back to the current user.
                if (userID == null || userID.Trim().Length == 0)
                    userID = ((ICRMUser)User).UniqueID;

                // The button handlers run on postback, when this block is skipped, so they read
                // the target ID from here.
                ViewState["ID"] = userID;

                // Viewing yourself reuses the current principal, and the buttons keep their markup
                // visibility.
                if (((ICRMUser)User).UniqueID.Equals(userID))
                {                    
                    user = (ICRMUser)User;
                }
                else
                {
                    user = new CRMUser((ICRMUser)User, userID);
                    // When viewing another user, Edit and Change Password are visible only to
                    // administrators.
                    _btnEdit.Visible = ((ICRMUser)User).IsAdministrator;
                    _btnChangePwd.Visible = ((ICRMUser)User).IsAdministrator;
                }
                _lblUser.Text = Server.HtmlEncode(user.Name);
                _lblName.Text = Server.HtmlEncode(user.Name);                
                _lblUsername.Text = Server.HtmlEncode(user.LogonID);
                _imgIsActive.Visible = user.IsActive;

                // Email.Length is read directly, so Email must be non-null. An empty address
                // leaves the link as defined in markup.
                if(user.Email.Length > 0)
                {
                    _hlkEmail.Text = Server.HtmlEncode(user.Email);
                    // The mailto URL is built from the raw address, while the link text uses the
                    // encoded form.
                    _hlkEmail.NavigateUrl = "mailto:" + user.Email;
                }

                // Only the first role is shown. A user with no roles leaves the label as defined
                // in markup.
                if(user.Roles.Count > 0)
                    _lblRole.Text = Server.HtmlEncode(user.Roles[0].Name);

                // The profile must be a CRMUserProfile or this cast throws.
                CRMUserProfile profile = (CRMUserProfile)user.Profile;
                _lblSMTPServer.Text = Server.HtmlEncode(profile.SMTPServer);
                // The port is an integer, so it is converted to text without encoding.
                _lblSMTPPort.Text = profile.SMTPPort.ToString();
                _lblSMTPUsername.Text = Server.HtmlEncode(profile.SMTPUsername);
                _imgSMTPAuthentication.Visible = profile.UseSMTPAuthentication;

                // The stored SMTP password is not read here; a fixed mask of eight asterisks is
                // shown instead.
                _lblSMTPPassword.Text = "********";
                _lblCompanyName.Text = Server.HtmlEncode(profile.Company);
                _lblDepartment.Text = Server.HtmlEncode(profile.Department);
                // DateTime.MinValue stands for an unset birthdate and leaves the label untouched.
                // Otherwise the date uses the current culture's short date pattern.
                if(profile.Birthdate != DateTime.MinValue)
                    _lblBirthdate.Text = profile.Birthdate.ToShortDateString();
                _lblPhone.Text = Server.HtmlEncode(profile.Phone);
                _lblCellPhone.Text = Server.HtmlEncode(profile.Mobile);
                _lblFax.Text = Server.HtmlEncode(profile.Fax);
                _lblEmployeeNumber.Text = Server.HtmlEncode(profile.EmployeeNr);
                _lblTitle.Text = Server.HtmlEncode(profile.Title);
                _lblAddress.Text = Server.HtmlEncode(profile.Address);	
			}
		}
		
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: Dieser Aufruf ist für den ASP.NET Web Form-Designer erforderlich.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. Der Inhalt der Methode darf mit
		/// dem Code-Editor nicht geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this._btnEdit.Click += new System.EventHandler(this._btnEdit_Click);
			this._btnChangePwd.Click += new EventHandler(this._btnChangePwd_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void _btnEdit_Click(object sender, System.EventArgs e)
		{
            // The target ID comes from ViewState, saved on the first load.
            Response.Redirect("aeuser.aspx?id=" + (string)ViewState["ID"]);
		}

		private void _btnChangePwd_Click(object sender, EventArgs e)
		{
            // Sends the same ViewState ID to the password page as its id query value.
            Response.Redirect("changepassword.aspx?id=" + (string)ViewState["ID"]);
		}
	}
}
