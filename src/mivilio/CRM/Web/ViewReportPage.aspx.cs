using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Data;
using Telerik.WebControls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.View;
using Parameter = mivilio.CRM.Data.View.Parameter;
using mivilio.CRM.Security;
using mivilio.CRM.Web.ServerControls;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.UserControls;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web
{
    public class ViewReport : alsaLixPage
    {
        protected CRMWebGrid _dgBO;
        protected Label _lblCount;
        protected Label _lblTitle;
        protected Button _btnExecuteReport;
        protected HtmlInputButton _btnPrintReport;
        protected Table _tblParam;
        protected TableCell _cellExecute;

        public string _ViewBOPage;

        private void Page_Load(object sender, EventArgs e)
        {
            if (!User.Identity.IsAuthenticated)
                Response.Redirect(Page.ResolveUrl("~/user/logon.aspx"));

            if (!IsPostBack)
            {
                // The page size comes from a global setting and is applied only on the first
                // request.
                this._dgBO.PageSize = Global.PageSizeReportGrid;

                string id = Request["ID"];
                if (id != null)
                {
                    Report report = new Report(User);
                    report.Load(id);
                    _lblTitle.Text = report.Name;
                    //非系统管理员，也不是团队领导，不能运行Activity类型的报表
                    if (report.BOType != null && report.BOType != string.Empty)
                    {
                        Type boType = BusinessObject.GetBOType(report.BOType);
                        // Any type other than Task or Event is checked by its short class name
                        // through CheckCanAccess, e.g. Account; a report with an empty BOType
                        // skips both checks.
                        if (!boType.Name.Equals("Task") && !boType.Name.Equals("Event"))
                            mivilio.CRM.Web.utils.UserActions.CheckCanAccess(User, boType.Name);
                        else if (!User.IsAdministrator && !User.IsTeamLeader)
                            throw new NotEnoughRightsException();
                    }
                    // _dgBO_NeedDataSource reads the ID kept here on postbacks; if none is stored,
                    // the grid gets no data source.
                    ViewState["ID"] = id;
                    // Runs on the first request so the print button's disabled state already
                    // reflects the parameter inputs before any execution.
                    this.SetReportParams(report);
                }
            }
            _btnPrintReport.Value = Resources.GetString("ViewReportPage._btnPrintReport.Text");
            _btnExecuteReport.Text = Resources.GetString("ViewReportPage._btnExecuteReport.Text");
            // The report ID is JavaScript-string-encoded because it is placed inside a
            // single-quoted script argument.
            _btnPrintReport.Attributes.Add("onclick", string.Format("javascript:printPreviewReport(event,'{0}');", System.Web.HttpUtility.JavaScriptStringEncode(Request["ID"])));
        }

        /// <summary>
        /// Builds a label cell and an input cell for each parameter, two parameters to a row, so
        /// four parameters give two rows of four cells. It is called from OnInit on every request
        /// so the inputs exist before posted values and view state are restored, which lets
        /// SetReportParams read them by ID later in the request.
        /// </summary>
        private void CreateParameterControls()
        {
            string id = Request["ID"];
            // Without an ID no inputs are built, and the parameter table keeps its declared
            // visibility.
            if (id == null || id == string.Empty)
                return;
            Report report = new Report(this.User, id);
            if (report.View.Query.Parameters.Count > 0)
            {
                this._tblParam.Visible = true;
                TableRow row = null;
                TableCell cell = null;
                for (int i = 0; i < report.View.Query.Parameters.Count; i++)
                {
                    if (row == null || i % 2 == 0)
                    {
                        row = new TableRow();
                        // Inserting at Rows.Count - 1 puts each new row above the table's last
                        // row, so that row stays at the bottom.
                        this._tblParam.Rows.AddAt(this._tblParam.Rows.Count - 1, row);
                    }
                    Parameter param = report.View.Query.Parameters[i];

                    cell = new TableCell();
                    row.Cells.Add(cell);
                    cell.CssClass = "dataField";
                    cell.Controls.Add(new LiteralControl(this.GetParameterName(param)));

                    cell = new TableCell();
                    row.Cells.Add(cell);
                    cell.CssClass = "dataField";
                    
                    //设置参数类型为日期时，定义DatePicker控件
                    if (param.Type == typeof(DateTime))
                    {
                        DatePicker picker = (DatePicker)this.LoadControl("~/controls/datepicker.ascx");
                        // Every input gets the parameter ID as its control ID, which is how
                        // SetReportParams and SaveReportParams find it with FindControl.
                        picker.ID = param.ID;
                        cell.Controls.Add(picker);
                        if (param.Value != null)
                            picker.SelectedDate = (DateTime)param.Value;
                    }
                    else if (param.Type.IsSubclassOf(typeof(BusinessObject)))
                    {
                        //设置参数类型为业务对象时，定义BOPicker控件
                        BOPicker picker = (BOPicker)this.LoadControl("~/controls/bopicker.ascx");
                        picker.ID = param.ID;
                        cell.Controls.Add(picker);
                        picker.BOType = param.Type;
                        picker.BOUniqueID = (string)param.Value;
                    }
                    else if (param.Type == typeof(ICRMUser))
                    {
                        //设置参数类型为用户时，定义UserPicker控件
                        UserPicker picker = (UserPicker)this.LoadControl("~/controls/userpicker.ascx");
                        picker.ID = param.ID;
                        cell.Controls.Add(picker);
                        picker.UserID = (string)param.Value;
                    }
                    else
                    {
                        //普通文本框
                        TextBox textBox = new TextBox();
                        textBox.ID = param.ID;
                        cell.Controls.Add(textBox);
                        if (param.Value != null)
                            textBox.Text = param.Value.ToString();
                    }
                }
                // The execute cell spans as many columns as the last row built, which is four when
                // the parameter count is even.
                this._cellExecute.ColumnSpan = row.Cells.Count;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // This must run on postbacks too, not only on the first request, or the posted
            // parameter values would have no controls to land in.
            this.CreateParameterControls();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._dgBO.Export += new IDsDelegate(_dgBO_Export);
            _dgBO.NeedDataSource += new GridNeedDataSourceEventHandler(this._dgBO_NeedDataSource);
            this._btnExecuteReport.Click += new System.EventHandler(this._btnExecuteReport_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        private string GetParameterName(Parameter param)
        {
            string reportId = null;
            reportId = Resources.GetString("Report." + param.ID);

            if (reportId == null || reportId == String.Empty)
                reportId = param.Name;

            return reportId + ":";
        }

        private void _dgBO_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            try
            {
                // Reads the ID from view state rather than the query string; when Page_Load never
                // stored one, nothing is bound.
                if (ViewState["ID"] is string id)
                {
                    Report report = new Report(User);
                    report.Load(id);
                    // Parameters are taken from the inputs before Execute and saved afterwards, so
                    // the print preview sees exactly the values just used.
                    this.SetReportParams(report);
                    // 给UGrid的DataView属性赋值
                    this._dgBO.DataView = report.View;
                    // 给UGrid的DataSource属性赋值,此数据源应该是一个DataSet对象
                    _dgBO.DataSource = report.Execute();
                    this.SaveReportParams(report);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //将参数控件的值赋予参数,方便首次跳转到此页面时能看到查询结果,
        //参数为空时禁用打印按钮
        private void SetReportParams(Report _report)
        {

            Control ctrl;
            foreach (Parameter param in _report.View.Query.Parameters)
            {
                ctrl = this._tblParam.FindControl(param.ID);
                // Date inputs never touch the print button; only picker and text parameters change
                // its disabled state.
                if (ctrl is DatePicker)
                {
                    // The ID is matched case-insensitively through ToUpper, so EndDate or enddate
                    // both qualify; a value at midnight becomes 23:59:59 of the same day.
                    param.Value = ((DatePicker)ctrl).SelectedDate;
                    //对结束日期设置为其当天的最后时间
                    if (param.ID.ToUpper().Equals("ENDDATE"))
                        param.Value = ((DateTime)param.Value).Add(new TimeSpan(23, 59, 59));
                }
                else if (ctrl is BOPicker)
                {
                    param.Value = ((BOPicker)ctrl).BOUniqueID;
                    // Each non-date parameter overwrites the disabled flag, so the last such
                    // parameter in the list decides: an empty first text box followed by a filled
                    // second one leaves the button enabled.
                    if (param.Value.ToString() == "")
                        (this._btnPrintReport as HtmlControl).Disabled = true;
                    else
                        (this._btnPrintReport as HtmlControl).Disabled = false;
                }
                else if (ctrl is UserPicker)
                {
                    param.Value = ((UserPicker)ctrl).UserID;
                    if (param.Value.ToString() == "")
                        (this._btnPrintReport as HtmlControl).Disabled = true;
                    else
                        (this._btnPrintReport as HtmlControl).Disabled = false;
                }
                else if (ctrl is TextBox)
                {
                    // Text inputs always store a string, whatever type the parameter declares.
                    param.Value = ((TextBox)ctrl).Text;
                    if (param.Value.ToString() == "")
                        (this._btnPrintReport as HtmlControl).Disabled = true;
                    else
                        (this._btnPrintReport as HtmlControl).Disabled = false;
                }
            }

        }

        // 将参数值写回参数控件，并通过Session变量保存所有报表Parameter值，
        // 供打印预览页面使用。
        private void SaveReportParams(Report _report)
        {

            Control ctrl;
            foreach (Parameter param in _report.View.Query.Parameters)
            {
                // Inputs are looked up by parameter ID, the same IDs that CreateParameterControls
                // assigned.
                ctrl = this._tblParam.FindControl(param.ID);
                if (ctrl is DatePicker)
                {
                    // A null date is not written back, so the picker keeps its own value.
                    if (param.Value != null)
                        ((DatePicker)ctrl).SelectedDate = (DateTime)param.Value;
                }
                else if (ctrl is BOPicker)
                    ((BOPicker)ctrl).BOUniqueID = param.Value as string;
                else if (ctrl is UserPicker)
                    ((UserPicker)ctrl).UserID = param.Value as string;
                else if (ctrl is TextBox)
                    ((TextBox)ctrl).Text = param.Value as string;

                // The key combines the report and parameter IDs, so values for different reports
                // in one session stay apart; PrintPreviewReportPage.SetReportParams builds the
                // same key.
                Session["ReportParam$" + _report.UniqueID + "$" + param.ID] = param.Value;
            }

        }

        private void _btnExecuteReport_Click(object sender, EventArgs e)
        {
            // Resets to the first page so a new result set is not shown at an old page index;
            // Rebind then raises NeedDataSource, which re-executes with the current inputs.
            this._dgBO.CurrentPageIndex = 0;
            this._dgBO.Rebind();
        }

        private void _dgBO_Export(string[] uniqueIDs)
        {
            // Rebind re-executes the report so that DataSource holds a fresh DataSet to read rows
            // from.
            this._dgBO.Rebind();
            string fileName = System.IO.Path.GetTempFileName();
            using (StreamWriter writer = new StreamWriter(fileName))
            {
                DataSet ds = (DataSet)this._dgBO.DataSource;
                DataTable table = ds.Tables[0];
                // A first entry of __All__ exports every row; otherwise each entry is taken as a
                // row index into the first table, e.g. {"0", "2"} writes rows 0 and 2.
                if (uniqueIDs.Length > 0 && uniqueIDs[0].Equals("__All__"))
                {
                    foreach (DataRow row in table.Rows)
                        this.ToCSV(row, writer);
                }
                else
                {
                    for (int i = 0; i < uniqueIDs.Length; i++)
                        this.ToCSV(table.Rows[Convert.ToInt32(uniqueIDs[i])], writer);
                }
            }
            // Render runs later in this same request and sees these session keys, so it sends
            // getcsv.aspx output instead of the page.
            this.Session["ExportCSVTempFile"] = fileName;
            this.Session["ExportCSVName"] = this._lblTitle.Text;
        }

        /// <summary>
        /// Writes one CSV line with fields joined by commas. Strings that hold a comma, a quote or
        /// a line break are quoted with inner quotes doubled, e.g. a"b,c becomes "a""b,c". DateTime
        /// values are written in UTC, and DBNull gives an empty field.
        /// </summary>
        private void ToCSV(DataRow row, StreamWriter writer)
        {
            bool first = true;
            foreach (object item in row.ItemArray)
            {
                if (!first)
                    writer.Write(",");
                switch (item.GetType().FullName)
                {
                    case "System.String":
                        if (((string)item).IndexOfAny(new char[] {',', '"', '\r', '\n'}) > -1)
                        {
                            writer.Write('"');
                            writer.Write(((string)item).Replace("\"", "\"\""));
                            writer.Write('"');
                        }
                        else
                            writer.Write(item.ToString());
                        break;
                    case "System.DateTime":
                        writer.Write(((DateTime)item).ToUniversalTime());
                        break;
                    default:
                        writer.Write(item.ToString());
                        break;
                }
                first = false;
            }
            writer.WriteLine();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Whenever the session holds an export file name, output comes from getcsv.aspx and
            // the page's own markup is not rendered.
            if (Session["ExportCSVTempFile"] != null)
                Server.Execute("~/doc/getcsv.aspx", writer);
            else
                base.Render(writer);
        }
    }
}
