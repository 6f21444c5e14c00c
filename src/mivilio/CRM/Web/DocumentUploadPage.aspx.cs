/*
 * Lets an authenticated user with add rights upload a new file and record it as a Document,
 * optionally linked to one business object. On first load, the "bot" and "boid" query values are
 * kept in view state and the category combo box is filled from the Document Category metadata
 * property. On save, the posted file is first written under a random GUID name in the documents
 * store. The Document is then saved, and the file is renamed to the document's UniqueID, which is
 * the name the other document pages use to find it. The metadata manager is created lazily, at
 * most once per page instance.
 */
#region Using directives

using System;
using System.IO;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using mivilio.CRM.Security;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;

using Telerik.WebControls;

#endregion

namespace mivilio.CRM.Web
{
    #region DocumentUploadPage
    /// <summary>
    /// Summary description for DocumentUploadPage.
    /// </summary>
    public class DocumentUploadPage : alsaLixPage
    {
        #region Controls
        protected System.Web.UI.WebControls.Label _lblUploadDocuments;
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
        protected System.Web.UI.WebControls.Label lblFileToUpload;
        protected System.Web.UI.HtmlControls.HtmlInputFile _inpFile;
        protected System.Web.UI.WebControls.RequiredFieldValidator _vldFile;
        protected System.Web.UI.WebControls.Button _btnSave;
        protected System.Web.UI.WebControls.Button _btnCancel;
        protected System.Web.UI.WebControls.Label _lblDocumentName;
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
            this._btnSave.Click += new System.EventHandler(this._btnSave_Click);
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        #region Attribute
        /// <summary>
        /// Null until the MetaDataManager property first reads it; after that it is reused for the
        /// rest of this page instance.
        /// </summary>
        CRMMetaDataManager _metaDataManager;
        #endregion

        #region Event Handlers
        private void Page_Load(object sender, System.EventArgs e)
        {
            //Check the connection
            if(! User.Identity.IsAuthenticated)
                Response.Redirect("../user/logon.aspx");

            //Check if user can add Documents
            UserActions.CheckCanAdd(User,"Document");

            // Put user code to initialize the page here
            if(!IsPostBack)
            {
                // "bot" is a business-object type name without the namespace, which is prefixed at
                // save time; "boid" is that object's ID.
                string boType=Request["bot"];
                string boID=Request["boid"];
				
                // Both values must be present; if either is missing, neither is kept and the
                // uploaded document is not linked to anything.
                if(boType != null && boID != null)
                {
                    // Stored in view state so the Save postback can read them in _btnSave_Click.
                    ViewState["boType"]=boType;
                    ViewState["boID"]=boID;
                }

                // If no Category property is found, the combo box is left unfilled. Otherwise the
                // default value is passed as a string, or as an empty string when the property has
                // none.
                CRMProperty cp=MetaDataManager.FindPropertyIncludingStatic("mivilio.CRM.Data.Document","Category");
                
                if(cp != null)
                    UIHelpers.LoadValuesInComboBox(_cbxCategory,cp.EnumerationRange,cp.IsMandatory,
                        (cp.DefaultValue!=null)?cp.DefaultValue.ToString():string.Empty);
            }
        }

        private void _btnSave_Click(object sender, System.EventArgs e)
        {
            // Validation errors are reported through errControl, and nothing is written to disk or
            // saved unless IsValid holds afterwards.
            ValidatePage(errControl);
            if(IsValid)
            {
                if(_inpFile.PostedFile!=null)
                {
                    HttpPostedFile pfile;
                    pfile=_inpFile.PostedFile;
                    string tempname;
                    // The final file name is doc.UniqueID, which is only read after doc.Save(), so
                    // the upload is parked under a fresh GUID name until then.
                    tempname=Guid.NewGuid().ToString();
                    pfile.SaveAs(Path.Combine(Global.DocumentsStore,tempname));
            
                    Document doc =new Document(User);
                    doc.Name=_txtName.Text;
                    doc.Description=_txtDescription.Text;
                    doc.Keywords=_txtKeywords.Text;
                    doc.Category=_cbxCategory.SelectedValue;
                    doc.MIMEType=pfile.ContentType;
                    // Path.GetExtension keeps the leading dot, e.g. "report.pdf" gives ".pdf", and
                    // gives an empty string when the client file name has no extension.
                    doc.Extension=Path.GetExtension(pfile.FileName);
                    doc.Size=pfile.ContentLength;

                    // A type value that is missing or empty means no link is made.
                    if(ViewState["boType"]!=null && ((string)ViewState["boType"]).Length>0)
                    {
                        // The list is cleared before the Add, so the named object is the only
                        // related object.
                        doc.RelatedTo.Clear();
                        // For example, bot=Contact builds the type name
                        // "mivilio.CRM.Data.Contact", which is looked up together with the boid
                        // value.
                        BusinessObject bo=BusinessObject.GetBusinessObject(User,
                            "mivilio.CRM.Data."+((string)ViewState["boType"]),
                            (string)ViewState["boID"]);
                        doc.RelatedTo.Add(bo);
                    }
                    doc.Save();

                    // This runs only after Save returns; if Save throws, the upload remains in the
                    // store under its GUID name.
                    System.IO.File.Move(System.IO.Path.Combine(Global.DocumentsStore,tempname),
                        System.IO.Path.Combine(Global.DocumentsStore,doc.UniqueID));

                    //Redirect
                    if(doc.RelatedTo.Count==0)
                        Response.Redirect("vdoc.aspx?id=" + doc.UniqueID);
                    else
                        goToLastPage("vdoc.aspx?id=" + doc.UniqueID);
                }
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
            // Creates the manager for the current User on first access and returns the same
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
