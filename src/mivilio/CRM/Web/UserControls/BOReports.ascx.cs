/*
 * Lists the saved reports whose business object type matches the list page's "bot" parameter, each
 * as a link to the report viewer. The panel is shown only when at least one report matches. The
 * table is built again on every load, postbacks included.
 */
using System;
using System.Web.UI.WebControls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web.UserControls
{
	/// <summary>
	/// The data reports of the business object type a list page shows (its "bot" parameter), each linked
	/// to the report viewer.
	/// </summary>
	public class BOReports : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Panel _pnlReports;
		protected System.Web.UI.WebControls.Table _tblReports;

		#region Event Handlers

		private void Page_Load(object sender, EventArgs e)
		{
			Type boType = null;
			if (Request["bot"] != null && Request["bot"].Length > 0)
				boType = BusinessObject.GetBOType(Request["bot"]);
			// A missing or unknown "bot" adds no rows and leaves the panel as the markup sets it.
			if (boType == null)
				return;

			ICRMUser user = ((alsaLixPage)Page).User;
			foreach (Report report in Report.Find(user, true))
			{
				// Reports are matched against the type's full name.
				if (report.BOType != boType.FullName)
					continue;

				HyperLink link = new HyperLink();
				link.NavigateUrl = "~/rep/vrep.aspx?id=" + Server.UrlEncode(report.UniqueID);
				// The name is HTML-encoded because the link writes its text as it is given.
				link.Text = Server.HtmlEncode(report.Name);
				link.CssClass = "linkContent";
				TableCell cell = new TableCell();
				cell.Controls.Add(link);
				TableRow row = new TableRow();
				row.Cells.Add(cell);
				_tblReports.Rows.Add(row);
			}
			_pnlReports.Visible = _tblReports.Rows.Count > 0;
		}

		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new EventHandler(this.Page_Load);
		}
		#endregion
	}
}
