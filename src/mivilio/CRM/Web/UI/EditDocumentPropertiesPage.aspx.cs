/*
 * Edits the name, description, keywords and category of an existing document without touching its
 * stored file. On first load, the id query value is kept in view state, edit rights are checked,
 * and the form and category combo box are filled from the document. Save reloads the document by
 * the stored ID, copies the form fields back, saves it and redirects to the document view page.
 */
#region Using directives

using System;
using System.Web.UI.WebControls;

using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Data.MetaData;


using Telerik.WebControls;
#endregion

namespace mivilio.CRM.Web.UI
{
	#region EditDocumentPropertiesPage
    /// <summary>
    /// Summary description for EditDocumentPropertiesPage.
    /// </summary>
    public class EditDocumentPropertiesPage : alsaLixPage
    {    
        #region Controls
        protected System.Web.UI.WebControls.Label _lblEditDocument;
        protected System.Web.UI.WebControls.Label _lblDocumentName;
        protected System.Web.UI.WebControls.Label lblDocumentInformation;
        protected System.Web.UI.WebControls.Label lblDocumentName;
        protected Telerik.WebControls.RadTextBox _txtName;
        protected System.Web.UI.WebControls.RequiredFieldValidator _vldName;
        protected System.Web.UI.WebControls.Label lblDescription;
        protected Telerik.WebControls.RadTextBox _txtDescription;
        protected System.Web.UI.WebControls.Label lblKeywords;
        protected Telerik.WebControls.RadTextBox _txtKeywords;
        protected System.Web.UI.WebControls.Label lblCategory;
        protected Telerik.WebControls.RadComboBox _cbxCategory;
        protected System.Web.UI.WebControls.Button _btnSave;
        protected System.Web.UI.WebControls.Button _btnCancel;
        protected mivilio.CRM.Web.UI.Controls.Error errControl;
        #endregion

        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this._btnSave.Click += new EventHandler(_btnSave_Click);
            this._btnCancel.Click += new EventHandler(_btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        #region Atributtes
		/// <summary>
		/// Created on first use by the MetaDataManager property and reused for the rest of this
		/// page instance.
		/// </summary>
		CRMMetaDataManager _metaDataManager;
        #endregion

        #region Event handlers
        private void Page_Load(object sender, System.EventArgs e)
        {
            //Check the connection
            if(!User.Identity.IsAuthenticated)
                Response.Redirect("../user/logon.aspx");

            // The form is filled only on the first request, so a Save postback does not overwrite
            // the user's typed values before the click handler reads them.
            if(!IsPostBack)
            {
                // Put user code to initialize the page here
                string id=Request["id"];
                // Without an id query value nothing is loaded and the form stays empty.
                if(id!=null)
                {
                    // Kept in view state so the Save postback knows which document to update.
                    ViewState["ID"]=id;
                    Document doc=new Document(User,id);
                    
                    //Check if user can edit
                    UserActions.CheckCanEdit(User,doc);

                    // The label renders its text as markup, so the name is HTML-encoded there; the
                    // text boxes get the raw values for editing.
                    _lblDocumentName.Text=Server.HtmlEncode(doc.Name);
                    _txtName.Text=doc.Name;
                    _txtDescription.Text=doc.Description;
                    _txtKeywords.Text=doc.Keywords;

                    CRMProperty cp=MetaDataManager.FindPropertyIncludingStatic("mivilio.CRM.Data.Document","Category");
                
                    // The document's current category is passed as the value to select.
                    if(cp != null)
                        UIHelpers.LoadValuesInComboBox(_cbxCategory,cp.EnumerationRange,cp.IsMandatory,doc.Category);
                }
            }

        }

        private void _btnSave_Click(object sender, System.EventArgs e)
        {
            // Errors are reported through errControl, and the document is saved only if IsValid
            // holds afterwards.
            ValidatePage(errControl);
            if(IsValid)
            {
                // The document is reloaded by ID, so fields not on this form, such as MIME type,
                // extension and size, keep their stored values.
                Document doc=new Document(User,(string)ViewState["ID"]);
                doc.Name=_txtName.Text;
                doc.Description=_txtDescription.Text;
                doc.Keywords=_txtKeywords.Text;
                doc.Category=_cbxCategory.SelectedValue;
                doc.Save();
                Response.Redirect("vdoc.aspx?id=" + doc.UniqueID);
            }
        }

        private void _btnCancel_Click(object sender, System.EventArgs e)
        {
            goToLastPage("../default.aspx");
        }
        #endregion
        #region Meta-Data Manager
        /// <summary>
        /// Gets Meta-Data Manager for current ssession
        /// </summary>
        CRMMetaDataManager MetaDataManager
        {
            // Builds the manager for the current User on first access and returns the same
            // instance on every later access.
            get
            {
                if(_metaDataManager==null)
                    _metaDataManager=new CRMMetaDataManager(User);
                return _metaDataManager;
            }
        }
        #endregion
	}
	#endregion
}
