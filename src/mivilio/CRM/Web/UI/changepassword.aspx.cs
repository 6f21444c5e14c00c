/*
 * Lets a signed-in user change a password, either their own or that of the user named by the "id"
 * query value. On first load Page_Load resolves the target user, shows its name, keeps its ID in
 * ViewState and points the cancel button at the referring page. On postback _btnSave_Click
 * rebuilds the target from that ViewState ID, confirms the old password by attempting a logon,
 * then stores the new password and redirects to the user's view page.
 */
using System;
using System.Web.UI.WebControls;
using System.Resources;

using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web.UI
{
	/// <summary>
	/// Change the password ;-)
	/// </summary>
	public class ChangePasswordPage : alsaLixPage
	{
		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.TextBox _txtOldPassword;
		protected System.Web.UI.WebControls.TextBox _txtNewPassword;
		protected System.Web.UI.WebControls.TextBox _txtConfirmNewPassword;
		protected System.Web.UI.WebControls.Label _lblUsername;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldOldPassword;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldNewPassword;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldConfirmNewPassword;
		protected System.Web.UI.WebControls.Label _lblChangePassword;
		protected System.Web.UI.WebControls.CompareValidator _vldCompareNewPassword;
		protected System.Web.UI.WebControls.Label lblChangeMyPassword;
		protected System.Web.UI.WebControls.Label lblUserName;
		protected System.Web.UI.WebControls.Label lblOldPassword;
		protected System.Web.UI.WebControls.Label lblNewPassword;
		protected System.Web.UI.WebControls.Label lblConfirmNewPassword;
		protected System.Web.UI.WebControls.Button _btnCancel;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("../user/logon.aspx");

			if(!IsPostBack)
			{
				string userID = Request["id"];
        
				// The cancel target falls back to the admin page when the browser sends no
				// referrer.
				string referal = ResolveUrl("../admin/admin.aspx");
				if (Request.UrlReferrer != null)
				  referal = Request.UrlReferrer.AbsoluteUri;
        
				// The URL sits inside a single-quoted JavaScript string in an attribute, so it is
				// escaped; returning false stops the postback.
				_btnCancel.Attributes.Add("onclick", "document.location.href='" + EscapeJsString(referal) + "'; return false;");
			
				ICRMUser user = null;

				if (userID == null || userID.Trim().Length == 0)
					userID = ((ICRMUser)User).UniqueID;

				// Saved so the save handler acts on the same user without re-reading the query
				// string.
				ViewState["ID"] = userID;

				if(((ICRMUser)User).UniqueID.Equals(userID))
					user = (ICRMUser)User;
				else
				{
					// Another user's record is loaded through the current user, and
					// CheckIsAdministrator is then called on the current user.
					user = new CRMUser((ICRMUser)User, userID);
					((ICRMUser)User).CheckIsAdministrator();
				}

				_lblUsername.Text = user.Name;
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
			this._btnSave.Click += new System.EventHandler(this._btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void _btnSave_Click(object sender, System.EventArgs e)
		{
			if(Page.IsValid)
			{
				CRMUser user = null;
				
				if (ViewState["ID"] != null)
					if(((ICRMUser)User).UniqueID.Equals((string)ViewState["ID"]))
						user = User as CRMUser;					
					else
						user = new CRMUser((ICRMUser)User, (string)ViewState["ID"]);
				else
					user = new CRMUser((ICRMUser)User);

				// The old password is checked against the target user's logon ID, not the current
				// user's.
				if (!IsOldPasswordValid(user, _txtOldPassword.Text))
				{
					// Marking the validator invalid shows its message, and nothing is saved.
					_vldOldPassword.IsValid = false;
					return;
				}
				user.SetPassword(_txtNewPassword.Text);
				Response.Redirect("viewuser.aspx?id=" + (string)ViewState["ID"]);
			}
		}

		
		private static string EscapeJsString(string value)
		{
			if (value == null)
				return string.Empty;
			// Backslashes are doubled first so the escapes added later are not doubled again; for
			// example it's becomes it\'s.
			return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"")
				.Replace("\r", "\\r").Replace("\n", "\\n").Replace("<", "\\x3C").Replace(">", "\\x3E");
		}

		private bool IsOldPasswordValid(ICRMUser user, string oldPassword)
		{
			// Verifies by attempting a full logon; a null or unauthenticated result means the
			// password is wrong.
			ICRMUser logonUser = CRMUser.GetCRMUser(user.LogonID, oldPassword);
			if(logonUser == null || !logonUser.IsAuthenticated)
				return false;
			else
				return true;
		}


	}
}
