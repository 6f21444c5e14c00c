/*
 * Shows a popup list of active users and writes the picked user back into the page that opened it.
 * On the first request the query-string values IDCtrl, IDHidden and IDAction are saved in
 * ViewState, so they are still available on the postback that a grid row command causes. The grid
 * is bound on first load and bound again on each page change. A SelectOwner row command builds a
 * startup script that fills the opener's fields, can click an opener button, and then closes the
 * popup.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Security;
using mivilio.CRM.Security.Collections;
using mivilio.CRM.Data;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.UserControls;
using mivilio.CRM.Web.utils;
namespace mivilio.CRM.Web {
	public class SelectUser : alsaLixPage {
	
		protected  System.Web.UI.WebControls.Label _lblViewUsers;
		protected System.Web.UI.WebControls.DataGrid dgUsers;
	
		private void Page_Load(object sender, System.EventArgs e) {
			// Anonymous users go to the logon page. Redirect with one argument ends the response,
			// so nothing below runs for them.
			if(!this.User.Identity.IsAuthenticated){
				Response.Redirect("./user/logon.aspx");
			}

			// The target names are read from the query string once; handlers on later postbacks
			// read them back from ViewState.
			if(!IsPostBack){
				
				// save params in ViewState
				ViewState["IDCtrl"] = Request.QueryString["IDCtrl"];
				ViewState["IDHidden"] = Request.QueryString["IDHidden"];
				ViewState["IDAction"] = Request.QueryString["IDAction"];

				LoadUsersList();
			}

		}


		private void LoadUsersList(){
			// The list is fetched again on every call, so each page change re-reads the users
			// instead of reusing an earlier result.
			ICRMUserCollection activeUsers = CRMUser.GetActivBasedUsers(this.User, true);
			dgUsers.DataSource = activeUsers;
			dgUsers.DataBind();
		}


		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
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
		private void InitializeComponent() {    
			this.dgUsers.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgUsers_ItemCommand);
			this.dgUsers.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgUsers_PageIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void dgUsers_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The new index must be set before rebinding, otherwise DataBind renders the old page
			// again.
			dgUsers.CurrentPageIndex = e.NewPageIndex;
			LoadUsersList();
		}

		/// <summary>
		/// Makes a value safe to put inside a single-quoted JavaScript literal. Backslashes are
		/// doubled first so the backslashes added next are not doubled again, quotes get a
		/// backslash, and '&lt;' becomes \x3c so a closing script tag in the value cannot end the
		/// block. Null gives an empty string. Example: O'Neil becomes O\'Neil.
		/// </summary>
		private static string EscapeScriptString(string value)
		{
			if(value == null)
				return string.Empty;
			return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("<", "\\x3c");
		}

		private void dgUsers_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
		if(e.CommandName == "SelectOwner")
		{
			// The argument is expected as 'hidden,display'. Part 0 goes to the hidden field and
			// part 1 to the visible control. Example: '17,jdoe' puts 17 in the hidden field and
			// jdoe in the control. Without a comma, reading collectarg[1] throws when IDCtrl is
			// set.
			string[] collectarg = e.CommandArgument.ToString().Split(',');
			string OSC =""; // this will hold the Onselectclientscript
			OSC += "<script language='javascript'>";
			// populate rest of page with new scripts
			if(ViewState["IDCtrl"] != null)
			{
				OSC = OSC + "window.opener.document.forms[0]['"+ EscapeScriptString(ViewState["IDCtrl"].ToString()) +"'].value= '"+ EscapeScriptString(collectarg[1]) +"';";
			}
			if(ViewState["IDHidden"] != null)
			{
				OSC = OSC + "window.opener.document.forms[0]['"+ EscapeScriptString(ViewState["IDHidden"].ToString()) +"'].value='"+ EscapeScriptString(collectarg[0]) +"';";
			}
			if(ViewState["IDAction"] != null)
			{
				// The click comes after both values are written, so the opener's action sees the
				// selected user.
				OSC = OSC + "window.opener.document.forms[0]['"+ EscapeScriptString(ViewState["IDAction"].ToString()) +"'].click();";
			}
			// Closing comes last so the assignments and the click run first.
			OSC += "window.close();";
			OSC += "</script>";
			// and add it
			Page.RegisterStartupScript("windowClose",OSC);

			
		}
		}
	}
}
