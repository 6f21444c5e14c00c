/*
 * Renders one day's list of calendar entries in a repeater. The host sets CurrentDateElements,
 * which may mix Event and Task objects, and then calls LoadData to bind that list. As each row is
 * bound, the ItemDataBound handler fills in the row's icon, time label and link based on the
 * entry's type. Item rows and alternating rows use separately named controls, so the same logic
 * appears twice with different IDs. Events show a start-to-end interval, while Tasks hide the
 * interval cell and widen the link cell across two columns.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.Xsl;
using System.Xml.XPath;
using mivilio.CRM.Data;

namespace mivilio.CRM.Web.UserControls
{
	public class DayContentControl : System.Web.UI.UserControl
	{
        /// <summary>
        /// Controls inside repeater templates exist once per row, so the handler reaches each row's
        /// copy with FindControl by ID.
        /// </summary>
        protected System.Web.UI.WebControls.HyperLink _hlkCurrentDay;
        protected System.Web.UI.WebControls.Repeater _rptDayContent;
        protected System.Web.UI.WebControls.Image _imgIcon;
        protected System.Web.UI.HtmlControls.HtmlTableCell _tdEventIntervalCell;
        protected System.Web.UI.WebControls.Label _lblElement;
        protected System.Web.UI.WebControls.HyperLink _hlkElement;

        protected System.Web.UI.WebControls.Image _imgAltIcon;
        protected System.Web.UI.HtmlControls.HtmlTableCell _tdAltEventIntervalCell;
        protected System.Web.UI.WebControls.Label _lblAltElement;
        protected System.Web.UI.WebControls.HyperLink _hlkAltElement;

        private DateTime _currentDate;
        private ArrayList _elements;

		/// <summary>
		/// CurrentDateElements must be set before this call, because a null list throws on Count.
		/// An empty list skips binding, and the repeater then renders no rows.
		/// </summary>
		public void LoadData()
		{
            if (CurrentDateElements.Count > 0)
            {
                // Each call adds another subscription, so calling LoadData twice on the same
                // control runs the handler twice for every row.
                _rptDayContent.ItemDataBound += new RepeaterItemEventHandler(_rptDayContent_ItemDataBound);
                _rptDayContent.DataSource = CurrentDateElements;
                _rptDayContent.DataBind();
            }
		}

        /// <summary>
        /// The duration is added to the start, and both times are formatted in 24-hour form. For
        /// example, 09:30 plus 1:15 gives "09:30-10:45", and 23:00 plus 2 hours gives "23:00-01:00"
        /// with no date shown.
        /// </summary>
        protected string ShowEventInterval(DateTime dateDue, TimeSpan duration)
        {
            DateTime end = dateDue.Add(duration);
            return dateDue.ToString("HH:mm") + "-" + end.ToString("HH:mm");
        }

        /// <summary>
        /// A string longer than count keeps its first count characters and gains "...", so
        /// ("Meeting", 4) gives "Meet...". A string of length count or less is returned unchanged,
        /// and a null input throws.
        /// </summary>
        protected string Truncate(string input, int count)
        {
            string trunc = "";
            if (input.Length > count)
                trunc = input.Substring(0, count) + "...";
            else
                trunc = input;
            return trunc;
        }

		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Header, footer and separator rows match neither branch and are left alone. An entry that
		/// is neither an Event nor a Task keeps its template defaults. If the template lacks an ID
		/// used here, FindControl returns null and the following access throws.
		/// </summary>
		private void _rptDayContent_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			// Execute the following logic for Items and Alternating Items.
			if (e.Item.ItemType == ListItemType.Item)
			{
                if (e.Item.DataItem is Event)
                {
                    Event ev = (Event)e.Item.DataItem;
                    Image imgIcon = (Image)e.Item.FindControl("_imgIcon");
                    imgIcon.ImageUrl = "~/styles/default/media/but_event_big.gif";
                    Label lblEventInterval = (Label)e.Item.FindControl("_lblElement");
                    lblEventInterval.Text = ShowEventInterval(ev.DateDue, ev.Duration);
                    HyperLink hlkEventInterval = (HyperLink)e.Item.FindControl("_hlkElement");
                    hlkEventInterval.NavigateUrl = "~/viewevent.aspx?id=" + ev.UniqueID;
                    hlkEventInterval.Text = Truncate(ev.DisplayName, 4);
                    ((HtmlTableCell)e.Item.FindControl("_tdViewElementCell")).Style.Add("width", "40% !important");
                }
                // Tasks have no interval, so its cell is hidden and the link cell takes colspan 2
                // to fill the gap.
                if (e.Item.DataItem is Task)
                {
                    Task tsk = (Task)e.Item.DataItem;
                    Image imgIcon = (Image)e.Item.FindControl("_imgIcon");
                    imgIcon.ImageUrl = "~/styles/default/media/but_task_big.gif";
                    ((HtmlTableCell)e.Item.FindControl("_tdEventIntervalCell")).Visible = false;
                    HyperLink hlkEventInterval = (HyperLink)e.Item.FindControl("_hlkElement");
                    hlkEventInterval.NavigateUrl = "~/viewtask.aspx?id=" + tsk.UniqueID;
                    hlkEventInterval.Text = Truncate(tsk.DisplayName, 4);
                    ((HtmlTableCell)e.Item.FindControl("_tdViewElementCell")).Style.Add("width", "90% !important");
                    ((HtmlTableCell)e.Item.FindControl("_tdViewElementCell")).Attributes.Add("colspan", "2");
                }
			}
            // Alternating rows come from the alternating template, whose controls carry the
            // Alt-prefixed IDs. Any change to the item branch above must be mirrored here.
            if (e.Item.ItemType == ListItemType.AlternatingItem)
            {
                if (e.Item.DataItem is Event)
                {
                    Event ev = (Event)e.Item.DataItem;
                    Image imgIcon = (Image)e.Item.FindControl("_imgAltIcon");
                    imgIcon.ImageUrl = "~/styles/default/media/but_event_big.gif";
                    Label lblEventInterval = (Label)e.Item.FindControl("_lblAltElement");
                    lblEventInterval.Text = ShowEventInterval(ev.DateDue, ev.Duration);
                    HyperLink hlkEventInterval = (HyperLink)e.Item.FindControl("_hlkAltElement");
                    hlkEventInterval.NavigateUrl = "~/viewevent.aspx?id=" + ev.UniqueID;
                    hlkEventInterval.Text = Truncate(ev.DisplayName, 4);
                    ((HtmlTableCell)e.Item.FindControl("_tdAltViewElementCell")).Style.Add("width", "40% !important");
                }
                if (e.Item.DataItem is Task)
                {
                    Task tsk = (Task)e.Item.DataItem;
                    Image imgIcon = (Image)e.Item.FindControl("_imgAltIcon");
                    imgIcon.ImageUrl = "~/styles/default/media/but_task_big.gif";
                    ((HtmlTableCell)e.Item.FindControl("_tdAltEventIntervalCell")).Visible = false;
                    HyperLink hlkEventInterval = (HyperLink)e.Item.FindControl("_hlkAltElement");
                    hlkEventInterval.NavigateUrl = "~/viewtask.aspx?id=" + tsk.UniqueID;
                    hlkEventInterval.Text = Truncate(tsk.DisplayName, 4);
                    ((HtmlTableCell)e.Item.FindControl("_tdAltViewElementCell")).Style.Add("width", "90% !important");
                    ((HtmlTableCell)e.Item.FindControl("_tdAltViewElementCell")).Attributes.Add("colspan", "2");
                }
            }
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so that the Load handler is attached before the base
			// initialisation.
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

        public DateTime CurrentDate
        {
            get { return _currentDate; }
            set { _currentDate = value; }
        }

        public HyperLink CurrentDay
        {
            get { return _hlkCurrentDay; }
            set { _hlkCurrentDay = value; }
        }

        /// <summary>
        /// This is the list LoadData binds. The handler only fills in entries that are Event or
        /// Task objects.
        /// </summary>
        public ArrayList CurrentDateElements
        {
            get { return _elements; }
            set { _elements = value; }
        }
	}
}
