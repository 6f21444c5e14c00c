/*
 * Shows one survey read-only to a signed-in user and offers edit, clone and delete actions. On the
 * first load, the page reads the id query value and keeps it in ViewState. It then builds a Survey
 * for the current user and fills the labels and the questions control. On postbacks, the button
 * handlers read that id back from ViewState. Every request that carries an id also rebuilds the
 * delete button's confirmation script.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Data;

namespace mivilio.CRM.Web
{
	public class ViewSurvey : alsaLixPage
	{
		protected System.Web.UI.WebControls.Label _lblViewSurvey;
		protected System.Web.UI.WebControls.Label _lblOwner;
		protected System.Web.UI.WebControls.Label _lblSurveyName;
		protected System.Web.UI.WebControls.Label _lblCreatedBy;
		protected System.Web.UI.WebControls.Label _lblCreateDate;
		protected System.Web.UI.WebControls.Label _lblLastModifiedBy;
		protected System.Web.UI.WebControls.Label _lblLastModifiedDate;
		protected System.Web.UI.WebControls.Label _lblDescription;
		protected System.Web.UI.WebControls.Button _btnEdit;
		protected System.Web.UI.WebControls.Button _btnDelete;
		protected System.Web.UI.WebControls.Button _btnClone;
		protected Label lblDescription;
		protected Label lblSurveyName;
		protected Label lblSurveyOwner;
		protected Label lblSurvey;
		protected Label lblModifiedBy;
		protected Label lblCreatedBy;		
		protected mivilio.CRM.Web.UserControls.Questions _questions;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Anonymous users are redirected before any survey lookup, because the later code
			// casts User to ICRMUser.
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");
			if(Request["id"] != null)
			{
				Survey survey = new Survey((mivilio.CRM.Security.ICRMUser)User, Request["id"]);
				// The survey's display name replaces {0} in the resource text, JavaScript-encoded
				// so quotes in the name cannot end the script string early.
				string confirm=Resources.GetString("DeleteButton.Confirm").Replace("{0}", HttpUtility.JavaScriptStringEncode(survey.DisplayName));
				this._btnDelete.Attributes.Add("onclick", "return window.confirm(" + confirm + ")");
			}
			if (!this.IsPostBack)
			{

				string id;
				id = Request["id"];
				if (id != null)
				{
					// ViewState holds the id so the Edit, Delete and Clone clicks on postback act
					// on this survey.
					ViewState["ID"] = id;
					
					Survey survey = new Survey((mivilio.CRM.Security.ICRMUser)this.User, id);
					
					// The owner's name comes from a CRMUser built from survey.OwnerID in the
					// current user's context.
					this._lblOwner.Text = Server.HtmlEncode(new mivilio.CRM.Security.CRMUser((mivilio.CRM.Security.ICRMUser)this.User, survey.OwnerID).Name);
					this._lblViewSurvey.Text = Server.HtmlEncode(survey.Name);					

					this._lblSurveyName.Text = Server.HtmlEncode(survey.Name);
					this._lblLastModifiedDate.Text = survey.UpdateDate.ToString();
					this._lblCreateDate.Text = survey.CreateDate.ToString();
					this._lblCreatedBy.Text = Server.HtmlEncode(((System.Security.Principal.IIdentity)survey.CreatedBy).Name);
					this._lblLastModifiedBy.Text = Server.HtmlEncode(((System.Security.Principal.IIdentity)survey.UpdatedBy).Name);
					// The description is encoded first and then has its newlines swapped for <br>,
					// so line breaks show while any other markup in the text stays literal.
					this._lblDescription.Text = Server.HtmlEncode(survey.Description).Replace("\n","<br>");
					
					_questions.LoadData(survey.Questions,survey);
				}
				else
					throw new Exception("You should specify a contact ID!");          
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
			this._btnEdit.Click += new System.EventHandler(this._btnEdit_Click);
			this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
			this._btnClone.Click += new System.EventHandler(this._btnClone_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void _btnEdit_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("addeditSurvey.aspx?id=" + (string) ViewState["ID"]);
		}

		private void _btnDelete_Click(object sender, System.EventArgs e)
		{
			// The survey is removed through the current user's context before redirecting to the
			// survey list.
			Survey.Remove((mivilio.CRM.Security.ICRMUser)User, (string)ViewState["ID"]);
			Response.Redirect("Surveys.aspx");
		}
		private void _btnClone_Click(object sender, System.EventArgs e)
		{
			// Passes clone=yes with the id to the same edit page the Edit button opens.
			Response.Redirect("addeditSurvey.aspx?id=" + (string) ViewState["ID"]+"&clone=yes");
		}
		
		
	}
}
