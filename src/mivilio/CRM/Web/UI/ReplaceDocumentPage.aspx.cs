/*
 * Replaces the stored file of an existing document while keeping its ID and its other properties.
 * On first load, the id query value is kept in view state, edit rights are checked and the
 * document name is shown. Update reloads the document, records the new file's MIME type, extension
 * and size, saves it, and then writes the upload under the document's UniqueID in the documents
 * store.
 */
#region Using directives

using System;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Data.Collections;

using Telerik.WebControls;
#endregion

namespace mivilio.CRM.Web.UI
{
	#region ReplaceDocumentPage
    /// <summary>
    /// Summary description for ReplaceDocumentPage.
    /// </summary>
    public class ReplaceDocumentPage : alsaLixPage
    {
        #region Controls
        protected System.Web.UI.HtmlControls.HtmlInputFile _inpFile;
        protected System.Web.UI.WebControls.Label _lblDocumentName;
        protected System.Web.UI.WebControls.Label _lblUpdateDocument;
        protected System.Web.UI.WebControls.Label lblFileUpload;
        protected System.Web.UI.WebControls.Label lblFileToUpload;
        protected System.Web.UI.WebControls.Button _btnUpdate;
        #endregion

        
        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this._btnUpdate.Click += new System.EventHandler(this._btnUpdate_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
		#region Event Handlers
        private void Page_Load(object sender, System.EventArgs e)
        {
            //Check the connection
            if(! User.Identity.IsAuthenticated)
                Response.Redirect("../user/logon.aspx");

            if(!IsPostBack)
            {
                // Put user code to initialize the page here
                string id=Request["id"];
                if(id!=null)
                {
                    // Kept in view state so the Update postback knows which document to replace.
                    ViewState["ID"]=id;
                    Document doc=new Document(User,id);
                    
                    //Check if user can edit
                    UserActions.CheckCanEdit(User,doc);

                    _lblDocumentName.Text=Server.HtmlEncode(doc.Name);
                }
            }

        }

        private void _btnUpdate_Click(object sender, System.EventArgs e)
        {
            if(IsValid)
            {
                // Both an uploaded file and a remembered document ID are required; without either,
                // the click does nothing.
                if(_inpFile.PostedFile!=null && ViewState["ID"]!=null)
                {
                    HttpPostedFile pfile;
                    pfile=_inpFile.PostedFile;
                    string id=(string)ViewState["ID"];
                    Document doc =new Document(User,id);
                    doc.MIMEType=pfile.ContentType;
                    doc.Extension=Path.GetExtension(pfile.FileName);
                    doc.Size=pfile.ContentLength;
                    // The record is saved before the file is written, so if SaveAs throws, the
                    // record already shows the new type and size.
                    doc.Save();
                    // The new file goes to the same UniqueID-based path, replacing the old
                    // content, so getdoc.aspx keeps finding it under the same ID.
                    pfile.SaveAs(Path.Combine(Global.DocumentsStore,doc.UniqueID));
                    Response.Redirect("vdoc.aspx?id=" + doc.UniqueID);
                }
            }
        }
        #endregion
	}
	#endregion
}
