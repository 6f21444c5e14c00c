/*
 * Runs the form for creating, editing or cloning a survey's name and description. Page_Load fills
 * the form from the survey named by "id". It stores that id in ViewState unless a non-empty
 * "clone" parameter is present, so a clone is saved as a new survey carrying the copied fields.
 * SaveSurvey validates the form, loads the stored survey if there is one, applies the fields and
 * saves. It returns the UniqueID or an empty string, and the Save and Save-and-New handlers
 * redirect only on a non-empty id.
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
	public class AddEditSurvey : alsaLixPage
	{
		protected System.Web.UI.WebControls.Label _lblSurveyName;
		protected System.Web.UI.WebControls.Label _lblOwner;
		protected System.Web.UI.WebControls.TextBox _txtDescription;
		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.Button _btnSaveAndNew;
		protected System.Web.UI.WebControls.TextBox _txtSurveyName;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldSurveyName;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected System.Web.UI.WebControls.Label lblSurveyOwner;
		protected System.Web.UI.WebControls.Label lblSurveyName;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblDescriptionInformation;
		protected System.Web.UI.WebControls.Label lblSurveyInformation;
		protected System.Web.UI.WebControls.Label lblSurvey;
		protected mivilio.CRM.Web.UI.Controls.Error errControl;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect with one argument ends the response, so an anonymous user never
			// reaches the form code.
			if (!User.Identity.IsAuthenticated) 
				Response.Redirect("./user/logon.aspx");

			if (!IsPostBack)
			{
				_lblSurveyName.Text=Resources.GetString("AddEditSurveyPage.NewSurvey.Text");
				_lblOwner.Text=User.Name;
				string id=Request["id"];
				if (id!=null)
				{
					string clone=Request["clone"];
					// For example, ?id=X shows survey X and edits it. ?id=X&clone=1 shows X's
					// values but leaves ViewState["ID"] unset, so SaveSurvey creates a new survey.
					if (clone==null || clone.Length==0)
						ViewState["ID"]=id;

					Survey a=new Survey(User,id);

					_lblSurveyName.Text=Server.HtmlEncode(a.Name);
					_txtSurveyName.Text=a.Name;
					_txtDescription.Text=a.Description;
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
			this._btnSaveAndNew.Click += new System.EventHandler(this._btnSaveAndNew_Click);
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Returns the saved survey's UniqueID, or String.Empty if validation fails or Save throws
		/// InvalidVersionException.
		/// </summary>
		private string SaveSurvey()
		{
			ValidatePage(errControl);
			if(IsValid)
			{
				Survey a=new Survey(User);
				// No stored id means a new survey, including the clone case, so Load is skipped
				// and Save inserts one.
				if( ViewState["ID"]!=null)
					a.Load((string)ViewState["ID"]);

				a.Name=_txtSurveyName.Text.Trim();
				a.Description=_txtDescription.Text;

				try
				{
					a.Save();
				}
				catch(InvalidVersionException)
				{
					// The conflict message uses the trimmed name typed into the form together with
					// the current URL.
					this.errControl.ErrorMessage = 
						String.Format(Resources.GetString("ErrorMessage.VersionAltered.Text"),
						_txtSurveyName.Text.Trim(), Request.Url);
					return String.Empty;
				}
				return a.UniqueID;
			}
			else
				return String.Empty;
		}

		private void _btnSave_Click(object sender, System.EventArgs e)
		{
			string id=SaveSurvey();
			if(id.Length>0) 
				Response.Redirect("viewSurvey.aspx?id="+id);
		}

		private void _btnSaveAndNew_Click(object sender, System.EventArgs e)
		{
			string id=SaveSurvey();
			// Passing false does not end the response, so the rest of the page lifecycle still
			// runs before the browser follows the redirect to an empty form.
			if( id.Length>0 ) 
				Response.Redirect("addeditSurvey.aspx",false);
		}

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			// With no stored id (a new or cloned survey), cancel falls back to the Surveys list.
			if( ViewState["ID"]!=null )
				goToLastPage("viewSurvey.aspx?id="+(string)ViewState["ID"]);
			else
				goToLastPage("Surveys.aspx");
		}
	}
}
