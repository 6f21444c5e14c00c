/*
 * Shows one note read from the id query-string value, with edit and delete buttons shown according
 * to the user's rights. The labels are filled only on the first request, and the id is kept in
 * ViewState under 'ID' for the button handlers on postback. Related objects the user may view
 * become links. The rest appear as plain encoded names, so no link is offered to an object the
 * user cannot open.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Data;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web {
	public class ViewNotePage : alsaLixPage {
		protected System.Web.UI.WebControls.Label _lblViewNote;
		protected System.Web.UI.WebControls.Label _lblOwner;
		protected System.Web.UI.WebControls.Label _lblRelatedTo;
		protected System.Web.UI.WebControls.Label _lblCreateDate;
		protected System.Web.UI.WebControls.Label _lblLastModifiedDate;
		protected System.Web.UI.WebControls.Label _lblCreatedBy;
		protected System.Web.UI.WebControls.Label _lblLastModifiedBy;
		protected System.Web.UI.WebControls.Label _lblSubject;
		protected System.Web.UI.WebControls.Label _lblDescription;
		protected System.Web.UI.WebControls.Button _btnDelete;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblSubject;
		protected System.Web.UI.WebControls.Label _lbNote;
		protected System.Web.UI.WebControls.Label lblModifiedBy;
		protected System.Web.UI.WebControls.Label lblCreatedBy;
		protected System.Web.UI.WebControls.Label lblNoteOwner;
		protected System.Web.UI.WebControls.Label lblRelatedTo;
		protected System.Web.UI.WebControls.Label _lblNoteDetail;
		protected System.Web.UI.WebControls.Button _btnEdit;
	
		private void Page_Load(object sender, System.EventArgs e) {
			if(!this.User.Identity.IsAuthenticated){
				// Redirect with one argument ends the response, so anonymous users never reach the
				// loading code below.
				Response.Redirect("./user/logon.aspx");
			}
			if(!IsPostBack) {
				string strNoteID = Request["id"];
				// A missing or blank id, or a deleted note, throws instead of rendering an empty
				// page.
				if(strNoteID != null && strNoteID.Trim().Length > 0 ) {
				
					ViewState["ID"] = strNoteID;
					Data.Note bo = new Data.Note(this.User, strNoteID);
					if(bo.IsDeleted)
						throw new Exception(Resources.GetString("ErrorMessage.AccessDeletedObject.Text"));
					
					if(mivilio.CRM.Web.utils.UserActions.CanDelete(this.User, bo)) {
						string strConfirm = Resources.GetString("DeleteButton.Confirm").Replace("{0}", HttpUtility.JavaScriptStringEncode(bo.DisplayName) );
						// The resource's '{0}' is replaced by the JavaScript-encoded note name.
						// The encoder adds no quotes, so the resource text must supply the quotes
						// around the literal.
						_btnDelete.Attributes.Add("onclick", "return window.confirm("+ strConfirm + ")");
					} else
						_btnDelete.Visible = false;

					if(!mivilio.CRM.Web.utils.UserActions.CanEdit(this.User, bo)) {
						_btnEdit.Visible = false;
					}
					_lblOwner.Text = Server.HtmlEncode(bo.Owner.Name);
					_lblViewNote.Text = Server.HtmlEncode(bo.Subject);
					_lblSubject.Text = Server.HtmlEncode(bo.Subject);

					// Encode first, then turn newlines into <br>, so only the inserted breaks are
					// live markup.
					_lblDescription.Text = Server.HtmlEncode(bo.Description).Replace("\n","<br>");

					if (bo.RelatedTo.Count > 0) {
						int i = 0;
						// The counter i puts a <br> between entries but not after the last.
						// Entries the user cannot view still count, so the spacing follows the
						// full RelatedTo list.
						foreach(BusinessObject otherbo in bo.RelatedTo) {
							if (mivilio.CRM.Web.utils.UserActions.CanView(this.User, otherbo)) {
								HyperLink _linkBOName = new HyperLink();
								_linkBOName.Text = Server.HtmlEncode(otherbo.DisplayName);
								_linkBOName.NavigateUrl = ViewTaskPage.BuildViewBOUrl(otherbo);
								_lblRelatedTo.Controls.Add(_linkBOName);
							}  else {
								// Objects the user may not view still show their encoded name,
								// only without a link.
								_lblRelatedTo.Controls.Add(new LiteralControl(Server.HtmlEncode(otherbo.DisplayName)));
							}
							i++;
							if(i < bo.RelatedTo.Count)
								_lblRelatedTo.Controls.Add(new LiteralControl("<br>"));
						}
					}
					_lblLastModifiedDate.Text = bo.UpdateDate.ToString();
					_lblCreateDate.Text = bo.CreateDate.ToString();
					_lblCreatedBy.Text = Server.HtmlEncode(bo.CreatedBy.Name);
					_lblLastModifiedBy.Text = Server.HtmlEncode(bo.UpdatedBy.Name);

				} else
					throw new Exception("You should specify a note ID!");
			}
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
			this._btnEdit.Click += new System.EventHandler(this._btnEdit_Click);
			this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		private void _btnEdit_Click(object sender, EventArgs e) {
			// The id comes from ViewState set on first load. If the key is missing, the cast gives
			// null and the URL ends in 'id='.
			Response.Redirect("addeditnote.aspx?id=" + (string)ViewState["ID"]);
		}

		private void _btnDelete_Click(object sender, EventArgs e)
		{
			Data.Note.Remove(this.User, (string)ViewState["ID"]);
			// A relative redirect, resolved against this page's folder.
			Response.Redirect("default.aspx");
		}
	}
}
