/*
 * Runs an administrator-only wizard that adds a custom field to a business object type or edits an
 * existing one, storing it through CRMMetaDataManager. Page_Load resolves the business object type
 * from the "bot" request value and fills the relationship target list. When a "key" is given, it
 * also preloads the property and remembers its key in ViewState. Every wizard button uses one of
 * three handlers: Next moves from the type choice to a type-specific page, then to a summary page,
 * then saves; Prev steps back; Cancel leaves. The checked type radio button decides the page
 * shown, the summary text, and the datatype and facets that Save writes.
 */
using System;
using System.Data;
using System.Collections;
using System.Web.Security;
using System.Web.UI;

using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Wizard page whose only step state is UDFWizard.SelectedIndex. The checked type radio button
	/// is read again on each step to pick the page, the summary and the saved datatype.
	/// </summary>
	public class AddEditUDFPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		/// <summary>
		/// Type choice radio buttons for the first step. GoToStep2, GoToStep3, Save and
		/// LoadProperty all test them in if/else chains, so the first checked one in each chain
		/// wins.
		/// </summary>
		protected System.Web.UI.WebControls.RadioButton _chkRelationship;
		protected System.Web.UI.WebControls.RadioButton _chkCheckBox;
		protected System.Web.UI.WebControls.Label _lblCheckBox;
		protected System.Web.UI.WebControls.RadioButton _chkCurrency;
		protected System.Web.UI.WebControls.Label _lblCurrency;
		protected System.Web.UI.WebControls.RadioButton _chkDate;
		protected System.Web.UI.WebControls.Label _lblDate;
		protected System.Web.UI.WebControls.RadioButton _chkEmail;
		protected System.Web.UI.WebControls.Label _lblEmail;
		protected System.Web.UI.WebControls.RadioButton _chkNumber;
		protected System.Web.UI.WebControls.Label _lblNumber;
		protected System.Web.UI.WebControls.RadioButton _chkPercent;
		protected System.Web.UI.WebControls.Label _lblPercent;
		protected System.Web.UI.WebControls.RadioButton _chkPhone;
		protected System.Web.UI.WebControls.Label _lblPhone;
		protected System.Web.UI.WebControls.RadioButton _chkPicklist;
		protected System.Web.UI.WebControls.RadioButton _chkText;
		protected System.Web.UI.WebControls.Label _lblText;
		protected System.Web.UI.WebControls.RadioButton _chkTextArea;
		protected System.Web.UI.WebControls.RadioButton _chkURL;
		protected System.Web.UI.WebControls.Label _lblURL;
		// START PAGE CONTROLS
		protected System.Web.UI.WebControls.Button _btnStartNext;
		protected System.Web.UI.WebControls.Button _btnStartCancel;
		//
		// GENERIC PAGE CONTROLS
		protected System.Web.UI.WebControls.Button _btnGenericNext;
		protected System.Web.UI.WebControls.Button _btnGenericCancel;
		protected System.Web.UI.WebControls.Button _btnGenericPrev;
		protected System.Web.UI.WebControls.Label _lblStartInformation;
		protected System.Web.UI.WebControls.Label _lblGenericInformation;
		protected System.Web.UI.WebControls.Label _lblGenericFieldLabel;
		/// <summary>
		/// The generic page inputs are shared by the date, email, phone, URL and text-area choices,
		/// and Save reads these same boxes for all five.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox _txtGenericFieldLabel;
		protected System.Web.UI.WebControls.Label _lblGenericFieldName;
		protected System.Web.UI.WebControls.TextBox _txtGenericFieldName;
		protected System.Web.UI.WebControls.Label _lblGenericDescription;
		protected System.Web.UI.WebControls.TextBox _txtGenericDescription;

		// FINISH PAGE CONTROLS
		protected System.Web.UI.WebControls.Label _lblFinishInformation;
		protected System.Web.UI.WebControls.Label _lblFinishLabel;
		protected System.Web.UI.WebControls.Label _lblFinishLabelValue;
		protected System.Web.UI.WebControls.Label _lblFinishDataType;
		protected System.Web.UI.WebControls.Label _lblFinishDataTypeValue;
		protected System.Web.UI.WebControls.Label _lblFinishDescription;
		protected System.Web.UI.WebControls.Label _lblFinishDescriptionValue;
		protected System.Web.UI.WebControls.Button _btnFinishPrev;
		protected System.Web.UI.WebControls.Button _btnFinishSave;
		protected System.Web.UI.WebControls.Button _btnFinishCancel;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredGenericFieldLabel;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredGenericFieldName;

		// GENERIC
		protected System.Web.UI.WebControls.RegularExpressionValidator _vldRegexGenericFieldName;
		protected System.Web.UI.WebControls.Label _lblCheckboxInformation;
		protected System.Web.UI.WebControls.Label _lblCheckboxFieldLabel;
		protected System.Web.UI.WebControls.TextBox _txtCheckboxFieldLabel;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredCheckboxFieldLabel;
		protected System.Web.UI.WebControls.Label _lblCheckboxFieldName;
		protected System.Web.UI.WebControls.TextBox _txtCheckboxFieldName;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredCheckboxFieldName;

		// CHECKBOX
		protected System.Web.UI.WebControls.RegularExpressionValidator _vldRegexCheckboxFieldName;
		protected System.Web.UI.WebControls.Label _lblCheckboxDescription;
		protected System.Web.UI.WebControls.TextBox _txtCheckboxDescription;
		protected System.Web.UI.WebControls.Label _lblCheckboxDefaultValue;
		protected System.Web.UI.WebControls.RadioButton _rdoCheckboxChecked;
		protected System.Web.UI.WebControls.RadioButton _rdoCheckboxUncheked;
		protected System.Web.UI.WebControls.Button _btnCheckboxPrev;
		protected System.Web.UI.WebControls.Button _btnCheckboxNext;
		protected System.Web.UI.WebControls.Button _btnCheckboxCancel;
		protected System.Web.UI.WebControls.Label _lblNumberInformation;
		protected System.Web.UI.WebControls.Label _lblNumberFieldLabel;
		protected System.Web.UI.WebControls.TextBox _txtNumberFieldLabel;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredNumberFieldLabel;
		protected System.Web.UI.WebControls.Label _lblNumberLength;
		/// <summary>
		/// Length and decimals may be left blank. Save treats blank decimals as an integer field
		/// and a blank length as no precision facet.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox _txtNumberLength;
		protected System.Web.UI.WebControls.CompareValidator _vldCompareNumberLength;
		protected System.Web.UI.WebControls.Label _lblNumberDecimals;
		protected System.Web.UI.WebControls.TextBox _txtNumberDecimals;
		protected System.Web.UI.WebControls.CompareValidator _vldCompareNumberDecimals;
		protected System.Web.UI.WebControls.Label _lblNumberFieldName;
		protected System.Web.UI.WebControls.TextBox _txtNumberFieldName;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredNumberFieldName;
		protected System.Web.UI.WebControls.RegularExpressionValidator _vldRegexNumberFieldName;
		protected System.Web.UI.WebControls.Label _lblNumberDescription;
		protected System.Web.UI.WebControls.TextBox _txtNumberDescription;
		protected System.Web.UI.WebControls.Button _btnNumberPrev;
		protected System.Web.UI.WebControls.Button _btnNumberNext;
		protected System.Web.UI.WebControls.Button _btnNumberCancel;
		protected System.Web.UI.WebControls.Label _lblPicklistInformation;
		protected System.Web.UI.WebControls.Label _lblPicklist;
		protected System.Web.UI.WebControls.Label _lblPicklistFieldLabel;
		protected System.Web.UI.WebControls.TextBox _txtPicklistFieldLabel;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredPicklistFieldLabel;
		protected System.Web.UI.WebControls.Label _lblPicklistDescription;
		/// <summary>
		/// Picklist values are entered one per line. Save splits them on newlines after removing
		/// carriage returns, and LoadProperty rebuilds the text by appending each value plus a
		/// newline.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox _txtPicklistValues;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredPicklistValues;
		protected System.Web.UI.WebControls.CheckBox _chkPicklistSort;
		protected System.Web.UI.WebControls.CheckBox _chkPicklistDefaultValue;
		protected System.Web.UI.WebControls.Label _lblPicklistFieldName;
		protected System.Web.UI.WebControls.TextBox _txtPicklistFieldName;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredPicklistFieldName;
		protected System.Web.UI.WebControls.RegularExpressionValidator _vldRegexPicklistFieldName;
		protected System.Web.UI.WebControls.TextBox _txtPicklistDescription;
		protected System.Web.UI.WebControls.Label _lblPicklistValues;
		protected System.Web.UI.WebControls.Button _btnPicklistPrev;
		protected System.Web.UI.WebControls.Button _btnPicklistNext;
		protected System.Web.UI.WebControls.Button _btnPicklistCancel;
		protected System.Web.UI.WebControls.Label _lblTextInformation;
		protected System.Web.UI.WebControls.Label _lblTextFieldLabel;
		protected System.Web.UI.WebControls.TextBox _txtTextFieldLabel;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredTextFieldLabel;
		protected System.Web.UI.WebControls.Label _lblTextFieldName;
		protected System.Web.UI.WebControls.TextBox _txtTextFieldName;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredTextFieldName;
		protected System.Web.UI.WebControls.RegularExpressionValidator _vldRegexTextFieldName;
		protected System.Web.UI.WebControls.Label _lblTextDescription;
		protected System.Web.UI.WebControls.TextBox _txtTextDescription;
		protected System.Web.UI.WebControls.Button _btnTextPrev;
		protected System.Web.UI.WebControls.Button _btnTextNext;
		protected System.Web.UI.WebControls.Button _btnTextCancel;
		protected System.Web.UI.WebControls.Label _lblRelationshipDescription;
		protected System.Web.UI.WebControls.Label _lblTextArea;
		protected System.Web.UI.WebControls.Label _lblRelationship;
		protected System.Web.UI.WebControls.Label _lblRelationshipInformation;
		protected System.Web.UI.WebControls.Label _lblRelationshipFieldLabel;
		protected System.Web.UI.WebControls.TextBox _txtRelationshipFieldLabel;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredRelationshipFieldLabel;
		protected System.Web.UI.WebControls.Label _lblRelationshipRelatedTo;
		protected System.Web.UI.WebControls.DropDownList _ddlRelationshipRelatedTo;
		protected System.Web.UI.WebControls.CustomValidator _vldRequiredRelationshipRelated;
		protected System.Web.UI.WebControls.Label _lblRelationshipFieldName;
		protected System.Web.UI.WebControls.TextBox _txtRelationshipFieldName;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredRelationshipFieldName;
		protected System.Web.UI.WebControls.RegularExpressionValidator _vldRegexRelationshipFieldName;
		protected System.Web.UI.WebControls.TextBox _txtRelationshipDescription;
		protected System.Web.UI.WebControls.Button _btnRelationshipPrev;
		protected System.Web.UI.WebControls.Button _btnRelationshipNext;
		protected System.Web.UI.WebControls.Button _btnRelationshipCancel;
		protected Telerik.WebControls.PageView Start;
		protected Telerik.WebControls.PageView Generic;
		/// <summary>
		/// Step container. As set by GoToStep2 and LoadProperty, index 0 is the type choice and 1
		/// is the summary from which Save runs. Index 2 is the page shared by date, email, phone,
		/// URL and text area, then 3 checkbox, 4 number, 5 picklist, 6 text and 7 relationship.
		/// </summary>
		protected Telerik.WebControls.RadMultiPage UDFWizard;
		protected Telerik.WebControls.PageView Finish;
		protected Telerik.WebControls.RadAjaxPanel ajax;
		protected Telerik.WebControls.PageView Checkbox;
		protected Telerik.WebControls.PageView Number;
		protected Telerik.WebControls.PageView Picklist;
		protected Telerik.WebControls.PageView Text;
		protected Telerik.WebControls.PageView Relationship;
		protected System.Web.UI.WebControls.Image _imgBO;
		protected System.Web.UI.WebControls.Label _lblBOType;
		protected System.Web.UI.WebControls.Label _lblBOCustomField;
		protected System.Web.UI.WebControls.Label _lblTextMaxLength;
		protected System.Web.UI.WebControls.TextBox _txtTextMaxLength;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredTextFieldMaxLength;
		protected System.Web.UI.WebControls.CompareValidator _vldCompareTextMaxLength;
		/// <summary>
		/// Error display passed to ValidatePage; _btnNext_Click also uses it to report that no type
		/// was chosen.
		/// </summary>
		protected mivilio.CRM.Web.UI.Controls.Error errControl;		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect with one argument ends the request, so the ICRMUser cast and
			// administrator check below run only for authenticated users.
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("~/user/logon.aspx");

			((ICRMUser)User).CheckIsAdministrator();

			// Setup runs on the first request only. On postbacks the controls keep their values
			// through view state, and the wizard steps rely on them.
			if (!IsPostBack)
			{
				// HttpRequest's indexer looks "bot" up across query string, form, cookies and
				// server variables. A missing or empty value stops the page with
				// ArgumentNullException.
				string boTypeString = Request["bot"];
				if (boTypeString == null || boTypeString == string.Empty)
					throw new ArgumentNullException("bot", "You must specify a business object type!");

				Type boType = BusinessObject.GetBOType(boTypeString);
				if (boType == null)
					throw new Exception("Please specify a valid business object type!");

				// BOType is assigned only here, yet Save reads BOType.Name on a later postback, so
				// the value must survive between requests.
				BOType = boType;
				_imgBO.ImageUrl = CommonFunctions.getBOImageBig(BOType);
				_lblBOType.Text = Resources.GetString(BOType.Name);

				//load the metadata
				CRMMetaDataManager metaManager = new CRMMetaDataManager((ICRMUser)User);

				// Every metadata type becomes a relationship target. The visible text is the
				// localized resource for the key, and the value is the key itself, which Save
				// passes to BusinessObject.GetBOType.
				foreach (CRMType type in metaManager.FindTypes())				
				{
					_ddlRelationshipRelatedTo.Items.Add(new ListItem(Resources.GetString(type.Key), type.Key));
				}

				//lookup the UDF object to display and either populate the control from cugstom field
				//or set the ViewState variables for later writing by the save loigc
				string key = Request["key"];
				// With a key the page opens in edit mode; without one, Save creates a new property
				// definition.
				if (key != null && key != string.Empty)
				{					
					// An unknown key stops the page with ArgumentException instead of opening an
					// empty wizard.
					CRMProperty prop = metaManager.FindProperty(key);
					if (prop == null)
						throw new ArgumentException("Invalid property key", "key");

					// The key stored in ViewState is what tells Save, on the postback, to load and
					// update this property instead of creating one.
					ViewState["key"] = prop.Key;					

					LoadProperty(prop);
				}
			}
		}

		/// <summary>
		/// Every Cancel button on every step ends here and leaves without saving, passing
		/// goToLastPage the AJAX panel and the admin page path.
		/// </summary>
		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			goToLastPage(ajax, "~/admin/admin.aspx");
		}

		private void _btnNext_Click(object sender, System.EventArgs e)
		{
			// Validation runs before any move, so a step's validators block Next; the type choice
			// itself is checked separately below.
			ValidatePage(errControl);

			if (IsValid)
			{
				// The action depends on the current step, not on which Next button raised the
				// event: the type choice advances, the summary saves, and any type page shows the
				// summary.
				switch(UDFWizard.SelectedIndex)
				{
					case 0:
						GoToStep2();
						// GoToStep2 leaves the index at 0 when no type radio is checked, which is
						// how an empty choice is detected.
						if (UDFWizard.SelectedIndex == 0)
							errControl.Errors.Add(new UI.Controls.ErrorMessage(Resources.GetString("AddEditUDFPage.UDFTypeNotSelected")));
						break;
					// Index 1 is the summary page, whose Save button is wired to this handler.
					case	1:
						Save();
						break;
					// Indexes 2 to 7 are the type-specific pages; GoToStep3 fills the summary from
					// the page that matches the checked type.
					default:
						GoToStep3();
						break;
				}
			}
		}

		/// <summary>
		/// From the summary, Prev recomputes the type page from the checked radio; from any other
		/// step it returns to the type choice.
		/// </summary>
		private void _btnPrev_Click(object sender, System.EventArgs e)
		{
			switch (UDFWizard.SelectedIndex)
			{
				case 1:
					GoToStep2();
					break;
				default:
					GoToStep1();
					break;
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so that the Click handlers and the Load handler
			// calling Page_Load are attached before base initialization continues.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this._btnStartCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this._btnStartNext.Click += new System.EventHandler(this._btnNext_Click);

			this._btnFinishCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this._btnFinishPrev.Click += new System.EventHandler(this._btnPrev_Click);
			this._btnFinishSave.Click += new System.EventHandler(this._btnNext_Click);
			
			this._btnGenericCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this._btnGenericPrev.Click += new System.EventHandler(this._btnPrev_Click);
			this._btnGenericNext.Click += new System.EventHandler(this._btnNext_Click);
			
			this._btnCheckboxCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this._btnCheckboxPrev.Click += new System.EventHandler(this._btnPrev_Click);
			this._btnCheckboxNext.Click += new System.EventHandler(this._btnNext_Click);

			this._btnNumberCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this._btnNumberPrev.Click += new System.EventHandler(this._btnPrev_Click);
			this._btnNumberNext.Click += new System.EventHandler(this._btnNext_Click);

			this._btnPicklistCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this._btnPicklistPrev.Click += new System.EventHandler(this._btnPrev_Click);
			this._btnPicklistNext.Click += new System.EventHandler(this._btnNext_Click);

			this._btnTextCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this._btnTextPrev.Click += new System.EventHandler(this._btnPrev_Click);
			this._btnTextNext.Click += new System.EventHandler(this._btnNext_Click);

			this._btnRelationshipCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this._btnRelationshipPrev.Click += new System.EventHandler(this._btnPrev_Click);
			this._btnRelationshipNext.Click += new System.EventHandler(this._btnNext_Click);

			this.Load += new System.EventHandler(this.Page_Load);		
		}
		#endregion

		#region UDF Metadata related methods METHODS

		private void GoToStep1()
		{
			UDFWizard.SelectedIndex = 0;
		}

		/// <summary>
		/// Maps the checked type to its page index. Number, percent and currency share page 4,
		/// while date, email, phone, URL and text area share page 2. If nothing is checked the
		/// index is left unchanged, which _btnNext_Click reads as no selection.
		/// </summary>
		private void GoToStep2()
		{
			if (_chkRelationship.Checked)
				UDFWizard.SelectedIndex = 7;                
			else if (_chkCheckBox.Checked)
				UDFWizard.SelectedIndex = 3;
			else if (_chkNumber.Checked || _chkPercent.Checked || _chkCurrency.Checked)
				UDFWizard.SelectedIndex = 4;
			else if (_chkDate.Checked ||  _chkEmail.Checked || _chkPhone.Checked || _chkURL.Checked || _chkTextArea.Checked)
				UDFWizard.SelectedIndex = 2;
			else if (_chkPicklist.Checked)
				UDFWizard.SelectedIndex = 5;
			else if (_chkText.Checked)
				UDFWizard.SelectedIndex = 6;

		}

		/// <summary>
		/// Copies the label, the type radio's own Text and the description from the page the type
		/// uses into the summary labels, then shows the summary at index 1.
		/// </summary>
		private void GoToStep3()
		{
			//2.3 List what we are going to save
			if (_chkRelationship.Checked)                        
			{
				_lblFinishLabelValue.Text = _txtRelationshipFieldLabel.Text;
				_lblFinishDataTypeValue.Text = _chkRelationship.Text;
				_lblFinishDescriptionValue.Text = _txtRelationshipDescription.Text;
			}
			else if (_chkCheckBox.Checked)
			{
				_lblFinishLabelValue.Text = _txtCheckboxFieldLabel.Text;
				_lblFinishDataTypeValue.Text = _chkCheckBox.Text;
				_lblFinishDescriptionValue.Text = _txtCheckboxDescription.Text;
			}
			else if (_chkCurrency.Checked)
			{
				// Currency, number and percent all read the number page's boxes, matching how
				// GoToStep2 routes them.
				_lblFinishLabelValue.Text = _txtNumberFieldLabel.Text;
				_lblFinishDataTypeValue.Text = _chkCurrency.Text;
				_lblFinishDescriptionValue.Text = _txtNumberDescription.Text;
			}
			else if (_chkDate.Checked)
			{
				_lblFinishLabelValue.Text = _txtGenericFieldLabel.Text;
				_lblFinishDataTypeValue.Text = _chkDate.Text;
				_lblFinishDescriptionValue.Text = _txtGenericDescription.Text;
			}
			else if (_chkEmail.Checked)
			{
				_lblFinishLabelValue.Text = _txtGenericFieldLabel.Text;
				_lblFinishDataTypeValue.Text = _chkEmail.Text;
				_lblFinishDescriptionValue.Text = _txtGenericDescription.Text;
			}
			else if (_chkNumber.Checked)
			{
				_lblFinishLabelValue.Text = _txtNumberFieldLabel.Text;
				_lblFinishDataTypeValue.Text = _chkNumber.Text;
				_lblFinishDescriptionValue.Text = _txtNumberDescription.Text;
			}
			else if (_chkPercent.Checked)
			{
				_lblFinishLabelValue.Text = _txtNumberFieldLabel.Text;
				_lblFinishDataTypeValue.Text = _chkPercent.Text;
				_lblFinishDescriptionValue.Text = _txtNumberDescription.Text;
			}
			else if (_chkPhone.Checked)
			{
				_lblFinishLabelValue.Text = _txtGenericFieldLabel.Text;
				_lblFinishDataTypeValue.Text = _chkPhone.Text;
				_lblFinishDescriptionValue.Text = _txtGenericDescription.Text;
			}
			else if (_chkPicklist.Checked)
			{
				_lblFinishLabelValue.Text = _txtPicklistFieldLabel.Text;
				_lblFinishDataTypeValue.Text = _chkPicklist.Text;
				_lblFinishDescriptionValue.Text = _txtPicklistDescription.Text;
			}
			else if (_chkText.Checked)
			{
				_lblFinishLabelValue.Text = _txtTextFieldLabel.Text;
				_lblFinishDataTypeValue.Text = _chkText.Text;
				_lblFinishDescriptionValue.Text = _txtTextDescription.Text;
			}
			else if (_chkTextArea.Checked)
			{
				_lblFinishLabelValue.Text = _txtGenericFieldLabel.Text;
				_lblFinishDataTypeValue.Text = _chkTextArea.Text;
				_lblFinishDescriptionValue.Text = _txtGenericDescription.Text;
			}
			else if (_chkURL.Checked)
			{
				_lblFinishLabelValue.Text = _txtGenericFieldLabel.Text;
				_lblFinishDataTypeValue.Text = _chkURL.Text;
				_lblFinishDescriptionValue.Text = _txtGenericDescription.Text;
			}

			// If no type is checked, no branch runs and the summary labels keep their earlier
			// values, but the summary is still shown.
			UDFWizard.SelectedIndex = 1;
		}

		/// <summary>
		/// Fills the wizard from an existing property and jumps straight to its type page, skipping
		/// the type choice. The first matching flag in the chain wins, and a property matching no
		/// branch leaves the wizard index unchanged.
		/// </summary>
		private void LoadProperty(CRMProperty prop)
		{
			//CHOOSE CORRECT UI MODE TO PRESENT
			if (prop.IsReference)
			{
				_chkRelationship.Checked = true;
				_txtRelationshipFieldLabel.Text = prop.DisplayName;
				_txtRelationshipFieldName.Text = prop.Key;
				// In most branches the field name is disabled and Prev is hidden when editing, so
				// the key and the chosen type cannot be changed from here.
				_txtRelationshipFieldName.Enabled = false;
                _btnRelationshipPrev.Visible = false;
				_txtRelationshipDescription.Text = prop.Description;
				// Save stores the target as an assembly-qualified type name in the typeOf facet.
				// Here it is resolved case-insensitively with Type.GetType, and its short Name
				// selects the list entry whose key equals that class name.
				_ddlRelationshipRelatedTo.SelectedValue = Type.GetType(prop.AppliedFacets["typeOf"].AppliedValue.ToCRMString(), false, true).Name;
				UDFWizard.SelectedIndex = 7;
			}
			else if (prop.IsBoolean)
			{
				_chkCheckBox.Checked = true;
				_txtCheckboxFieldLabel.Text = prop.DisplayName;
				_txtCheckboxFieldName.Text = prop.Key;
				// Without a stored default, the two radio buttons keep their markup state.
				if (prop.HasDefault)
					if (prop.DefaultValue.ToBoolean())
					{
						_rdoCheckboxChecked.Checked = true;
						_rdoCheckboxUncheked.Checked = false;
					}
					else
					{
						_rdoCheckboxChecked.Checked = false;
						_rdoCheckboxUncheked.Checked = true;
					}
				_txtCheckboxDescription.Text = prop.Description;
				UDFWizard.SelectedIndex = 3;
			}
			else if (prop.IsDateTime)
			{
				_chkDate.Checked = true;
				_txtGenericFieldLabel.Text = prop.DisplayName;
				_txtGenericFieldName.Text = prop.Key;
				_txtGenericFieldName.Enabled = false;
                _btnGenericPrev.Visible = false;
				_txtGenericDescription.Text = prop.Description;
				UDFWizard.SelectedIndex = 2;
			}
			else if (prop.IsEmail)
			{
				_chkEmail.Checked = true;
				_txtGenericFieldLabel.Text = prop.DisplayName;
				_txtGenericFieldName.Text = prop.Key;
				_txtGenericFieldName.Enabled = false;
                _btnGenericPrev.Visible = false;
				_txtGenericDescription.Text = prop.Description;
				UDFWizard.SelectedIndex = 2;
			}
			else if (prop.IsPhone)
			{
				_chkPhone.Checked = true;
				_txtGenericFieldLabel.Text = prop.DisplayName;
				_txtGenericFieldName.Text = prop.Key;
				_txtGenericFieldName.Enabled = false;
                _btnGenericPrev.Visible = false;
				_txtGenericDescription.Text = prop.Description;
				UDFWizard.SelectedIndex = 2;
			}
			else if (prop.IsNumber || prop.IsPercent)
			{
				// Number and percent share the number page, and only the percent flag decides
				// which radio is checked; the currency radio is not set here.
				_chkNumber.Checked = !prop.IsPercent;
				_chkPercent.Checked = prop.IsPercent;
				_txtNumberFieldLabel.Text = prop.DisplayName;
				_txtNumberFieldName.Text = prop.Key;
				_txtNumberFieldName.Enabled = false;
                _btnNumberPrev.Visible = false;
				_txtNumberDescription.Text = prop.Description;
				UDFWizard.SelectedIndex = 4;
			}
			else if (prop.IsEnumeration)
			{
				_chkPicklist.Checked = true;
				_txtPicklistFieldLabel.Text = prop.DisplayName;
				_txtPicklistFieldName.Text = prop.Key;
				_txtPicklistFieldName.Enabled = false;
                _btnPicklistPrev.Visible = false;
				_txtPicklistDescription.Text = prop.Description;
				// The default checkbox only reflects whether a default exists. When it is checked,
				// Save always takes the first listed value as the default.
				_chkPicklistDefaultValue.Checked = prop.HasDefault;
				foreach (CRMValue value in prop.EnumerationRange)
				{
					// Values are appended to whatever text the box already holds, one per line,
					// which Save splits back apart.
					_txtPicklistValues.Text += value.ToString() + "\n";
				}
				UDFWizard.SelectedIndex = 5;
			}
			else if (prop.IsUrl)
			{
				_chkURL.Checked = true;
				_txtGenericFieldLabel.Text = prop.DisplayName;
				_txtGenericFieldName.Text = prop.Key;
				_txtGenericFieldName.Enabled = false;
                _btnGenericPrev.Visible = false;
				_txtGenericDescription.Text = prop.Description;
				UDFWizard.SelectedIndex = 2;
			}
			else if (prop.IsString)
			{
				_chkText.Checked = true;
				_txtTextFieldLabel.Text = prop.DisplayName;
				_txtTextFieldName.Text = prop.Key;
				_txtTextFieldName.Enabled = false;
                _btnTextPrev.Visible = false;
				_txtTextDescription.Text = prop.Description;
				// maxLength is optional on a stored string; without it, the max length box keeps
				// its markup value.
				if (prop.AppliedFacets["maxLength"] != null)
					_txtTextMaxLength.Text = prop.AppliedFacets["maxLength"].AppliedValue.GetValue().ToString();
				UDFWizard.SelectedIndex = 6;
			}
		}

		/// <summary>
		/// Builds or updates the property between BeginEdit and EndEdit, choosing the datatype and
		/// facets from the checked type radio. It then hands the property to CreateProperty for the
		/// page's business object type and leaves the wizard. Create versus edit is decided only by
		/// ViewState["key"], set in Page_Load.
		/// </summary>
		private void Save()
		{
			CRMMetaDataManager metaDataManager = new CRMMetaDataManager((ICRMUser)User);
			CRMProperty property = null;

			if (ViewState["key"] == null)
			{
				property = metaDataManager.CreatePropertyDefinition();
			}
			else
			{
				// The key comes from view state rather than the request, so the property edited is
				// the one loaded on the first request.
				property = metaDataManager.FindProperty(ViewState["key"].ToString());
			}

			property.BeginEdit();
			
			if (_chkRelationship.Checked)                        
			{
				property.Datatype = metaDataManager.FindDatatype("reference");
				property.DisplayName = _txtRelationshipFieldLabel.Text;
				property.Key = _txtRelationshipFieldName.Text;
				property.Description = _txtRelationshipDescription.Text;
				// The typeOf facet stores the selected target's assembly-qualified name, obtained
				// from the dropdown value through BusinessObject.GetBOType; LoadProperty reverses
				// this with Type.GetType.
				property.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(property.Datatype.Facets["typeOf"].Facet, CRMValue.CreateInstance(property.Datatype, BusinessObject.GetBOType(_ddlRelationshipRelatedTo.SelectedValue).AssemblyQualifiedName), true));
			}
			else if (_chkCheckBox.Checked)
			{
				property.Datatype = metaDataManager.FindDatatype("boolean");
				property.DisplayName = _txtCheckboxFieldLabel.Text;
				property.Key = _txtCheckboxFieldName.Text;
				property.Description = _txtCheckboxDescription.Text;
				// If neither default radio is checked, no default value is assigned.
				if (_rdoCheckboxChecked.Checked)
					property.DefaultValue = CRMValue.CreateInstance(property.Datatype, true);
				else if (_rdoCheckboxUncheked.Checked)
					property.DefaultValue = CRMValue.CreateInstance(property.Datatype, false);
			}
			else if (_chkDate.Checked)
			{
				property.Datatype = metaDataManager.FindDatatype("datetime");
				property.Key = _txtGenericFieldName.Text;
				property.DisplayName = _txtGenericFieldLabel.Text;
				property.Description = _txtGenericDescription.Text;
			}
			else if (_chkEmail.Checked)
			{
				property.Datatype = metaDataManager.FindDatatype("string");
				property.Key = _txtGenericFieldName.Text;
				property.DisplayName = _txtGenericFieldLabel.Text;
				property.Description = _txtGenericDescription.Text;
				CRMApplicableFacet facet = property.Datatype.Facets["isEmail"];
				if (facet != null)
					property.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(facet.Facet, facet.DefaultValue, false));
			}
			else if (_chkNumber.Checked || _chkPercent.Checked || _chkCurrency.Checked)
			{
				// Blank decimals give an int datatype, and any decimals text gives decimal with a
				// scale facet. For example, length 10 and decimals 2 give decimal with scale 2 and
				// precision 10. Length 5 with blank decimals gives int, with precision 5 only if
				// the int datatype offers a precision facet.
				if (_txtNumberDecimals.Text.Trim().Length > 0)
				{
					property.Datatype = metaDataManager.FindDatatype("decimal");
					// Convert.ToInt32 throws FormatException on text that is not an integer, so
					// the value must already be numeric when Save runs.
					int decimals = System.Convert.ToInt32(_txtNumberDecimals.Text);
					CRMApplicableFacet facet = property.Datatype.Facets["scale"];
					// A facet is added only if the chosen datatype declares it; otherwise it is
					// skipped without any message.
					if (facet != null)
						property.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(facet.Facet, CRMValue.CreateInstance(facet.FacetStorageType, decimals), false));
				}
				else
					property.Datatype = metaDataManager.FindDatatype("int");

				property.Key = _txtNumberFieldName.Text;
				property.DisplayName = _txtNumberFieldLabel.Text;
				property.Description = _txtNumberDescription.Text;
				if (_txtNumberLength.Text.Trim().Length > 0)
				{
					int length = System.Convert.ToInt32(_txtNumberLength.Text);
					CRMApplicableFacet facet = property.Datatype.Facets["precision"];
					if (facet != null)
						property.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(facet.Facet, CRMValue.CreateInstance(facet.FacetStorageType, length), false));
				}
				// Percent and currency are marker facets, added with the facet's own default value
				// on top of the number datatype.
				if (_chkPercent.Checked)
				{
					CRMApplicableFacet facet = property.Datatype.Facets["isPercent"];
					if (facet != null)
						property.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(facet.Facet, facet.DefaultValue, false));
				}
				if (_chkCurrency.Checked)
				{
					CRMApplicableFacet facet = property.Datatype.Facets["isCurrency"];
					if (facet != null)
						property.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(facet.Facet, facet.DefaultValue, false));
				}
			}
			else if (_chkPhone.Checked)
			{
				property.Datatype = metaDataManager.FindDatatype("string");
				property.Key = _txtGenericFieldName.Text;
				property.DisplayName = _txtGenericFieldLabel.Text;
				property.Description = _txtGenericDescription.Text;
				CRMApplicableFacet facet = property.Datatype.Facets["isPhone"];
				if (facet != null)
					property.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(facet.Facet, facet.DefaultValue, false));
			}
			else if (_chkPicklist.Checked)
			{
				property.Datatype = metaDataManager.FindDatatype("string");
				property.DisplayName = _txtPicklistFieldLabel.Text;
				property.Key = _txtPicklistFieldName.Text;
				// Carriage returns are removed before splitting on newlines, so both CR LF and LF
				// line endings work; a trailing newline yields an empty last entry.
				string[] values = _txtPicklistValues.Text.Replace("\r", "").Split('\n');

				//Sort the values if requested
				if (_chkPicklistSort.Checked)
				{
					// Sorting goes through SortedList keys, which throws ArgumentException on a
					// duplicate entry, including two blank lines. For example, "b", "a", "" sort
					// to "", "a", "b", which are copied back over the same array.
					SortedList sortedValues = new SortedList(values.Length);
					for (int nIndex = 0;nIndex < values.Length; nIndex++) sortedValues.Add(values[nIndex], null);
					sortedValues.Keys.CopyTo(values, 0);
				}

				for (int i=0; i < values.Length; i++)
				{
					// Blank entries are dropped here, so the enumeration holds only non-empty
					// values, in typed or sorted order.
					if (values[i] != null && values[i] != String.Empty)
						property.EnumerationRange.Add(CRMValue.CreateInstance(property.Datatype, values[i]));
				}
				// The default is the first kept value, which is "a" in the example above.
				if (_chkPicklistDefaultValue.Checked)
					property.DefaultValue = property.EnumerationRange[0];

				property.Description = _txtPicklistDescription.Text; 
				// IsEnumeration marks this string property as a picklist, and LoadProperty tests
				// it before IsString so it reopens on the picklist page.
				property.IsEnumeration = true;                                
			}
			else if (_chkText.Checked)
			{
				property.Datatype = metaDataManager.FindDatatype("string");
				property.Key = _txtTextFieldName.Text;
				property.DisplayName = _txtTextFieldLabel.Text;
				// The max length comes from the text page box and must be a whole number, because
				// Convert.ToInt32 throws on empty or non-numeric text.
				CRMApplicableFacet facet = property.Datatype.Facets["maxLength"];
				if (facet != null)
					property.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(facet.Facet, CRMValue.CreateInstance(facet.FacetStorageType, System.Convert.ToInt32(_txtTextMaxLength.Text)), false));
				property.Description = _txtTextDescription.Text;
			}
			else if (_chkTextArea.Checked)
			{
				property.Datatype = metaDataManager.FindDatatype("string");
				property.Key = _txtGenericFieldName.Text;
				property.DisplayName = _txtGenericFieldLabel.Text;
				// A text area is a plain string with a fixed maxLength of 3999 instead of a
				// user-entered one.
				CRMApplicableFacet facet = property.Datatype.Facets["maxLength"];
				if (facet != null)
					property.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(facet.Facet, CRMValue.CreateInstance(facet.FacetStorageType, 3999), false));
				property.Description = _txtGenericDescription.Text;
			}
			else if (_chkURL.Checked)
			{
				property.Datatype = metaDataManager.FindDatatype("string");
				property.Key = _txtGenericFieldName.Text;
				property.DisplayName = _txtGenericFieldLabel.Text;
				property.Description = _txtGenericDescription.Text;
				CRMApplicableFacet facet = property.Datatype.Facets["isUrl"];
				if (facet != null)
					property.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(facet.Facet, facet.DefaultValue, false));
			}

			// EndEdit closes the edit opened before the branches. CreateProperty is then called
			// for both new and edited properties, with BOType.Name as the only type name.
			property.EndEdit();
			metaDataManager.CreateProperty(property, new string[] { BOType.Name });
			// Once the property is stored, the wizard is left the same way Cancel leaves it.
			goToLastPage(ajax, "~/admin/admin.aspx");
		}
		#endregion
	}
}
