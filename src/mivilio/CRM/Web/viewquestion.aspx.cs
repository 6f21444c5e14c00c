/*
 * Shows one survey question's details, chosen by the "id" request value, and offers edit and
 * delete actions. On first load it reads the question, HTML-encodes its text fields into labels
 * and keeps the id in view state. Whenever the request carries an id, it also attaches a
 * confirmation prompt to the delete button. The edit and delete handlers read the id back from
 * view state, so they depend on the first load having stored it.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Summary description for ViewQuestion.
	/// </summary>
	public class ViewQuestion : alsaLixPage
	{
		protected System.Web.UI.WebControls.Label _lblSubject;
		protected System.Web.UI.WebControls.Label _lblDescription;
		protected System.Web.UI.WebControls.Label _lblViewQuestion;
		protected System.Web.UI.WebControls.Label _lblOwner;
		protected System.Web.UI.WebControls.Label _lblSurveyName;
		protected System.Web.UI.WebControls.Label _lblQuestionType;
		protected System.Web.UI.WebControls.Button _btnDelete;
		protected System.Web.UI.WebControls.Label _lblCreatedBy;
		protected System.Web.UI.WebControls.Label _lblCreateDate;
		protected System.Web.UI.WebControls.Label _lblLastModifiedBy;
		protected System.Web.UI.WebControls.Label _lblLastModifiedDate;
		protected System.Web.UI.WebControls.Label lblType;
		protected System.Web.UI.WebControls.Label lblSubject;
		protected System.Web.UI.WebControls.Label lblQuestionOwner;
		protected System.Web.UI.WebControls.Label lblSurveyName;
		protected System.Web.UI.WebControls.Label lblQuestion;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblModifiedBy;
		protected System.Web.UI.WebControls.Label lblCreatedBy;
		protected System.Web.UI.WebControls.Button _btnEdit;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Anonymous users go to the logon page, and Response.Redirect(string) ends the
			// response there, so no question is loaded for them.
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			if (Request["id"] != null)
			{
				SurveyQuestion _question = new SurveyQuestion(User,Request["id"]);

				// JavaScriptStringEncode without its quote option adds no quotes, so the resource
				// text must quote the whole message for it to be a valid confirm argument.
				string alertScript = Resources.GetString("DeleteButton.Confirm").Replace("{0}",HttpUtility.JavaScriptStringEncode(_question.DisplayName));
				_btnDelete.Attributes.Add("onclick","return window.confirm(" + alertScript + ")");
			}
		
			if (!IsPostBack)
			{
				string _questionID = Request["id"];
				// On a first load without an id the page throws instead of showing empty labels.
				if (_questionID != null)
				{
					// Postbacks from the edit and delete buttons take the id from here.
					ViewState["ID"] = _questionID;
					SurveyQuestion _question = new SurveyQuestion(User,_questionID);
					
					//details info
					_lblOwner.Text = Server.HtmlEncode(new CRMUser(User, _question.OwnerID).Name);
					_lblViewQuestion.Text = Server.HtmlEncode(_question.DisplayName);
					_lblSurveyName.Text = Server.HtmlEncode(_question.Survey.Name);
					_lblQuestionType.Text = _question.Type.ToString();
					_lblSubject.Text = Server.HtmlEncode(_question.Subject);

					// Encoding happens before newlines become break tags, so only those tags reach
					// the page as markup.
					_lblDescription.Text = Server.HtmlEncode(_question.Description).Replace("\n","<br>");
					_lblLastModifiedDate.Text = _question.UpdateDate.ToString();
					_lblCreateDate.Text = _question.CreateDate.ToString();
					_lblCreatedBy.Text = Server.HtmlEncode(_question.CreatedBy.Name);
					_lblLastModifiedBy.Text = Server.HtmlEncode(_question.UpdatedBy.Name);
				}
				else
					throw new Exception("You should specify a note ID!");
			}
		}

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
			this._btnEdit.Click += new System.EventHandler(this._btnEdit_Click);
			this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void _btnEdit_Click(object sender, System.EventArgs e)
		{
			// The edit page receives the same id from view state.
			Response.Redirect("addeditquestion.aspx?id=" + (string)ViewState["ID"]);
		}

		private void _btnDelete_Click(object sender, System.EventArgs e)
		{
			// The parent survey is looked up before the question is removed, so the redirect can
			// return to that survey.
			string surveyID = new SurveyQuestion(User, (string)ViewState["ID"]).Survey.UniqueID;
			SurveyQuestion.Remove(User, (string)ViewState["ID"]);
			Response.Redirect("viewSurvey.aspx?id=" + surveyID);
		}
	}
}
