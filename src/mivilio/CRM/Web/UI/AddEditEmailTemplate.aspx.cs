/*
 * Lets a signed-in user create, edit or clone an e-mail template. On the first load it fills the
 * format combo and the business-object list, and when the query carries "id" it copies that
 * template into the controls. Save builds an EmailTemplate, loads the existing one only when
 * ViewState holds an ID, copies the form values onto it, saves it and redirects to the view page.
 * A client script block supplies per-type property arrays for the SetProperties and
 * SetVariableName handlers attached to the two variable dropdowns.
 */
namespace mivilio.CRM.Web.UI
{
	#region USING

	#region Directives

	using System;
	using System.Collections;
	using System.Text;
	using System.Globalization;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Web.Mail;

	using mivilio.CRM.Mail;
	using mivilio.CRM.Data;
	using mivilio.CRM.Data.MetaData;
	using mivilio.CRM.Data.MetaData.Collections;

	#endregion

	#endregion

	/// <summary>
	/// Custom Web Page for Add/Edit E-Mail Template Page
	/// </summary>
	public class AddEditEmailTemplatePage : mivilio.CRM.Web.UI.alsaLixPage
	{
		#region UI CONTROLS

		protected System.Web.UI.WebControls.Label _lblEmailTemplate;
		protected System.Web.UI.WebControls.Label lblEditEmailTemplate;
		protected System.Web.UI.WebControls.Label lblEmailTemplateName;
		protected Telerik.WebControls.RadTextBox _txtTemplateName;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldTemplateName;
		protected System.Web.UI.WebControls.Label lblEmailFormat;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected Telerik.WebControls.RadTextBox _txtDescription;
		protected System.Web.UI.WebControls.Label _lblVisibility;
		protected System.Web.UI.WebControls.RadioButton _rdbMeOnly;
		protected System.Web.UI.WebControls.RadioButton _rdbAllUsers;
		protected System.Web.UI.WebControls.Label lblInsertVariable;
		protected System.Web.UI.WebControls.DropDownList _ddlBOType;
		protected System.Web.UI.WebControls.DropDownList _ddlBOProperty;
		protected System.Web.UI.WebControls.TextBox _txtValue;
		protected System.Web.UI.WebControls.Label lblSubject;
		protected Telerik.WebControls.RadTextBox _txtSubject;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldSubject;
		protected System.Web.UI.WebControls.Label lblBody;
		protected Telerik.WebControls.RadEditor _txtBody;
		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected System.Web.UI.HtmlControls.HtmlButton _btnInsertValue;
		protected Telerik.WebControls.RadComboBox _ddlEmailFormat;

		protected mivilio.CRM.Web.UI.Controls.Error errControl;
		/// <summary>
		/// Mirrors the chosen body format as "html" or "text" for the client side; it is refreshed
		/// on every load and on every format change.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden _hdn_ddlEmailFormat;

		#endregion

		#region EVENT HANDLERS

		/// <summary>
		/// Initialize Controls
		/// </summary>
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
			_ddlEmailFormat.SelectedIndexChanged += new Telerik.WebControls.RadComboBoxSelectedIndexChangedEventHandler(this._ddlEmailFormat_SelectedIndexChanged);
			this._btnSave.Click += new System.EventHandler(this._btnSave_Click);
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// UI Events
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect(string) ends the response, so an anonymous user never reaches the
			// control setup below.
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("~/user/logon.aspx");

			// Removing first leaves exactly one handler on the attribute however often the page
			// loads.
			this._ddlBOProperty.Attributes.Remove("onchange");
			this._ddlBOProperty.Attributes.Add("onchange", "SetVariableName();return false;");

			this._ddlBOType.Attributes.Remove("onchange");
			this._ddlBOType.Attributes.Add("onchange", "SetProperties();return false;");
			
			// Script blocks are not kept between requests, so the property arrays are registered
			// on postbacks too.
			RegisterClientScript();
			this._btnInsertValue.InnerText= Resources.GetString("AddEditEmailTemplatePage._btnInsertValue.Text");
			
			if (!IsPostBack)
			{
				this._txtBody.Language = CultureInfo.CurrentCulture.Name;
				this._ddlEmailFormat.Items.Add(new Telerik.WebControls.RadComboBoxItem("HTML", "html"));
				this._ddlEmailFormat.Items.Add(new Telerik.WebControls.RadComboBoxItem("Text", "text"));

				// Load Business Objects
				SortedList sl =  new SortedList();
				sl.Add("Contact","Contact");
				sl.Add("Lead","Lead");
				sl.Add("Account","Account");
				// The SortedList orders the dropdown entries by key, and NONE is both an entry and
				// the default selection.
				sl.Add(NONE,NONE);

				UIHelpers._LoadDDL(ref this._ddlBOType,sl,NONE);

				string emailid =  base.Request["id"] as string;
				string clone   = base.Request["clone"] as string;
				if (emailid != null)
				{
					// The ID is kept only for a plain edit; with a non-empty clone value the
					// fields are prefilled but ViewState has no ID, so Save stores a new template.
					if(clone == null || clone.Length == 0)
					{
						ViewState["ID"] = emailid;
					}
					EmailTemplate et =  new mivilio.CRM.Mail.EmailTemplate(User);
					et.Load(emailid);
                    
					this._txtTemplateName.Text = et.Name;
					if(et.MailType == MailFormat.Html)
					{
						this._txtBody.RenderAsTextArea = false;
						this._ddlEmailFormat.SelectedValue  = "html";
					}
					else
					{
						this._txtBody.RenderAsTextArea = true;
						this._ddlEmailFormat.SelectedValue  = "text";
					}
					// A null owner means the template is shared with all users, and Save writes
					// the same mapping back.
					if (et.Owner == null)
					{
						this._rdbMeOnly.Checked = false;
						this._rdbAllUsers.Checked  = true;
					}
					else
					{
						this._rdbMeOnly.Checked = true;
						this._rdbAllUsers.Checked = false;
					}
					this._txtDescription.Text = et.Description;
					this._txtSubject.Text = et.MailSubject;
					this._txtBody.Html = et.MailBody;
				}
			}

			//Save the Format Type 
			if((_ddlEmailFormat.SelectedValue.ToLower()) == "text")
				_hdn_ddlEmailFormat.Value = "text";
			else if((_ddlEmailFormat.SelectedValue.ToLower()) == "html")
				_hdn_ddlEmailFormat.Value = "html";
		}

		/// <summary>
		/// Change Format Type
		/// </summary>
		private void _ddlEmailFormat_SelectedIndexChanged(object o, Telerik.WebControls.RadComboBoxSelectedIndexChangedEventArgs e)
		{
			// Going to text copies the editor's Text value into Html, so existing markup is
			// replaced; going back to HTML restores nothing.
			if((_ddlEmailFormat.SelectedValue.ToLower()) == "text")
			{
				this._txtBody.RenderAsTextArea = true;
				this._txtBody.Html = this._txtBody.Text;
				_hdn_ddlEmailFormat.Value = "text";
			}
			else if((_ddlEmailFormat.SelectedValue.ToLower()) == "html")
			{
				this._txtBody.RenderAsTextArea = false;
				_hdn_ddlEmailFormat.Value = "html";
			}
		}

		/// <summary>
		/// Save and Return to ViewEmailTemplate.aspx
		/// </summary>
		private void _btnSave_Click(object sender, System.EventArgs e)
		{
			// Errors are reported through errControl, and IsValid then decides whether anything is
			// saved.
			ValidatePage(this.errControl);

			if (IsValid)
			{
				EmailTemplate et =  new EmailTemplate(User);
				// Without an ID the template stays new, so Save creates a record instead of
				// updating one.
				if (ViewState["ID"] != null)
					et.Load((string)ViewState["ID"]);

				if (this._rdbMeOnly.Checked)
					et.Owner = User;
				else 
					et.Owner = null;

				et.Name=this._txtTemplateName.Text;
				et.Description = this._txtDescription.Text;
				et.MailSubject = this._txtSubject.Text;

				// If the value is neither "text" nor "html", MailType and MailBody keep their
				// loaded or default values.
				if(this._ddlEmailFormat.SelectedValue.ToLower() == "text")
				{
					et.MailType = MailFormat.Text;
					et.MailBody = this._txtBody.Text;
				}
				else if(this._ddlEmailFormat.SelectedValue.ToLower() == "html")
				{
					et.MailType = MailFormat.Html;
					et.MailBody = this._txtBody.Html;
				}

				et.Save();

				// UniqueID is read after Save, so a new template redirects to its own view page.
				Response.Redirect("vemailt.aspx?id=" + et.UniqueID);
			}
		}

		/// <summary>
		/// Return to the e-mail templates list
		/// </summary>
		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			this.goToLastPage("~/admin/email/emailtemplates.aspx");
		}

		#endregion

		#region PRIVATE METHODS

		/// <summary>
		/// Registers client scrip
		/// </summary>
		private void RegisterClientScript()
		{
			// The key stops a second registration of the same block within one request.
			if (!this.Page.IsClientScriptBlockRegistered("AEEMAILT_CLIENT_SCRIPT"))
			{
				StringBuilder sb = new StringBuilder();

				//Client Script
				sb.Append("<script>\n\t");
				// The order Account, Lead, Contact must match the order of the property arrays
				// below, because botypes[i] pairs with properties[i].
				sb.Append("botypes = new Array('Account','Lead','Contact');");
				sb.Append("properties = new Array(");
				sb.Append("new ");
				sb.Append(BuildClientScriptPropertiesArray("Account"));
				sb.Append(",");
				sb.Append("new ");
				sb.Append(BuildClientScriptPropertiesArray("Lead"));
				sb.Append(",");
				sb.Append("new ");
				sb.Append(BuildClientScriptPropertiesArray("Contact"));
				sb.Append(");");
				sb.Append("</script>");
				
				//Register Script Block
				this.Page.RegisterClientScriptBlock("AEEMAILT_CLIENT_SCRIPT",sb.ToString());
			}
		}

		/// <summary>
		/// Builders client script
		/// </summary>
		private string BuildClientScriptPropertiesArray(string boType)
		{
			try
			{
				// Any exception from the metadata lookup is swallowed, and the method returns an
				// empty "Array()" instead.
				CRMMetaDataManager mgr = new CRMMetaDataManager(User);

				CRMPropertyCollection coll = mgr.FindStaticProperties("mivilio.CRM.Data." + boType);

				SortedList sorted = new SortedList();

				int i = 0;
				foreach(CRMProperty p in coll)
				{
					// Appending the counter keeps keys unique when two properties share a display
					// name, for example "Name0" and "Name1", while still sorting by display name.
					sorted.Add(p.DisplayName + i,p);
					i++;
				}

				StringBuilder sb = new StringBuilder();

				// Make the array
				sb.Append("Array(");
				// The first inner array pairs an empty value with NONE, giving the client list a
				// placeholder option.
				sb.Append(string.Format("new Array('','{0}'),",NONE));

				int j=0;
				foreach(DictionaryEntry entry in sorted)
				{
					CRMProperty p = entry.Value as CRMProperty;

					if(p != null)
					{
						// Each entry pairs a variable token with its label; for example, a Contact
						// property keyed Email gives '$Contact_Email'.
						sb.Append(string.Format("new Array('${0}_{1}','{2}')",boType,p.Key,p.DisplayName));

						// j counts every sorted entry, so a comma follows each entry except the
						// last one.
						if(j < sorted.Count - 1)
							sb.Append(",");
					}

					j++;
				}
				
				sb.Append(")");

				//Return
				return sb.ToString();
			}
				
			catch
			{
			}
				
			return "Array()";
		}

		#endregion
	}
}
