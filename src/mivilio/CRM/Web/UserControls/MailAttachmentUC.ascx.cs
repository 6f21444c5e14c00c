namespace mivilio.CRM.Web.UserControls
{
    using System;
    using System.ComponentModel;
    using System.Data;

    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using mivilio.CRM.Web.UI;
    using mivilio.CRM.Web.utils;

    /// <summary>
    /// Renders one mail attachment as its file name plus a remove link. Clicking the link raises
    /// OnRemoveFile.
    /// </summary>
    public class MailAttachmentUC : System.Web.UI.UserControl
    {
        public delegate void RemoveFileEventHandler(object sender, EventArgs args);

        #region Web Form Designer generated variables
        protected System.Web.UI.WebControls.Label lblFileName;
        protected System.Web.UI.WebControls.LinkButton lbtnRemove;
        protected System.Web.UI.WebControls.Image imgClip;
        #endregion Web Form Designer generated variables

        // --------- Events ---------
        public event RemoveFileEventHandler OnRemoveFile;

        // --------- Fields ---------
 
        FileAttachment mailFile = null;


        #region Public properties
        // --------- Properties ---------
        public FileAttachment MailFile
        {
            get { return mailFile; }
            set { mailFile = value; }
        }

        #endregion
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

        /// <summary>
        /// Sets the file name and the remove link before the control is rendered
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // The host page must be an alsaLixPage, or the cast yields null and this throws.
            lbtnRemove.Text = (Page as alsaLixPage).Resources.GetString("MailAttachmentUC.lbtnRemove.Text");
            // MailFile must be assigned by the owner before PreRender, or this throws. A Label
            // writes its Text unencoded, so the name is HTML-encoded here.
            lblFileName.Text = Server.HtmlEncode(MailFile.FileName);
            lblFileName.CssClass = "label";
            // The unique ID travels as the link's CommandArgument, so an OnRemoveFile handler can
            // read it from the sender LinkButton to know which file to drop.
            lbtnRemove.CommandArgument = MailFile.FileUniqueID;


            base.OnPreRender(e);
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.lbtnRemove.Click += new System.EventHandler(this.lbtnRemove_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
		#endregion

        private void lbtnRemove_Click(object sender, EventArgs e)
        {
            // The owner must subscribe to OnRemoveFile. With no handler the event is null and the
            // click throws. The sender passed on is the LinkButton itself.
            OnRemoveFile(sender, e);
        }

    }
}
