/*
 * Shows one calendar event read from the id query-string value, with edit, delete and follow-up
 * buttons. The labels are filled only on the first request. The id is kept in ViewState through
 * EventID so the button handlers can use it on postback. The edit and delete buttons are shown
 * according to the user's rights, and delete gets a client-side confirm built from a resource
 * text. Related objects become links, and their ids and type names are packed into a query string
 * for the follow-up task and event pages.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Data;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web {
	public class ViewEventPage : alsaLixPage {

		protected System.Web.UI.WebControls.Label _lbEvent;
		protected System.Web.UI.WebControls.Button _btnEdit;
		protected System.Web.UI.WebControls.Button _btnDelete;
		protected System.Web.UI.WebControls.Label _lblCreateDate;
		protected System.Web.UI.WebControls.Label _lblLastModifiedDate;
		protected System.Web.UI.WebControls.Label _lblCreatedBy;
		protected System.Web.UI.WebControls.Label _lblLastModifiedBy;
		protected System.Web.UI.WebControls.Label _lblDescription;
		protected System.Web.UI.WebControls.Label _lblAssignedTo;
		protected System.Web.UI.WebControls.Label _lblSubject;
		protected System.Web.UI.WebControls.Label _lblRelatedTo;
		protected System.Web.UI.WebControls.Label _lblViewEvent;
		protected System.Web.UI.WebControls.Label _lblType;
		protected System.Web.UI.WebControls.Label _lblTimeDue;
		protected System.Web.UI.WebControls.Label _lblLocation;
		protected System.Web.UI.WebControls.Label _lblDueDate;
		protected System.Web.UI.WebControls.Label lblIsPrivate;
		protected System.Web.UI.WebControls.Label lblIsAllDayEvent;
		protected System.Web.UI.WebControls.Button btnCreateFollowupTask;
		protected System.Web.UI.WebControls.Label _lblEventDetail;
		protected System.Web.UI.WebControls.Label lblAssignedTo;
		protected System.Web.UI.WebControls.Label lblType;
		protected System.Web.UI.WebControls.Label lblSubject;
		protected System.Web.UI.WebControls.Label lblLocation;
		protected System.Web.UI.WebControls.Label lblDueDate;
		protected System.Web.UI.WebControls.Label lblRelatedTo;
		protected System.Web.UI.WebControls.Label lblTimeDue;
		protected System.Web.UI.WebControls.Label lblPrivate;
		protected System.Web.UI.WebControls.Label lblAllDayEvent;
		protected System.Web.UI.WebControls.Label lblCreatedBy;
		protected System.Web.UI.WebControls.Label lblLastModifiedBy;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Button _btnCreateFollowupTask;
		protected System.Web.UI.WebControls.Button _btnCreateFollowupEvent;
		protected System.Web.UI.WebControls.Label lblTime;
		protected System.Web.UI.WebControls.Label lblModifiedBy;
		protected System.Web.UI.WebControls.Button btnCreateFollowupEvent;
	
		private void Page_Load(object sender, System.EventArgs e) {
			// Redirect with one argument ends the response, so anonymous users never reach the
			// loading code.
			if(!this.User.Identity.IsAuthenticated){
				Response.Redirect("~/user/logon.aspx");
			}
			if(!IsPostBack) {
				string strEventID = Request["id"];
				// A missing or blank id throws instead of showing an empty page. A deleted event
				// throws as well.
				if(strEventID != null && strEventID.Trim().Length > 0 ) {
		
					EventID = strEventID;
					Data.Event taskEvent = new Data.Event(this.User, EventID);
					if(taskEvent.IsDeleted)
						throw new Exception(Resources.GetString("ErrorMessage.AccessDeletedObject.Text"));

					if(mivilio.CRM.Web.utils.UserActions.CanDelete(this.User, taskEvent)) {
						// The resource text is expected to hold '{0}', which is replaced by the
						// event name after JavaScript-string encoding. The encoder adds no quotes,
						// so the resource text must supply the quotes around the literal inside
						// window.confirm.
						string strConfirm = Resources.GetString("DeleteButton.Confirm").Replace("{0}", HttpUtility.JavaScriptStringEncode(taskEvent.DisplayName) );
						_btnDelete.Attributes.Add("onclick", "return window.confirm("+ strConfirm + ")");
					} else
						_btnDelete.Visible = false;

					if(!mivilio.CRM.Web.utils.UserActions.CanEdit(this.User, taskEvent)) {
						_btnEdit.Visible = false;
					}
					// Event text is HTML-encoded before it goes into labels, because Label.Text is
					// rendered as raw markup.
					_lblAssignedTo.Text = Server.HtmlEncode(taskEvent.AssignedTo.Name);
					_lblViewEvent.Text = Server.HtmlEncode(taskEvent.Subject);
					_lblSubject.Text = Server.HtmlEncode(taskEvent.Subject);
					_lblType.Text = Server.HtmlEncode(taskEvent.Type);

					_lblDueDate.Text = taskEvent.DateDue.ToShortDateString();
					// Shows the start and end times, where the end is DateDue plus Duration.
					// Example: due 14:00 with a 90-minute duration gives '2:00 PM - 3:30 PM' in
					// en-US format, joined with non-breaking spaces.
					StringBuilder strTimeDue = new StringBuilder();
					strTimeDue.Append(taskEvent.DateDue.ToShortTimeString());
					strTimeDue.Append("&nbsp;-&nbsp;");
					strTimeDue.Append(taskEvent.DateDue.AddTicks(taskEvent.Duration.Ticks).ToShortTimeString());
					strTimeDue.Append("&nbsp;&nbsp;");
					_lblTimeDue.Text = strTimeDue.ToString();
					
					_lblLocation.Text = Server.HtmlEncode(taskEvent.Location);
					// The flags show 'yes' when set and stay empty otherwise, rather than showing
					// 'no'.
					this.lblIsPrivate.Text = taskEvent.IsPrivate ? "yes" : "";
					this.lblIsAllDayEvent.Text = taskEvent.IsAllDayEvent ? "yes" : "";

					string strQueryString = "";
					// arBOIDs and arBOTypesNames are filled at the same index i, so the two
					// '$'-joined lists line up pair by pair. A <br> goes between links but not
					// after the last one. Example: ids a1 and b2 of types T and U give
					// ?boid=a1$b2&bot=T$U.
					if (taskEvent.RelatedTo.Count > 0) {
						int i = 0;
						string strBOID = "";
						string strBOType = "";
						string[] arBOTypesNames = new string[taskEvent.RelatedTo.Count];
						string[] arBOIDs = new string[taskEvent.RelatedTo.Count];
						foreach(mivilio.CRM.Data.BusinessObject bo in taskEvent.RelatedTo) {
							strBOID = bo.UniqueID;
							strBOType = bo.GetType().Name;
							arBOIDs[i] = strBOID;
							arBOTypesNames[i] = strBOType;

							HyperLink _linkBOName = new HyperLink();
							_linkBOName.Text = Server.HtmlEncode(bo.DisplayName);
							// The link target comes from ViewTaskPage's URL builder, so it matches
							// the links built there.
							_linkBOName.NavigateUrl = ViewTaskPage.BuildViewBOUrl(bo);
							_lblRelatedTo.Controls.Add(_linkBOName);

							i++;
							if(i < taskEvent.RelatedTo.Count)
								_lblRelatedTo.Controls.Add(new LiteralControl("<br>"));
						}
						strQueryString = "?boid=" + string.Join("$",arBOIDs) + "&bot=" + string.Join("$",arBOTypesNames);
					}


					// The follow-up buttons navigate in the browser and return false, so no
					// postback happens. Without related objects, they open the pages with no query
					// string.
					btnCreateFollowupTask.Attributes.Add("onclick", "document.location.href='addedittask.aspx" + strQueryString + "';return false;");
					btnCreateFollowupEvent.Attributes.Add("onclick", "document.location.href='addeditevent.aspx" + strQueryString + "';return false;");




					// Encoding comes before the newline replacement, so the inserted <br> tags
					// stay markup while the user's text stays encoded.
					_lblDescription.Text = Server.HtmlEncode(taskEvent.Description).Replace("\n","<br>");
					
					_lblLastModifiedDate.Text = taskEvent.UpdateDate.ToString();
					_lblCreateDate.Text = taskEvent.CreateDate.ToString();
					_lblCreatedBy.Text = Server.HtmlEncode(taskEvent.CreatedBy.Name);
					_lblLastModifiedBy.Text = Server.HtmlEncode(taskEvent.UpdatedBy.Name);

				} else
					throw new Exception("You should specify an event ID!");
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
			// Uses the id saved in ViewState on first load.
			Response.Redirect("addeditevent.aspx?id=" + EventID);
		}

		private void _btnDelete_Click(object sender, EventArgs e) {
			mivilio.CRM.Data.Event.Remove(this.User, this.EventID);
			// After removal the user goes to the start page, because the event no longer exists.
			Response.Redirect("~/default.aspx");
		}

		/// <summary>
		/// Backed by the ViewState key 'ID'. Returns an empty string, not null, before a value is
		/// set.
		/// </summary>
		private string EventID {
			get { return (this.ViewState["ID"] != null) ? (string)this.ViewState["ID"] : string.Empty; }
			set { this.ViewState["ID"] = value; }
		}

	}
}
