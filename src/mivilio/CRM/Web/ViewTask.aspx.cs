/*
 * Shows one CRM task as a read-only page: on the first request it loads the task named by the "id"
 * query value, fills labels with its fields, and lists its related business objects as links. The
 * task ID is stored in view state so the Edit and Delete postbacks can act on it later. The Delete
 * and Edit buttons are hidden when the user lacks those rights. The follow-up buttons pass the
 * related objects' IDs and types to the add pages.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Data;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Summary description for ViewTask.
	/// </summary>
	public class ViewTaskPage  : mivilio.CRM.Web.UI.alsaLixPage
	{		
		#region Web controls
        /// <summary>
        /// Protected fields are bound by ID to the server controls declared in the page markup.
        /// </summary>
        protected System.Web.UI.WebControls.Label _lblViewTask;
        protected System.Web.UI.WebControls.HyperLink _hlkContactEmail;
        protected System.Web.UI.WebControls.Button _btnEdit;
        protected System.Web.UI.WebControls.Button _btnDelete;
        protected System.Web.UI.WebControls.Label _lblCreateDate;
        protected System.Web.UI.WebControls.Label _lblLastModifiedDate;
        protected System.Web.UI.WebControls.Label _lblCreatedBy;
        protected System.Web.UI.WebControls.Label _lblLastModifiedBy;
        protected System.Web.UI.WebControls.Label _lblContactTitle;
        protected System.Web.UI.WebControls.HyperLink _hlkContactAccount;
        protected System.Web.UI.WebControls.Label _lblDescription;
        protected System.Web.UI.WebControls.Label _lblContactName;
        protected System.Web.UI.WebControls.Label _lblAssignedTo;
        protected System.Web.UI.WebControls.Label _lblSubject;
        protected System.Web.UI.WebControls.Label _lblStatus;
        protected System.Web.UI.WebControls.Label _lblPriority;
        protected System.Web.UI.WebControls.Label _lblRelatedTo;
        protected System.Web.UI.WebControls.Label _lblDueDate;
        protected System.Web.UI.WebControls.Button btnCreateFollowupTask;
        protected System.Web.UI.WebControls.Label lblDescription;
        protected System.Web.UI.WebControls.Label lblStatus;
        protected System.Web.UI.WebControls.Label lblPriority;
        protected System.Web.UI.WebControls.Label lblDueDate;
        protected System.Web.UI.WebControls.Label lblSubject;
        protected System.Web.UI.WebControls.Label lblTask;
        protected System.Web.UI.WebControls.Label lblAssignedTo;
        protected System.Web.UI.WebControls.Label lblRelatedTo;
        protected System.Web.UI.WebControls.Label lblModifiedBy;
        protected System.Web.UI.WebControls.Label lblCreatedBy;
        protected System.Web.UI.WebControls.Label _lblTaskDetail;
        protected System.Web.UI.WebControls.Label lblType;
        protected System.Web.UI.WebControls.Label _lblType;
        protected System.Web.UI.WebControls.Button btnCreateFollowupEvent;
        #endregion

        #region Page_Load event

        private void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect(string) ends the response, so an anonymous user never reaches the
			// loading code below.
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			// Data is read only on the first request; postbacks from the Edit and Delete buttons
			// rely on TaskID kept in view state.
			if(!IsPostBack)
			{        
				string taskid = Request["id"];				
				if(taskid != null && taskid.Trim().Length > 0)
				{
					TaskID = taskid ;
					mivilio.CRM.Data.Task _task = new mivilio.CRM.Data.Task(User , TaskID) ;
                    if (_task.IsDeleted)
                        throw new Exception(Resources.GetString("ErrorMessage.AccessDeletedObject.Text"));

					//	Check permissions.
					if(UserActions.CanDelete(User , _task))
					{
						// The display name is JavaScript-encoded before it goes into the confirm
						// script, so quotes in a name cannot break the script.
						string _deleteConfirm = Resources.GetString("DeleteButton.Confirm").Replace("{0}" , HttpUtility.JavaScriptStringEncode(_task.DisplayName));
						// Returning the confirm result cancels the postback when the user clicks
						// Cancel.
						this._btnDelete.Attributes.Add("onclick" , "return window.confirm("+ _deleteConfirm+ ")") ;
					}
					else
						this._btnDelete.Visible = false ;

					if(!UserActions.CanEdit(User , _task))
						this._btnEdit.Visible = false ;
                    
                    this._lblViewTask.Text = Server.HtmlEncode(_task.Subject);
					this._lblAssignedTo.Text = Server.HtmlEncode(_task.AssignedTo.Name);
                    this._lblSubject.Text = Server.HtmlEncode(_task.Subject);                    
					// DateTime.MinValue marks a task with no due date, which is shown as an empty
					// label.
					this._lblDueDate.Text = _task.DateDue == DateTime.MinValue ? "" : _task.DateDue.ToShortDateString();
                    this._lblStatus.Text = Server.HtmlEncode(_task.Status);
                    this._lblType.Text = Server.HtmlEncode(_task.Type);
                    this._lblPriority.Text = Server.HtmlEncode(_task.Priority);

					//Build relate to string.
					string _params = "";
					// When there are no related objects, _params stays empty and the follow-up
					// buttons open blank add forms.
					if(_task.RelatedTo.Count > 0 )
					{
						int i = 0 ;
						string _strBOID = "" ;
						string _strBOType = "";
						// Parallel arrays keep each object's ID and type name at the same index so
						// the two lists can be joined in step.
						string[] _boTypes = new string[_task.RelatedTo.Count];
						string[] _boids = new string[_task.RelatedTo.Count];
						foreach(BusinessObject _bo in _task.RelatedTo)
						{
							_strBOID = _bo.UniqueID ;
							_strBOType = _bo.GetType().Name ;
							_boids[i] = _strBOID ;
							_boTypes[i] = _strBOType ;

							HyperLink _hlkBO = new HyperLink() ;
							_hlkBO.Text = Server.HtmlEncode(_bo.DisplayName);
							_hlkBO.NavigateUrl = BuildViewBOUrl(_bo) ;

							this._lblRelatedTo.Controls.Add(_hlkBO) ;
							i++;
							// A line break goes between links only, not after the last one.
							if(i < _task.RelatedTo.Count)
								this._lblRelatedTo.Controls.Add(new LiteralControl("<br>")) ;
						}
						// For example, an Account "a1" and a Contact "c7" give
						// "?boid=a1$c7&bot=Account$Contact".
						_params = "?boid=" + String.Join( "$" , _boids) + "&bot=" + String.Join("$" , _boTypes) ;
					}

					// Plain-text descriptions are HTML-encoded before newlines become <br>, so
					// only those line breaks render as markup. Other formats are passed through
					// HtmlSanitizer instead.
					if(_task.DescriptionFormat == DescriptionFormat.Text )
						this._lblDescription.Text = Server.HtmlEncode(_task.Description).Replace("\n", "<br>");
					else
						this._lblDescription.Text = new Ganss.Xss.HtmlSanitizer().Sanitize(_task.Description);

					this._lblLastModifiedDate.Text = _task.UpdateDate.ToString();
					this._lblCreateDate.Text = _task.CreateDate.ToString();						
					this._lblCreatedBy.Text = Server.HtmlEncode(_task.CreatedBy.Name);
					this._lblLastModifiedBy.Text = Server.HtmlEncode(_task.UpdatedBy.Name);

					// Both follow-up buttons navigate in the browser, and "return false" stops the
					// form from posting back.
					this.btnCreateFollowupTask.Attributes.Add("onclick" , "document.location.href='addedittask.aspx" + _params + "';return false;") ;
                    this.btnCreateFollowupEvent.Attributes.Add("onclick", "document.location.href='addeditevent.aspx" + _params + "';return false;");
				}
				else
					throw new System.Exception("You should specify a task ID!") ;
			}
		}

		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//

			InitializeComponent();
			// Handlers are wired in InitializeComponent before base.OnInit runs, so Page_Load is
			// attached before the Load event fires.
			base.OnInit(e);
		}
		#endregion
		  		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this._btnEdit.Click += new System.EventHandler(this._btnEdit_Click);
			this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void _btnEdit_Click(object sender, System.EventArgs e)
		{			
			// TaskID comes from view state here, because the query string is not read on postback.
			Response.Redirect("addedittask.aspx?id=" + this.TaskID) ;
		}

		internal static string BuildViewBOUrl(BusinessObject bo)
		{
			string _retVal = string.Empty;

			// The switch is on the runtime type name, so a subclass with a different name falls
			// through to the default case.
			switch(bo.GetType().Name)
			{
				case "Account":
					// For a Contact with UniqueID "c7", this gives "~/vbo.aspx?bot=Contact&id=c7";
					// each listed type builds the same pattern.
					_retVal = "~/vbo.aspx?bot=" + bo.GetType().Name + "&id=" + bo.UniqueID;
					break;

				case "Contact":
					_retVal = "~/vbo.aspx?bot=" + bo.GetType().Name + "&id=" + bo.UniqueID;
					break;

				case "Lead":
					_retVal = "~/vbo.aspx?bot=" + bo.GetType().Name + "&id=" + bo.UniqueID;
					break;

				case "Campaign":
					_retVal = "~/vbo.aspx?bot=" + bo.GetType().Name + "&id=" + bo.UniqueID;
					break;
				case "Case":
					_retVal = "~/vbo.aspx?bot=" + bo.GetType().Name + "&id=" + bo.UniqueID;
					break;
				case "Opportunity":
					_retVal = "~/vbo.aspx?bot=" + bo.GetType().Name + "&id=" + bo.UniqueID;
					break;
				default:
					// Unknown types get "#", so their link stays on the current page.
					_retVal = "#";
					break;
			}
			
			return _retVal ;
		}

		private void _btnDelete_Click(object sender, System.EventArgs e)
		{			
			// The task is removed using the ID kept from the first load, and then the user is sent
			// to the home page.
			mivilio.CRM.Data.Task.Remove(User, TaskID) ;
			Response.Redirect("~/default.aspx");
		}		
		
		private string TaskID
		{
			// Returns an empty string until Page_Load has stored an ID on the first request.
			get{ return this.ViewState["ID"] != null ? (string) this.ViewState["ID"] : string.Empty;}
			set{ this.ViewState["ID"] = value;}
		}
    }
}
