/*
 * Edits one value of a value list. The list's manager comes from the mngr query parameter and the
 * value from the id parameter; both are URL-decoded and fetched lazily, once per request. On first
 * load the page shows the flag rows that fit the manager's type and copies the value's name,
 * default flag and type-specific flag into the controls. Save validates, writes the controls back
 * into a freshly fetched value, stores it through the same manager and passes the list page URL to
 * goToLastPage. Cancel does the same without saving.
 */
using System;
using System.Data;
using mivilio.CRM.Data.MetaData;

namespace mivilio.CRM.Web
{
	public class EditEnumValuePage : mivilio.CRM.Web.UI.alsaLixPage
	{
		protected System.Web.UI.WebControls.Label _lblName;
		protected System.Web.UI.WebControls.Label _lblClosed;
		protected System.Web.UI.WebControls.CheckBox _chkClosed;
		protected System.Web.UI.WebControls.Label _lblWon;
		protected System.Web.UI.WebControls.CheckBox _chkWon;
		protected System.Web.UI.WebControls.Label _lblCompleted;
		protected System.Web.UI.WebControls.CheckBox _chkCompleted;
		protected System.Web.UI.WebControls.Label _lblEmail;
		protected System.Web.UI.WebControls.CheckBox _chkEmail;
		protected System.Web.UI.WebControls.Label _lblDefault;
		protected System.Web.UI.WebControls.CheckBox _chkDefault;
		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowClosed;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowWon;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowCompleted;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowEmail;
		protected System.Web.UI.WebControls.Label lblInformation;
		protected System.Web.UI.WebControls.Label _lblEditValue;
		protected System.Web.UI.WebControls.Label _lblValueName;
		protected System.Web.UI.WebControls.TextBox _txtName;
		protected mivilio.CRM.Web.UI.Controls.Error _errControl;

		/// <summary>
		/// _manager and _value cache the results of EnumManager and Value for the current request
		/// only, since each request gets a new page instance.
		/// </summary>
		protected PropertyEnumValuesManager _manager;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldName;
		protected EnumValue _value;

		private void Page_Load(object sender, System.EventArgs e)
		{
            //Page security
            if (! User.Identity.IsAuthenticated) Response.Redirect("~/user/logon.aspx");
            ((mivilio.CRM.Security.ICRMUser) User).CheckIsAdministrator();

			if ( !IsPostBack )
			{
				string mngr = base.Request["mngr"];
				if ( mngr == null || mngr == string.Empty ) throw new ArgumentNullException("mngr");

				string id = base.Request["id"];
				// Both mngr and id must be present on the first request; postbacks read them from
				// the request again without checking.
				if ( id == null || id == string.Empty ) throw new ArgumentNullException("id");

				// Case status lists show the closed row, opportunity stage lists the closed and
				// won rows, task status lists the completed row and task type lists the email row.
				// No other manager type gets any of these rows set visible here.
				if ( this.EnumManager is CaseStatusValuesManager )
					_rowClosed.Visible = true;
				else if  ( this.EnumManager is OpportunityStageValuesManager )
				{
					_rowClosed.Visible = true;
					_rowWon.Visible = true;
				}
				else if ( this.EnumManager is TaskStatusValuesManager )
					_rowCompleted.Visible = true;
				else if ( this.EnumManager is TaskTypeValuesManager )
					_rowEmail.Visible = true;

				this.LoadData();
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP+ Windows Form Designer.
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

		private void LoadData()
		{
			// The label gets an HTML-encoded copy of the name because a Label writes its text
			// unencoded, while the text box holds the raw name for editing.
			_lblValueName.Text = this.Server.HtmlEncode(this.Value.Name);
			_txtName.Text = this.Value.Name;
			_chkDefault.Checked = this.Value.IsDefault;
			if ( this.Value is CaseStatusEnumValue )
				_chkClosed.Checked =  ((CaseStatusEnumValue)this.Value).MeansClosed;
			else if ( this.Value is OpportunityStageEnumValue )
			{
				_chkClosed.Checked =  ((OpportunityStageEnumValue)this.Value).MeansClosed;
				_chkWon.Checked =  ((OpportunityStageEnumValue)this.Value).MeansWon;
			}
			else if ( this.Value is TaskStatusEnumValue )
				_chkCompleted.Checked =  ((TaskStatusEnumValue)this.Value).MeansCompleted;
			else if ( this.Value is TaskTypeEnumValue )
				_chkEmail.Checked = ((TaskTypeEnumValue)this.Value).IsEmail;
		}

		private void _btnSave_Click(object sender, System.EventArgs e)
		{
			// ValidatePage is given the error control and IsValid is checked afterwards, so
			// nothing is saved when the required name validator fails.
			this.ValidatePage(_errControl);
			if ( this.IsValid )
			{
				this.Value.Name = _txtName.Text;
				this.Value.IsDefault = _chkDefault.Checked;
				// Only the flag belonging to the value's runtime type is copied back, mirroring
				// the branches in LoadData. Checkboxes for other types are ignored even if posted.
				if ( this.Value is CaseStatusEnumValue )
					((CaseStatusEnumValue)this.Value).MeansClosed = _chkClosed.Checked;
				else if ( this.Value is OpportunityStageEnumValue )
				{
					((OpportunityStageEnumValue)this.Value).MeansClosed = _chkClosed.Checked;
					((OpportunityStageEnumValue)this.Value).MeansWon = _chkWon.Checked;
				}
				else if ( this.Value is TaskStatusEnumValue )
					((TaskStatusEnumValue)this.Value).MeansCompleted = _chkCompleted.Checked;
				else if ( this.Value is TaskTypeEnumValue )
					((TaskTypeEnumValue)this.Value).IsEmail = _chkEmail.Checked;
				
				this.EnumManager.SaveValue(this.Value);
				this.goToLastPage("~/admin/ev.aspx?mngr=" + base.Request["mngr"]);
			}
		}

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			this.goToLastPage("~/admin/ev.aspx?mngr=" + base.Request["mngr"]);
		}
		
		private PropertyEnumValuesManager EnumManager
		{
			get
			{
				if ( _manager == null ) _manager = PropertyEnumValuesManager.GetManager( (mivilio.CRM.Security.ICRMUser) this.User, this.Server.UrlDecode( base.Request["mngr"] ));
				return _manager;
			}
		}

		private EnumValue Value
		{
			get
			{
				if ( _value == null ) _value = EnumManager.GetValue( this.Server.UrlDecode(base.Request["id"] ));
				return _value;
			}
		}
	}
}
