/*
 * Streams a CSV export to the browser as an attachment. The export's file path and display name
 * are read from the session under ExportCSVTempFile and ExportCSVName. Both session entries are
 * cleared in a finally block, so each export can be fetched only once.
 */
#region Using directives

using System;
using System.Web.UI.WebControls;

using mivilio.CRM.Data;
using mivilio.CRM.Web.UI;

#endregion

namespace mivilio.CRM.Web.UI
{
	#region GetCSVPage
    /// <summary>
    /// Summary description for GetCSVPage.
    /// </summary>
    public class GetCSVPage : alsaLixPage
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
			this.Response.Clear();
			// An unauthenticated request gets an empty, flushed response.
			if(! User.Identity.IsAuthenticated)
			{
				Response.Flush();
				return;
			}
			string filename=Session["ExportCSVTempFile"] as string;
			if(filename == null || filename == string.Empty)
			{
				return;
			}
            try
            {
                TimeSpan ts=new TimeSpan(0,0,0);
                this.Response.Cache.SetMaxAge(ts);
                this.Response.ContentType="text/plain";
                // Spaces in the name become underscores, e.g. "My Contacts" gives
                // "My_Contacts.csv".
                this.Response.AppendHeader("Content-Disposition", string.Format("attachment; filename={0}.csv",((string)Session["ExportCSVName"]).Replace(" ","_")));
                this.Response.WriteFile(filename);
                this.Response.Flush();
            }
            catch(Exception)
            {}
			finally
			{
				// This runs even when writing fails, so a failed download cannot be retried.
				Session["ExportCSVTempFile"]=null;
				Session["ExportCSVName"]=null;
			}
            
        }
        #endregion
	}
	#endregion
}
