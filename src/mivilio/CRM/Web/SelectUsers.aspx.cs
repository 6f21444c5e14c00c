/*
 * Lets a signed-in user pick users, in a popup window, from a paged grid and then send the picks
 * back to the page that opened the popup. The opener's query string supplies two field IDs and the
 * current selection. The selection is held in a ViewState Hashtable under "Emails", which maps
 * user ID to email. Checkbox states on the visible grid page are merged into that map before each
 * page change and before returning. On return, a startup script updates the opener's email field
 * with the added and removed addresses, rewrites the opener's user field and closes the popup.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using mivilio.CRM.Security;
using mivilio.CRM.Security.Collections;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;


namespace mivilio.CRM.Web
{
	public class SelectUsers : alsaLixPage
	{

		protected System.Web.UI.WebControls.DataGrid dgUsers;
		protected System.Web.UI.WebControls.Label _lblViewUsers;
		protected System.Web.UI.WebControls.Button btnReturn;

		private void Page_Load( object sender, System.EventArgs e )
		{
			// Response.Redirect with one argument ends the response, so an unauthenticated request
			// goes no further.
			if ( !User.Identity.IsAuthenticated )
				Response.Redirect( "../user/logon.aspx" );

			if ( !IsPostBack )
			{
				// The query values are copied into ViewState only on the first request, so every
				// postback reads the same opener field IDs and the same starting selection.
				ViewState[ "IDCtrl" ] = Request.QueryString[ "IDCtrl" ];
				ViewState[ "IDUsers" ] = Request.QueryString[ "IDUsers" ];
				ViewState[ "Users" ] = Request.QueryString[ "Users" ];
				ViewState[ "Emails" ] = new System.Collections.Hashtable();
				LoadSelectedUsers();
				LoadUsersList();
			}

			// This check runs on every request, postbacks included, and sets the session flag only
			// when the value is exactly "1".
			if ( Request.QueryString["keepAttach"] != null && Request.QueryString["keepAttach"] == "1" )
				Session[Global.ValidAttachments] = true;

		}

		private void LoadSelectedUsers()
		{
			System.Collections.Hashtable ht = ViewState[ "Emails" ] as System.Collections.Hashtable;

			if ( ViewState[ "Users" ] != null && ViewState[ "Users" ].ToString().Length > 0 )
			{
				string[] users;
				string[] userData;

				string usersAsStr = ViewState[ "Users" ].ToString();
				users = usersAsStr.Split( ';' );

				foreach ( string user in users )
				{
					if ( user.Length > 0 )
					{
						userData = user.Split( ',' );
						// An entry without a comma throws IndexOutOfRangeException, and a repeated
						// ID throws ArgumentException from Hashtable.Add.
						ht.Add( userData[ 0 ], userData[ 1 ] );
					}
				}
			}
		}

		private void LoadUsersList()
		{
			ICRMUserCollection users = CRMUser.GetUsers( ( ICRMUser ) this.User );

			dgUsers.DataSource = users;
			dgUsers.DataBind();
		}

		override protected void OnInit( EventArgs e )
		{
			InitializeComponent();

			base.OnInit( e );
		}

		private void InitializeComponent()
		{
			this.dgUsers.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler( this.dgUsers_PageIndexChanged );
			this.btnReturn.Click += new System.EventHandler( this.btnReturn_Click );
			this.Load += new System.EventHandler( this.Page_Load );
		}

		#region web handlers

		private void btnReturn_Click( object sender, System.EventArgs e )
		{
			// The visible page's checkboxes must be merged first, or changes made on that page
			// would be missing from the map.
			CollectSelectedUserEmails();
			string emailsStr = "";
			System.Collections.Hashtable ht = ViewState[ "Emails" ] as System.Collections.Hashtable;
			foreach ( string userEmail in ht.Values )
			{
				if ( emailsStr.Length == 0 )
					emailsStr = userEmail;
				else
					emailsStr = emailsStr + ";" + userEmail;
			}

			string[] addedDeletedEmail = GetAddedDeletedEmails( ht, ViewState[ "Users" ].ToString() );

			string idCtrl = HttpUtility.JavaScriptStringEncode( ViewState[ "IDCtrl" ].ToString() );
			string idUsers = HttpUtility.JavaScriptStringEncode( ViewState[ "IDUsers" ].ToString() );

			string script = "";
			script += "<script language='javascript'>";
			// The opener's current field value is passed to the opener's updateEmailsList together
			// with the added and removed email lists, and the result is written back; both IDs and
			// all values are JavaScript-encoded because they sit inside quoted script literals.
			script += "window.opener.document.forms[0]['" + idCtrl + "'].value= updateEmailsList( "
				+ "window.opener.document.forms[0]['" + idCtrl + "'].value,'"
				+ HttpUtility.JavaScriptStringEncode( addedDeletedEmail[ 0 ] ) + "','"
				+ HttpUtility.JavaScriptStringEncode( addedDeletedEmail[ 1 ] ) + "' );";
			// The user field gets the whole selection in the same "ID,email;..." form that
			// LoadSelectedUsers parses, so reopening the popup restores it.
			script += "window.opener.document.forms[0]['" + idUsers + "'].value='"
				+ HttpUtility.JavaScriptStringEncode( GetSelectedUserData() ) + "';";
			script += "window.close();";
			script += "</script>";
			this.Page.RegisterStartupScript( "windowClose", script );
		}

		/// <summary>
		/// Compares the final selection with the starting list; for example, with old "1,a@x;2,b@x"
		/// and selected {2: b@x, 3: c@x} it returns ["c@x", "a@x"], meaning c@x was added and a@x
		/// removed.
		/// </summary>
		private string[] GetAddedDeletedEmails( System.Collections.Hashtable actualEmails, string oldUsers )
		{
			string[] oldEmails = oldUsers.Split( ';' );
			bool isEmailPresent = false;
			string definitiveEmails = "";
			string deletedEmails = "";
			System.Collections.Specialized.StringCollection idInErrorList = new System.Collections.Specialized.StringCollection();

			foreach ( string newEmail in actualEmails.Keys )
			{
				isEmailPresent = true;
				for ( int i = 0; i < oldEmails.Length; i++ )
				{
					if ( oldEmails[ i ].Length > 0 )
					{
						string[] oldEmailData = oldEmails[ i ].Split( ',' );
						if ( newEmail == oldEmailData[ 0 ] )
						{
							isEmailPresent = false;
							// The index of the matched old entry is recorded as a string so that
							// the second pass can treat that entry as kept.
							idInErrorList.Add( i.ToString() );
							break;
						}
					}
				}
				if ( isEmailPresent )
				{
					if ( definitiveEmails.Length == 0 )
						definitiveEmails = actualEmails[ newEmail ].ToString();
					else
						definitiveEmails = definitiveEmails + ";" + actualEmails[ newEmail ].ToString();
				}
			}

			// Any old entry whose index was never matched was unselected, so its email goes to the
			// removed list.
			for ( int i = 0; i < oldEmails.Length; i++ )
			{
				if ( oldEmails[ i ].Length > 0 )
				{
					string[] oldEmailData = oldEmails[ i ].Split( ',' );
					if ( !idInErrorList.Contains( i.ToString() ) )
					{
						if ( deletedEmails.Length == 0 )
							deletedEmails = oldEmailData[ 1 ];
						else
							deletedEmails = deletedEmails + ";" + oldEmailData[ 1 ];
					}
				}
			}

			string[] endResult = new string[ 2 ];
			endResult[ 0 ] = definitiveEmails;
			endResult[ 1 ] = deletedEmails;

			return endResult;
		}


		private void dgUsers_PageIndexChanged( object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e )
		{
			// dgUsers.Items still holds the rows of the old page here, so they must be read before
			// the index changes and the grid is rebound.
			CollectSelectedUserEmails();
			dgUsers.CurrentPageIndex = e.NewPageIndex;
			LoadUsersList();
		}

		#endregion

		private void CollectSelectedUserEmails()
		{
			// Only rows on the current grid page are examined; selections made on other pages stay
			// in the map unchanged.
			System.Collections.Hashtable selectedUsers = ViewState[ "Emails" ] as System.Collections.Hashtable;
			CheckBox chkUser;
			HtmlInputHidden hdnUserEmail, hdnUserID;

			foreach ( DataGridItem itemCr in dgUsers.Items )
			{
				chkUser = itemCr.FindControl( "chkUser" ) as CheckBox;
				hdnUserEmail = itemCr.FindControl( "hUserEmail" ) as HtmlInputHidden;
				hdnUserID = itemCr.FindControl( "hUserID" ) as HtmlInputHidden;

				if ( chkUser != null && hdnUserEmail != null )
					if ( chkUser.Checked )
					{
						// The ContainsKey guards keep Add from throwing when a row is checked
						// again and keep Remove from running for rows that were never selected.
						if ( !selectedUsers.ContainsKey( hdnUserID.Value ) )
							selectedUsers.Add( hdnUserID.Value, hdnUserEmail.Value );
					}
					else
						if ( selectedUsers.ContainsKey( hdnUserID.Value ) )
							selectedUsers.Remove( hdnUserID.Value );
			}
		}

		/// <summary>
		/// check if the user is in the selected collection
		/// </summary>
		/// <param name="userUniqueID"></param>
		/// <returns></returns>
		protected bool IsUserSelected( string userUniqueID )
		{
			// Looks up the ID in the shared ViewState selection map.
			System.Collections.Hashtable selectedUsers = ViewState[ "Emails" ] as System.Collections.Hashtable;

			return selectedUsers.ContainsKey( userUniqueID );
		}

		private string GetSelectedUserData()
		{
			System.Collections.Hashtable selectedUsers = ViewState[ "Emails" ] as System.Collections.Hashtable;
			string toReturn = "";
			// Output order follows Hashtable enumeration, not the order in which users were
			// picked.
			foreach ( string key in selectedUsers.Keys )
				if ( toReturn.Length == 0 )
					toReturn = key + "," + selectedUsers[ key ].ToString();
				else
					toReturn = toReturn + ";" + key + "," + selectedUsers[ key ].ToString();

			return toReturn;
		}

	}
}
