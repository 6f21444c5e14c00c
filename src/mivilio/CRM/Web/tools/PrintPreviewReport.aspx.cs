/*
 * Shows a printable copy of one report: its title, who printed it and when, the parameter values
 * as plain text, and the result grid. Parameter values come from session keys that the report
 * viewer page writes after it runs the report, so this page shows the values used in the last run
 * there. The Report property loads the report lazily from the ID in the query string and caches it
 * for the rest of the request.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Data.View;
using Parameter = mivilio.CRM.Data.View.Parameter;
using mivilio.CRM.Web.ServerControls;
using Telerik.WebControls;
using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web.tools
{
	public class PrintPreviewReportPage : alsaLixPage
	{
		protected Label _lblTitle;
		protected Table _tblParam;
		protected CRMWebGrid _dgBO;
		protected Image _imgLogo;
		protected Label _lblPrintInfo;
		protected System.Web.UI.HtmlControls.HtmlAnchor _print;

		/// <summary>
		/// Backing field for the Report property; it stays null until the property is first read.
		/// </summary>
		protected Report _report = null;

		private void Page_Load(object sender, EventArgs e)
		{
			if(!User.Identity.IsAuthenticated)
				Response.Redirect(Page.ResolveUrl("~/user/logon.aspx"));
			
			_print.InnerText = Resources.GetString("PrintPreviewReportPage.Print");
			if(!IsPostBack)
			{
				string id = Request["ID"];
				
				// A missing or empty ID throws rather than redirecting.
				if(id == null || id==string.Empty)
					throw new ArgumentNullException("ID", "You should provide a valid report ID!");

				// Reading Report here loads it, so the later direct use of _report finds it
				// already set.
				_lblTitle.Text = Report.Name;

				this._lblPrintInfo.Text = 
					string.Format(Resources.GetString("PrintPreviewReportPage._lblPrintInfo.Text"),
					this.User.Name, 
					DateTime.Now.ToString());

				//非系统管理员，也不是团队领导，不能运行Activity类型的报表
				if(Report.BOType!=null && Report.BOType != string.Empty)
				{
					Type boType = BusinessObject.GetBOType(_report.BOType);
					// Same rule as the viewer page: Task and Event reports need an administrator
					// or team leader, and other types go through CheckCanAccess.
					if(!boType.Name.Equals("Task") && !boType.Name.Equals("Event"))
						mivilio.CRM.Web.utils.UserActions.CheckCanAccess(User, boType.Name);
					else if(!User.IsAdministrator && !User.IsTeamLeader)
						throw new NotEnoughRightsException();
				}
				// Rebind raises NeedDataSource, which also loads the session values into the
				// parameters before CreateParameterControls displays them.
				_dgBO.Rebind();
			}

			// Runs after the rebind so the displayed values are the ones the grid ran with; it
			// also runs on postbacks, when no rebind happens here.
			CreateParameterControls();
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			_dgBO.NeedDataSource +=new GridNeedDataSourceEventHandler(this._dgBO_NeedDataSource);
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Loads on first access using the query string ID; every later read in the request returns
		/// the same instance, so parameter values set on it carry through.
		/// </summary>
		private Report Report
		{
			get
			{
				if(_report == null)
                    _report = new Report(this.User, Request["ID"] as string);
					
				return _report;
			}
		}

		private void CreateParameterControls()
		{
			if(Report.View.Query.Parameters.Count>0)
			{
				this._tblParam.Visible = true;
				TableRow row = null;
				TableCell cell = null;

				for(int i = 0; i < Report.View.Query.Parameters.Count; i++)
				{
					if(row == null || i%2 == 0)
					{
						row = new TableRow();
						// Appends at the end; unlike the viewer page, there is no trailing row to
						// keep last.
						this._tblParam.Rows.AddAt(this._tblParam.Rows.Count, row);
					}

					Parameter param = Report.View.Query.Parameters[i];

					cell = new TableCell();
					row.Cells.Add(cell);
					cell.CssClass = "dataField";
					cell.Controls.Add(new LiteralControl(this.GetParameterName(param)));

					cell = new TableCell();
					row.Cells.Add(cell);
					cell.CssClass = "dataField";
					// Values are shown as text: business object IDs resolve to the object's
					// display name, user IDs to the user's name, and anything else uses ToString;
					// a null value leaves the cell empty.
					if(param.Type.IsSubclassOf(typeof(BusinessObject)))
					{
						if(param.Value!=null)
						{
							BusinessObject bo = BusinessObject.GetBusinessObject(this.User, param.Type, param.Value.ToString());
							cell.Text = bo.DisplayName;
						}
					}
					else if(param.Type.Equals(typeof(ICRMUser)))
					{
						if(param.Value!=null)
						{
							CRMUser user = new CRMUser(this.User, param.Value.ToString());
							cell.Text = user.Name;
						}
					}
					else
						cell.Text = param.Value == null ? string.Empty : param.Value.ToString();
				}
			}
		}

        /// <summary>
        /// 获取参数的显示名称（优先使用资源字符串，否则使用参数名称）
        /// </summary>
        private string GetParameterName(Parameter param)
		{
			string reportId = null;

			reportId = Resources.GetString("Report." + param.ID);
						
			if(reportId == null || reportId == String.Empty)
				reportId = param.Name;

			return reportId + ":";
		}

		private void _dgBO_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
		{ 
            try
            {
                // The delete and export menus and the pager are switched off on the view before it
                // is bound for printing.
                Report.View.Grid.ShowDeleteMenu = false;
                Report.View.Grid.ShowExportMenu = false;
                Report.View.Grid.ShowPager = false;
                // Session values go into the parameters before Execute runs.
                this.SetReportParams();
                // 给UGrid的DataView属性赋值
                this._dgBO.DataView = Report.View;
                // 给UGrid的DataSource属性赋值,此数据源应该是一个DataSet对象
                _dgBO.DataSource = Report.Execute();
            }
            catch (Exception ex)
            {
                throw ex;
            }
		} 

		// 通过Session变量，设置所有报表Parameter值。
		// Session变量在报表页面的SaveReportParams之中设置。
		private void SetReportParams()
		{
			object val;
			foreach(Parameter param in this.Report.View.Query.Parameters)
			{
				// The key must match the one built in ViewReport.SaveReportParams, $ separators
				// included; a parameter with no session value keeps the value it was loaded with.
				val = Session["ReportParam$"+this.Report.UniqueID+"$"+param.ID];
				if(val != null)
					param.Value = val;
			} 
		}
	}
}
