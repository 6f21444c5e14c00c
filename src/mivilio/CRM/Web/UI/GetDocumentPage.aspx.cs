/*
 * Sends a stored document's file as a download to an authenticated user who has view rights,
 * reading the file from the documents store by the document's UniqueID. If anything fails other
 * than the request being ended, the user is redirected to the document's view page when the
 * document was loaded, or to the documents list otherwise.
 */
#region Using directives

using System;
using System.IO;

using mivilio.CRM.Web.utils;
using mivilio.CRM.Data;
using mivilio.CRM.Security;

#endregion

namespace mivilio.CRM.Web.UI
{
	#region GetDocumentPage
    /// <summary>
    /// Summary description for GetDocumentPage.
    /// </summary>
    public class GetDocumentPage : alsaLixPage
    {    
        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion


        #region Event Handlers
        private void Page_Load(object sender, System.EventArgs e)
        {
            //Check the connection
            if(! User.Identity.IsAuthenticated)
                Response.Redirect("../user/logon.aspx");

            // Put user code to initialize the page here
            string cache=Request["id"];
            if(cache!=null)
            {
                Document doc=null;
                try
                {
                    doc=new Document(User,cache);

                    //Check if user can view
                    UserActions.CheckCanView(User,doc);

                    this.Response.Clear();
                    TimeSpan ts=new TimeSpan(0,0,0);
                    this.Response.Cache.SetMaxAge(ts);
                    this.Response.ContentType=doc.MIMEType;
                    // A dot is inserted only when the extension has none, e.g. name "Report" with
                    // ".pdf" or with "pdf" both give "Report.pdf".
                    this.Response.AppendHeader("Content-Disposition", string.Format("attachment; filename={0}{1}{2}",
                        doc.Name,doc.Extension.IndexOf(".")<0?".":string.Empty,doc.Extension));
                    this.Response.WriteFile(Path.Combine(Global.DocumentsStore,doc.UniqueID));
                    this.Response.Flush();
                    // Response.End raises ThreadAbortException; it is rethrown so that a
                    // successful download stops here instead of reaching the redirects below.
                    this.Response.End();
                }
                catch(System.Threading.ThreadAbortException){ throw; }
                catch(Exception){}

                // Reached only after a failure: a document that loaded but could not be sent goes
                // to its view page.
                if(doc != null)
                    Response.Redirect("vdoc.aspx?id=" + doc.UniqueID);
            }
            //Redirect to home
            Response.Redirect("documents.aspx");
        }
        #endregion
	}
	#endregion
}
