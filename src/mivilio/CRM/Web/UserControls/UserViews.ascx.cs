/*
 * Shows a combo box of saved reports for one business object type and tells the host page which
 * report is selected. The host calls Show with the type, and on the first request Show fills the
 * list from ReportsList and restores the last choice from session state. Changing the selection
 * stores the new value in session and raises ReportChanged with CurrentReport. The edit and create
 * links redirect to the view editor.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Telerik.WebControls;

using mivilio.CRM.Data;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;
using mivilio.CRM.Data.View.Collections;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.UI;


namespace mivilio.CRM.Web.UserControls
{
	/// <summary>
	/// Summary description for UserViews.
	/// </summary>
    public class UserViews : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.LinkButton _btnCreateView;
        protected System.Web.UI.WebControls.LinkButton _btnEditView;
        protected RadComboBox _ddlViews;
        protected System.Web.UI.WebControls.Label _lblSelectView;

        /// <summary>
        /// These fields live for one request only; _reports and _currentReport are filled on first
        /// use and then reused.
        /// </summary>
        protected Type _boType = null;
        protected Report _currentReport = null;
        protected ReportsCollection _reports = null;

        public void Show(Type boType)
        {
            _boType = boType;

            if (!IsPostBack)
            {
                if (ReportsList != null && ReportsList.Count > 0)
                {
                    string name = null;
                    for (int i = 0; i < ReportsList.Count; i++)
                    {
                        name = ReportsList.GetName(i);
                        // Long names are cut so an item is at most 43 characters: a 50-character
                        // name becomes its first 40 characters plus three dots. The cut name is
                        // also the item value, so it is what LastReportID stores.
                        if (name.Length > 43)
                            name = name.Substring(0, 40) + "...";
                        _ddlViews.Items.Add(new RadComboBoxItem(name, name));
                    }
                    // With more than ten reports, the drop-down height is fixed at 150 pixels.
                    if (ReportsList.Count > 10)
                        _ddlViews.Height = Unit.Pixel(150);

                    // Falls back to the first report when no name is remembered or the remembered
                    // one is no longer listed, and remembers that choice.
                    if (LastReportID == null || LastReportID == String.Empty || _ddlViews.FindItemByValue(LastReportID) == null)
                    {
                        _ddlViews.SelectedIndex = 0;
                        LastReportID = _ddlViews.SelectedValue;
                    }
                    else
                    {
                        _ddlViews.SelectedValue = LastReportID;
                    }
                }
                else
                {
                    _ddlViews.Enabled = false;
                    _btnEditView.Visible = false;
                }
            }
        }

        protected ReportsCollection ReportsList
        {
            get
            {
                // Loaded on first access using the current _boType, so Show must have set the type
                // before this property is read.
                if (_reports == null)
                    _reports = Report.Find(User, _boType, false);
                return _reports;
            }
        }

        protected string LastReportID
        {
            // The session key joins the page class name and this control's UniqueID, so each
            // placement of the control keeps its own remembered report.
            get { return Session[Page.GetType().Name + "." + this.UniqueID] as string; }
            set { Session[Page.GetType().Name + "." + this.UniqueID] = value; }
        }

        public Report CurrentReport
		{
			get
            {
                // Picks the report by position, which relies on the combo items having been added
                // in ReportsList order. With nothing selected it falls back to the first report.
                // The result is cached for the rest of the request.
                if (_currentReport == null && ReportsList != null)
                    if (_ddlViews.SelectedIndex >= 0)
                        _currentReport = ReportsList[_ddlViews.SelectedIndex];
                    else
                        if (ReportsList.Count > 0)
                            _currentReport = ReportsList[0];
				return _currentReport;
			}
        }

        protected ICRMUser User
        {
            get
            {
                alsaLixPage basePage = Page as alsaLixPage;
                return basePage.User as ICRMUser;
            }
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
            _ddlViews.SelectedIndexChanged += new RadComboBoxSelectedIndexChangedEventHandler(this._ddlViews_SelectedIndexChanged);
            _btnEditView.Click += new EventHandler(_btnEditReport_Click);
            _btnCreateView.Click += new EventHandler(_btnCreateReport_Click);
        }
        #endregion

        public event ReportEventHandler ReportChanged;
        protected void OnReportChanged(ReportEventArgs e)
        {
            // Saves the new choice before notifying listeners, so it is remembered even when no
            // handler is attached.
            LastReportID = _ddlViews.SelectedValue;

            if (ReportChanged != null)
            {
                ReportChanged(this, e);
            }
        }

        private void _ddlViews_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            this.OnReportChanged(new ReportEventArgs(CurrentReport));        
        }         
 
        private void _btnEditReport_Click(object sender, System.EventArgs e)
        {
			Response.Redirect(Page.ResolveUrl("addeditview.aspx?id=" + CurrentReport.UniqueID));
        }

        private void _btnCreateReport_Click(object sender, System.EventArgs e)
        {
            // _boType is set only by Show, so Show must have been called earlier in the same
            // request before this click is handled.
            Response.Redirect(Page.ResolveUrl("addeditview.aspx?bot=" + _boType.Name));
        }
    }
}
