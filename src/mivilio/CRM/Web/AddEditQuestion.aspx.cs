/*
 * Runs the form for creating or editing one survey question. On first load, Page_Load fills the
 * form in one of two ways: from an existing question named by the "id" query parameter, or with a
 * survey name taken from the query string for a new question. It keeps in ViewState the values a
 * later postback needs. Save calls SaveQuestion, which loads the stored question when there is
 * one, copies the form fields onto it and saves it. SaveQuestion returns the question's UniqueID,
 * or an empty string when anything fails, and the click handler redirects only on a non-empty id.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Telerik.WebControls;

using mivilio.CRM.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Data.Exceptions;
using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web
{
	public class AddEditQuestion : alsaLixPage
	{
		protected System.Web.UI.WebControls.Label _lblOwner;
		protected System.Web.UI.WebControls.TextBox _txtSurveyName;
		protected System.Web.UI.WebControls.TextBox Textbox1;
		protected System.Web.UI.WebControls.TextBox _txtDescription;
		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected System.Web.UI.HtmlControls.HtmlInputHidden _hdnboID;
		protected System.Web.UI.WebControls.TextBox _txtSubject;
		protected System.Web.UI.WebControls.DropDownList _ddlQuestionTypes;
		protected System.Web.UI.WebControls.Label _lblQuestionName;
		protected System.Web.UI.HtmlControls.HtmlInputHidden _hdnboT;
		protected System.Web.UI.WebControls.RequiredFieldValidator vldSurveyName;
		protected System.Web.UI.WebControls.RequiredFieldValidator vldSubject;
		protected System.Web.UI.WebControls.Label lblQuestionOwner;
		protected System.Web.UI.WebControls.Label lblSurveyName;
		protected System.Web.UI.WebControls.Label lblSubject;
		protected System.Web.UI.WebControls.Label lblType;
		protected System.Web.UI.WebControls.Label lblQuestion;
		protected System.Web.UI.WebControls.Label lblQuestionInformation;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected mivilio.CRM.Web.UI.Controls.Error errControl;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect with one argument ends the response, so nothing below runs for an
			// anonymous user.
			if (!User.Identity.IsAuthenticated) 
				Response.Redirect("./user/logon.aspx");

			if (!IsPostBack)
			{
				_lblQuestionName.Text = Resources.GetString("AddEditQuestionPage.NewQuestion.Text");

				// The "bot" value lands in boID and the "boid" value in boT. The survey lookup
				// below uses boT, and both values must be non-blank before any survey is attached.
				string boID=Request["bot"];
				string boT=Request["boid"];

				if( boID!=null && boID.Trim().Length>0 && boT!=null && boT.Trim().Length>0 )
				{
					_hdnboID.Value=boT;
					_hdnboT.Value=boID;

					// SaveQuestion reads ViewState["boID"] back on the save postback to attach the
					// survey to the question.
					ViewState["boID"]=boT;
					_txtSurveyName.Text=new Survey(User,boT).Name;
				}

				string id=Request["id"];
				if( id!=null )
				{
					// Storing the id puts SaveQuestion and the cancel handler into edit mode.
					// Without it, a save creates a new question.
					ViewState["ID"]=id;
					SurveyQuestion c=new SurveyQuestion(User,id);

					_lblQuestionName.Text=Server.HtmlEncode(c.DisplayName);
					_lblOwner.Text=Server.HtmlEncode(User.Name);

					_txtSurveyName.Text=c.Survey.Name;
					_txtSubject.Text=c.Subject;
					// The dropdown values are the integer values of SurveyQuestionType, which
					// SaveQuestion casts back with Convert.ToInt32.
					_ddlQuestionTypes.SelectedValue=((int)c.Type).ToString();
					_txtDescription.Text=c.Description;
				}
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this._btnSave.Click += new System.EventHandler(this._btnSave_Click);
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Returns the saved question's UniqueID, or String.Empty when validation fails or the save
		/// hits a version conflict.
		/// </summary>
		private string SaveQuestion()
		{
			// IsValid is read only after ValidatePage has run with the error control.
			ValidatePage(errControl);
			if(IsValid)
			{
				SurveyQuestion c=new SurveyQuestion(User);

				// With no stored id the question starts empty and Save creates it. With an id, the
				// stored record is loaded first so fields the form does not set keep their values.
				if(ViewState["ID"]!=null)
					c.Load((string)ViewState["ID"]);

				c.Subject=_txtSubject.Text.Trim();
				c.Type=(SurveyQuestionType)Convert.ToInt32(_ddlQuestionTypes.SelectedValue);
				c.Description=_txtDescription.Text;
				// Only set when a survey was supplied on first load; otherwise a loaded question
				// keeps the survey it already has.
				if(ViewState["boID"]!=null)
					c.Survey=new Survey(User,(string)ViewState["boID"]);
				
				try
				{
					c.Save();
				}
				catch(InvalidVersionException)
				{
					// On InvalidVersionException the message is formatted with the question's
					// heading text and the current URL. The empty return keeps the user on the
					// form instead of redirecting.
					errControl.ErrorMessage = 
						String.Format(Resources.GetString("ErrorMessage.VersionAltered.Text"),
						_lblQuestionName.Text, Request.Url);
					return String.Empty;
				}
				return c.UniqueID;
			}
			else
				return String.Empty;
		}

		private void _btnSave_Click(object sender, System.EventArgs e)
		{
			string id=SaveQuestion();
			// An empty id means validation or the save failed, and the error control already holds
			// the reason.
			if( id.Length>0 ) 
				Response.Redirect("viewQuestion.aspx?id="+id);
		}

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			// When editing, cancel goes back toward the question's view page; when creating, it
			// goes toward default.aspx. Both routes go through goToLastPage.
			if( ViewState["ID"]!=null )
				goToLastPage("viewQuestion.aspx?id="+(string)ViewState["ID"]);
			else
				goToLastPage("default.aspx");
		}
	}
}
