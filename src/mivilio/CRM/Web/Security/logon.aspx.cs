/*
 * Runs the sign-in form. On load it fills the version label from the running assembly's version,
 * and on the button click it checks the typed user ID and password. The result is an error
 * message, a silent return, or a call to goToLastPage.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using System.Resources;
using System.Xml.XPath;

namespace mivilio.CRM.Web.Security
{
	/// <summary>
	/// Zusammenfassung für Logon.
	/// </summary>
	public class LogonPage : alsaLixPage
	{
		protected System.Web.UI.WebControls.TextBox _txtUserID;
		protected System.Web.UI.WebControls.TextBox _txtPassword;
		protected System.Web.UI.WebControls.Label _lblMessage;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldUserRequired;
		protected System.Web.UI.WebControls.Button _btnLogon;
		protected System.Web.UI.WebControls.Label lblUser;
		protected System.Web.UI.WebControls.Label lblPassword;
		protected System.Web.UI.WebControls.Label lbl1;
		protected System.Web.UI.WebControls.Label lbl2;
		protected System.Web.UI.WebControls.Label lbl3;
		protected System.Web.UI.WebControls.Label lbl4;
		protected System.Web.UI.WebControls.Label _lblVersion;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The format call gets three arguments: Major, Minor and Build. For example, version
			// 2.5.1043.0 passes 2, 5 and 1043, and the revision is dropped.
			Version v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version; 
			_lblVersion.Text = string.Format(
				Resources.GetString("LogonPage._lblVersion.Text"),
				v.Major, v.Minor, v.Build);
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
			this._btnLogon.Click += new System.EventHandler(this._btnLogon_Click);
			this.Load += new System.EventHandler(this.Page_Load);		
		}
		#endregion

		private void _btnLogon_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The || chain short-circuits, so an empty user ID or password shows BadLogin
				// without calling Logon. Logon returning false shows the same text.
				if(_txtUserID.Text == "" || _txtPassword.Text == ""				    
				   || !Logon(_txtUserID.Text, _txtPassword.Text))
				{				    
					_lblMessage.Text = Resources.GetString("BadLogin");
					return;
				}
			}
			catch (Exception ex)
			{
				// Only an exception with exactly this message sets the SQLServerOffline text. Any
				// other exception returns with the label left as it was and no redirect.
				if (ex.Message == "Cannot rollback the transaction. There is no transaction created. Call first BeginThreadTransaction()") 
					_lblMessage.Text = Resources.GetString("SQLServerOffline");
				return;
			}

			// Reached only when both fields were filled and Logon returned true without throwing.
			goToLastPage("../default.aspx");
		}
	}
}
