/*
 * Shows the signed-in CRM user's events and tasks as a day list, a seven-day week list or a month
 * calendar. A view change goes through the same steps: a handler first sets Mode, CurrentDate and
 * the week bounds, then calls InitControl, which picks the Set*Mode method that swaps button
 * images, shows one view and binds its data. CurrentDate, the week bounds and Mode are kept in
 * ViewState between postbacks. SelectedDate is kept in Session, so a chosen day outlives the page.
 * Each day's items come from Event.Find and Task.Find, merged into one list whose item type
 * decides how a row is drawn.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using mivilio.CRM.Data;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Web.UI;

using Telerik.WebControls.Base.Calendar;
using Telerik.WebControls.Base.Calendar.Events;
using Telerik.WebControls.RadCalendarHeaders;

namespace mivilio.CRM.Web.UserControls
{
    ///<summary>
    ///		Summary description for EventViewer.
    ///</summary>
    public partial class EventViewerUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Controls declared in the .ascx markup; their handlers are attached in
        /// InitializeComponent.
        /// </summary>
        protected System.Web.UI.WebControls.ImageButton ibtnOneDay;
        protected System.Web.UI.WebControls.ImageButton ibtnOneWeek;
        protected System.Web.UI.WebControls.ImageButton ibtnOneMonth;
        protected System.Web.UI.WebControls.ImageButton lbtnPrevious;
        protected System.Web.UI.WebControls.ImageButton lbtnNext;
        protected System.Web.UI.WebControls.LinkButton lbtnThis;
        protected System.Web.UI.WebControls.Label lblTimePeriod;
        protected System.Web.UI.WebControls.Label lblCalendarTitle;
        protected Telerik.WebControls.RadAjaxPanel pnlCalendar;
        protected Telerik.WebControls.RadCalendar cldMonthEvents;
        protected System.Web.UI.WebControls.HyperLink hlkNewEvent;
        protected System.Web.UI.WebControls.Repeater rptCurrentDay;
        protected System.Web.UI.WebControls.Repeater rptWeekDays;
        protected System.Web.UI.HtmlControls.HtmlTableRow gridHeader;

        /// <summary>
        /// Bounds of the focused month, recomputed on every RenderCalendarDay call and read only
        /// there.
        /// </summary>
        private DateTime startDate;
        private DateTime endDate;

        /// <summary>
        /// Each view button has an unselected and a selected image; the Set*Mode methods set the
        /// selected one on the active button and the unselected one on the other two.
        /// </summary>
        private String oneDayUnselectedImage = "~/styles/default/media/but_day.gif";
        private String oneDaySelectedImage = "~/styles/default/media/but_day_selected.gif";

        private String oneWeekUnselectedImage = "~/styles/default/media/but_week.gif";
        private String oneWeekSelectedImage = "~/styles/default/media/but_week_selected.gif";

        private String oneMonthUnselectedImage = "~/styles/default/media/but_month.gif";
        private String oneMonthSelectedImage = "~/styles/default/media/but_month_selected.gif";

        /// <summary>
        /// Fallbacks returned by the matching properties until ViewState holds a value; currentDate
        /// starts as today's date.
        /// </summary>
        private DateTime currentDate = DateTime.Now.Date;
        private DateTime currentWeekFirstDay = DateTime.MinValue;
        private DateTime currentWeekLastDay = DateTime.MinValue;

        private CalendarViewerMode mode = CalendarViewerMode.Monthly;

        #region Auxiliary functionality

        /// <summary>
        /// Single redraw entry point. Callers must update CurrentDate and the week bounds before
        /// calling, because the Set*Mode methods read them. A Mode outside the three cases changes
        /// nothing.
        /// </summary>
        public void InitControl()
        {

            switch (Mode)
            {
                case CalendarViewerMode.Daily:

                    SetDailyMode();

                    break;
                case CalendarViewerMode.Weekly:

                    SetWeeklyMode();

                    break;
                case CalendarViewerMode.Monthly:

                    SetMonthlyMode();

                    break;
            }
        }

        /// <summary>
        /// Daily view: only rptCurrentDay and the grid header are shown, and the period label shows
        /// CurrentDate in the culture's short date format.
        /// </summary>
        private void SetDailyMode()
        {
            ibtnOneDay.ImageUrl = oneDaySelectedImage;
            ibtnOneMonth.ImageUrl = oneMonthUnselectedImage;
            ibtnOneWeek.ImageUrl = oneWeekUnselectedImage;

            lblTimePeriod.Text = CurrentDate.ToShortDateString();

            cldMonthEvents.Visible = false;
            rptWeekDays.Visible = false;
            rptCurrentDay.Visible = true;
            lbtnThis.Text = "This day";

            gridHeader.Visible = true;

            // Binding happens last, after the visibility flags are set.
            PopulateCurrentDay();
        }

        /// <summary>
        /// Weekly view: the label shows the stored week bounds, so they must already match
        /// CurrentDate.
        /// </summary>
        private void SetWeeklyMode()
        {
            ibtnOneDay.ImageUrl = oneDayUnselectedImage;
            ibtnOneMonth.ImageUrl = oneMonthUnselectedImage;
            ibtnOneWeek.ImageUrl = oneWeekSelectedImage;

            lblTimePeriod.Text = CurrentWeekFirstDay.ToShortDateString() + " - " + CurrentWeekLastDay.ToShortDateString();

            cldMonthEvents.Visible = false;
            rptWeekDays.Visible = true;
            rptCurrentDay.Visible = false;
            lbtnThis.Text = "This week";

            gridHeader.Visible = true;

            PopulateWeekEventList();
        }

        /// <summary>
        /// Monthly view binds no repeater. Setting FocusedDate picks the month the calendar draws,
        /// and its DayRender event fills each cell through RenderCalendarDay. The "This" link text
        /// is not set here, so it keeps whatever text it had before.
        /// </summary>
        private void SetMonthlyMode()
        {
            ibtnOneDay.ImageUrl = oneDayUnselectedImage;
            ibtnOneMonth.ImageUrl = oneMonthSelectedImage;
            ibtnOneWeek.ImageUrl = oneWeekUnselectedImage;

            // For a current date in mid-March this gives the month name, a comma and the
            // four-digit year, with the month name in the current culture.
            lblTimePeriod.Text = CurrentDate.ToString("MMMM, yyyy");

            cldMonthEvents.FocusedDate = CurrentDate;
            cldMonthEvents.Visible = true;
            rptWeekDays.Visible = false;
            rptCurrentDay.Visible = false;

            gridHeader.Visible = false;
        }

        /// <summary>
        /// Events are added first, then tasks, so a day's rows list all events before any task.
        /// Both Find calls need the host page to be an alsaLixPage whose User is an ICRMUser;
        /// otherwise the casts throw InvalidCastException.
        /// </summary>
        private void PopulateCurrentDay()
        {
            EventsCollection events = Event.Find((mivilio.CRM.Security.ICRMUser)((alsaLixPage)Page).User, this.CurrentDate);
            TasksCollection tasks = Task.Find((mivilio.CRM.Security.ICRMUser)((alsaLixPage)Page).User, this.CurrentDate);
            // One untyped list lets a single repeater bind both types; rptCurrentDay_ItemDataBound
            // tells them apart by type.
            ArrayList al = new ArrayList();
            foreach (Event ev in events)
                al.Add(ev);
            foreach (Task task in tasks)
                al.Add(task);

            rptCurrentDay.DataSource = al;
            rptCurrentDay.DataBind();
        }

        /// <summary>
        /// Binds seven consecutive dates starting at CurrentWeekFirstDay; rptWeekDays_ItemDataBound
        /// then loads each date's items into a nested repeater.
        /// </summary>
        private void PopulateWeekEventList()
        {
            DateTime[] daysOfWeek = new DateTime[7];

            for (int i = 0; i < 7; i++)
            {
                DateTime temp = CurrentWeekFirstDay.AddDays(i);
                daysOfWeek[i] = temp;
            }

            rptWeekDays.DataSource = daysOfWeek;

            rptWeekDays.DataBind();
        }

        /// <summary>
        /// Long form used by the markup for day headings, with day and month names from the current
        /// culture.
        /// </summary>
        protected String ShowDayDate(DateTime date)
        {
            return date.ToString("dddd, dd MMMM yyyy");
        }

        /// <summary>
        /// Returns a two-element array: [0] is the week's first day and [1] its last, both six days
        /// apart. When the current culture starts weeks on Sunday, a Wednesday (index 3) gives
        /// first = date - 3 (Sunday) and last = date + 3 (Saturday). Otherwise the week is taken as
        /// Monday to Sunday.
        /// </summary>
        private DateTime[] GetFirstLastDayOfWeek(DateTime currentDate)
        {
            DayOfWeek currentDayOfWeek = currentDate.DayOfWeek;

            int index = (int)currentDayOfWeek;

            DateTime firstDay, lastDay;

            if (DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek == DayOfWeek.Sunday)
            {
                firstDay = currentDate.AddDays(-index);
                lastDay = currentDate.AddDays(7 - index - 1);
            }
            else
            {
                // DayOfWeek numbers Sunday as 0; turning it into 7 puts Sunday at the end of a
                // Monday-based week. A Sunday then gives first = date - 6 (Monday) and last = date
                // itself.
                if (index == 0)
                    index = 7;
                firstDay = currentDate.AddDays(-(index - 1));
                lastDay = currentDate.AddDays(7 - index);
            }

            DateTime[] weekFirstLastDays = new DateTime[2];
            weekFirstLastDays[0] = firstDay;
            weekFirstLastDays[1] = lastDay;

            return weekFirstLastDays;
        }

        /// <summary>
        /// Start and end as 24-hour times. A due time of 09:30 with 1:15 duration gives
        /// "09:30-10:45"; an interval past midnight wraps, so 23:00 plus 2 hours gives
        /// "23:00-01:00" with no date shown.
        /// </summary>
        protected String ShowEventInterval(DateTime dateDue, TimeSpan duration)
        {
            DateTime endingTime = dateDue.Add(duration);
            return dateDue.ToString("HH:mm") + "-" + endingTime.ToString("HH:mm");
        }

        /// <summary>
        /// args holds the command name and then year, month and day as strings, so it needs at
        /// least four elements. int.Parse throws on non-numeric parts, and the DateTime constructor
        /// throws on an impossible date such as month 13.
        /// </summary>
        private void ViewDay(string[] args)
        {
            int year, month, day;
            year = int.Parse(args[1]);
            month = int.Parse(args[2]);
            day = int.Parse(args[3]);

            DateTime dt = new DateTime(year, month, day);
            // Unlike OnRowHeaderClick, this also writes the day to Session, so it becomes the
            // remembered selection.
            this.SelectedDate = dt;
            this.CurrentDate = dt;
            DateTime[] weekFirstLastDay = this.GetFirstLastDayOfWeek(CurrentDate);
            CurrentWeekFirstDay = weekFirstLastDay[0];
            CurrentWeekLastDay = weekFirstLastDay[1];

            Mode = CalendarViewerMode.Daily;
            InitControl();
        }

        /// <summary>
        /// Opens the week that contains the clicked date. Session's SelectedDate is left unchanged.
        /// </summary>
        private void OnRowHeaderClick(string[] args)
        {
            CurrentDate = new DateTime(int.Parse(args[1]), int.Parse(args[2]), int.Parse(args[3]));
            DateTime[] weekFirstLastDay = this.GetFirstLastDayOfWeek(CurrentDate);
            CurrentWeekFirstDay = weekFirstLastDay[0];
            CurrentWeekLastDay = weekFirstLastDay[1];

            Mode = CalendarViewerMode.Weekly;
            InitControl();
        }

        #endregion

        #region WebControls Events

        /// <summary>
        /// Sets up the first view only on the first request. On postbacks the state comes back from
        /// ViewState, and the handler that caused the postback redraws by calling InitControl.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Starts from the day remembered in Session, which defaults to today.
                this.CurrentDate = SelectedDate;
                DateTime[] weekFirstLastDay = this.GetFirstLastDayOfWeek(CurrentDate);
                CurrentWeekFirstDay = weekFirstLastDay[0];
                CurrentWeekLastDay = weekFirstLastDay[1];
                InitControl();
            }
        }

        /// <summary>
        /// The client sends one string of parts separated by '?': a command name followed by year,
        /// month and day. Unknown command names are ignored, and no redraw happens for them.
        /// </summary>
        private void pnlCalendar_AjaxRequest(object source, Telerik.WebControls.AjaxRequestEventArgs e)
        {
            string argument = e.Argument;
            string[] args = argument.Split('?');

            switch (args[0])
            {
                case "OnRowHeaderClick":
                    OnRowHeaderClick(args);
                    break;

                case "ViewDay":
                    ViewDay(args);
                    break;
            }
        }

        #endregion

        #region Switch Mode Buttons

        // Go display data for the current day
        private void ibtnOneDay_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Keeps CurrentDate and the week bounds, so the day shown is the one last navigated
            // to.
            Mode = CalendarViewerMode.Daily;
            InitControl();
        }

        // Go display data for the current week
        private void ibtnOneWeek_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Mode = CalendarViewerMode.Weekly;
            InitControl();
        }

        // Go display data for the current month
        private void ibtnOneMonth_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Mode = CalendarViewerMode.Monthly;
            InitControl();
        }

        /// <summary>
        /// The text set here can be overwritten at once by InitControl, because SetDailyMode and
        /// SetWeeklyMode set their own text; only monthly mode keeps "This month".
        /// </summary>
        private void lbtnThis_Click(object sender, System.EventArgs e)
        {
            if (Mode == CalendarViewerMode.Monthly) lbtnThis.Text = "This month";
            else if (Mode == CalendarViewerMode.Weekly) lbtnThis.Text = "This week";
            else lbtnThis.Text = "This day";

            // Jumps to today and recomputes the week bounds so all three views agree.
            CurrentDate = DateTime.Now.Date;
            DateTime[] weekFirstLastDay = this.GetFirstLastDayOfWeek(CurrentDate);
            CurrentWeekFirstDay = weekFirstLastDay[0];
            CurrentWeekLastDay = weekFirstLastDay[1];

            InitControl();
        }

        #endregion

        #region Repeaters Events
        /// <summary>
        /// Only Item and AlternatingItem rows are filled; header, footer and separator rows are
        /// skipped. Alternating rows use their own control IDs with an "Alt" prefix, so each branch
        /// repeats the same logic. Events show their time interval; tasks hide the time label. Each
        /// row links to the matching view page with the item's UniqueID.
        /// </summary>
        private void rptCurrentDay_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item)
            {
                if (e.Item.DataItem is Event)
                {
                    Event ev = (Event)e.Item.DataItem;
                    ((Image)e.Item.FindControl("imgIcon")).ImageUrl = "~/styles/default/media/but_event_big.gif";
                    ((Label)e.Item.FindControl("lblItem")).Text = ShowEventInterval(ev.DateDue, (TimeSpan)ev.Duration);

                    ((HyperLink)e.Item.FindControl("hlkElement")).NavigateUrl = "~/viewevent.aspx?id=" + ev.UniqueID;
                    ((HyperLink)e.Item.FindControl("hlkElement")).Text = ev.DisplayName;
                }
                // A separate if rather than else: a data item matching neither type leaves the
                // row's controls at their template defaults.
                if (e.Item.DataItem is Task)
                {
                    Task task = (Task)e.Item.DataItem;
                    ((Image)e.Item.FindControl("imgIcon")).ImageUrl = "~/styles/default/media/but_task_big.gif";
                    ((Label)e.Item.FindControl("lblItem")).Visible = false;

                    ((HyperLink)e.Item.FindControl("hlkElement")).NavigateUrl = "~/viewtask.aspx?id=" + task.UniqueID;
                    ((HyperLink)e.Item.FindControl("hlkElement")).Text = task.DisplayName;
                }
            }
            if (e.Item.ItemType == ListItemType.AlternatingItem)
            {
                if (e.Item.DataItem is Event)
                {
                    Event ev = (Event)e.Item.DataItem;
                    ((Image)e.Item.FindControl("imgAltIcon")).ImageUrl = "~/styles/default/media/but_event_big.gif";
                    ((Label)e.Item.FindControl("lblAltItem")).Text = ShowEventInterval(ev.DateDue, (TimeSpan)ev.Duration);

                    ((HyperLink)e.Item.FindControl("hlkAltElement")).NavigateUrl = "~/viewevent.aspx?id=" + ev.UniqueID;
                    ((HyperLink)e.Item.FindControl("hlkAltElement")).Text = ev.DisplayName;
                }
                if (e.Item.DataItem is Task)
                {
                    Task task = (Task)e.Item.DataItem;
                    ((Image)e.Item.FindControl("imgAltIcon")).ImageUrl = "~/styles/default/media/but_task_big.gif";
                    ((Label)e.Item.FindControl("lblAltItem")).Visible = false;

                    ((HyperLink)e.Item.FindControl("hlkAltElement")).NavigateUrl = "~/viewtask.aspx?id=" + task.UniqueID;
                    ((HyperLink)e.Item.FindControl("hlkAltElement")).Text = task.DisplayName;
                }
            }
        }

        /// <summary>
        /// CommandArgument is parsed with the current culture and cut to its date part, then the
        /// view switches to that day. The week bounds are not recomputed here.
        /// </summary>
        private void rptWeekDays_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
        {
            DateTime optedDate = DateTime.Parse(e.CommandArgument.ToString()).Date;

            CurrentDate = optedDate;

            Mode = CalendarViewerMode.Daily;
            InitControl();
        }

        /// <summary>
        /// Runs once for each of the seven dates. The null check skips rows whose template has no
        /// nested repeater, such as a header. Each day makes its own Event.Find and Task.Find
        /// calls, so a week view makes fourteen lookups.
        /// </summary>
        private void rptWeekDays_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            Repeater rptOneWeekDay = e.Item.FindControl("rptOneWeekDay") as Repeater;

            if (rptOneWeekDay != null)
            {
                DateTime temp = (DateTime)e.Item.DataItem;

                EventsCollection events = Event.Find((mivilio.CRM.Security.ICRMUser)((alsaLixPage)Page).User, temp.Date);
                TasksCollection tasks = Task.Find((mivilio.CRM.Security.ICRMUser)((alsaLixPage)Page).User, temp.Date);
                ArrayList al = new ArrayList();
                foreach (Event ev in events)
                    al.Add(ev);
                foreach (Task task in tasks)
                    al.Add(task);


                // An empty day binds nothing and instead shows the lblSpace placeholder, if the
                // template has one.
                if (al.Count > 0)
                {
                    rptOneWeekDay.DataSource = al;
                    rptOneWeekDay.DataBind();
                }
                else
                {
                    Label lblSpace = e.Item.FindControl("lblSpace") as Label;
                    if (lblSpace != null)
                        lblSpace.Visible = true;
                }
            }
        }

        /// <summary>
        /// Same per-row logic as rptCurrentDay_ItemDataBound, for the rows of a week day's nested
        /// repeater, using the OneWeekDay control IDs.
        /// </summary>
        protected void rptOneWeekDay_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item)
            {
                if (e.Item.DataItem is Event)
                {
                    Event ev = (Event)e.Item.DataItem;

                    ((Image)e.Item.FindControl("imgOneWeekDayIcon")).ImageUrl = "~/styles/default/media/but_event_big.gif";
                    ((Label)e.Item.FindControl("lblOneWeekDayItem")).Text = ShowEventInterval(ev.DateDue, (TimeSpan)ev.Duration);

                    ((HyperLink)e.Item.FindControl("hlkOneWeekDayElement")).NavigateUrl = "~/viewevent.aspx?id=" + ev.UniqueID;
                    ((HyperLink)e.Item.FindControl("hlkOneWeekDayElement")).Text = ev.DisplayName;
                }
                if (e.Item.DataItem is Task)
                {
                    Task task = (Task)e.Item.DataItem;

                    ((Image)e.Item.FindControl("imgOneWeekDayIcon")).ImageUrl = "~/styles/default/media/but_task_big.gif";
                    ((Label)e.Item.FindControl("lblOneWeekDayItem")).Visible = false;

                    ((HyperLink)e.Item.FindControl("hlkOneWeekDayElement")).NavigateUrl = "~/viewtask.aspx?id=" + task.UniqueID;
                    ((HyperLink)e.Item.FindControl("hlkOneWeekDayElement")).Text = task.DisplayName;
                }
            }
            if (e.Item.ItemType == ListItemType.AlternatingItem)
            {
                if (e.Item.DataItem is Event)
                {
                    Event ev = (Event)e.Item.DataItem;

                    ((Image)e.Item.FindControl("imgAltOneWeekDayIcon")).ImageUrl = "~/styles/default/media/but_event_big.gif";
                    ((Label)e.Item.FindControl("lblAltOneWeekDayItem")).Text = ShowEventInterval(ev.DateDue, (TimeSpan)ev.Duration);

                    ((HyperLink)e.Item.FindControl("hlkAltOneWeekDayElement")).NavigateUrl = "~/viewevent.aspx?id=" + ev.UniqueID;
                    ((HyperLink)e.Item.FindControl("hlkAltOneWeekDayElement")).Text = ev.DisplayName;
                }
                if (e.Item.DataItem is Task)
                {
                    Task task = (Task)e.Item.DataItem;

                    ((Image)e.Item.FindControl("imgAltOneWeekDayIcon")).ImageUrl = "~/styles/default/media/but_task_big.gif";
                    ((Label)e.Item.FindControl("lblAltOneWeekDayItem")).Visible = false;

                    ((HyperLink)e.Item.FindControl("hlkAltOneWeekDayElement")).NavigateUrl = "~/viewtask.aspx?id=" + task.UniqueID;
                    ((HyperLink)e.Item.FindControl("hlkAltOneWeekDayElement")).Text = task.DisplayName;
                }
            }
        }
        #endregion

        #region Mode Change
        /// <summary>
        /// Steps back by one unit of the current view. AddMonths clamps the day, so the 31st minus
        /// one month lands on the last day of a shorter month. Only the daily step also updates the
        /// Session selection. Week bounds are recomputed for every mode so a later switch to weekly
        /// view shows the right week.
        /// </summary>
        private void lbtnPrevious_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            switch (Mode)
            {
                case CalendarViewerMode.Daily:

                    CurrentDate = CurrentDate.AddDays(-1);
                    SelectedDate = CurrentDate;

                    break;
                case CalendarViewerMode.Weekly:

                    CurrentDate = CurrentDate.AddDays(-7);

                    break;
                case CalendarViewerMode.Monthly:

                    CurrentDate = CurrentDate.AddMonths(-1);

                    break;
            }

            DateTime[] weekFirstLastDay = this.GetFirstLastDayOfWeek(CurrentDate);
            CurrentWeekFirstDay = weekFirstLastDay[0];
            CurrentWeekLastDay = weekFirstLastDay[1];

            InitControl();
        }

        /// <summary>
        /// Mirror of lbtnPrevious_Click, stepping forward by a day, seven days or a month.
        /// </summary>
        private void lbtnNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            switch (Mode)
            {
                case CalendarViewerMode.Daily:

                    CurrentDate = CurrentDate.AddDays(+1);
                    SelectedDate = CurrentDate;

                    break;
                case CalendarViewerMode.Weekly:

                    CurrentDate = CurrentDate.AddDays(7);

                    break;
                case CalendarViewerMode.Monthly:

                    CurrentDate = CurrentDate.AddMonths(1);

                    break;
            }

            DateTime[] weekFirstLastDay = this.GetFirstLastDayOfWeek(CurrentDate);
            CurrentWeekFirstDay = weekFirstLastDay[0];
            CurrentWeekLastDay = weekFirstLastDay[1];

            InitControl();
        }
        #endregion

        #region Calendar methods implementation

        /// <summary>
        /// Only the day-name header cells are restyled, with a pointer cursor and the small-caption
        /// font; the title and month-navigation headers are left as the calendar draws them.
        /// </summary>
        private void RenderCalendarHeader(object sender, HeaderCellRenderEventArgs e)
        {
            TableCell headerCell = e.Cell;

            switch (e.HeaderType)
            {

                case HeaderType.CalendarTitle:
                    //alter this if you want to change the title of the calendar
                    break;

                case HeaderType.DayNames:
                    //alter this if you need to change the appearance of the day names
                    headerCell.Style.Add("cursor", "pointer");
                    headerCell.Style.Add("font", "small-caption");
                    break;

                case HeaderType.NextPrevMonth:
                    //alter this if you need to change the appearance of the title
                    break;
            }
        }

        /// <summary>
        /// Called by the calendar for every cell, including days from the neighbouring months that
        /// fill the grid. Only days inside the focused month get content. For example, a focused
        /// date in mid-February of a leap year gives the range 1 Feb to 29 Feb. Each filled cell
        /// runs its own event and task lookup.
        /// </summary>
        private void RenderCalendarDay(object sender, Telerik.WebControls.Base.Calendar.Events.DayRenderEventArgs e)
        {
            DateTime date = e.Day.Date;
            startDate = new DateTime(cldMonthEvents.FocusedDate.Year, cldMonthEvents.FocusedDate.Month, 1);
            endDate = startDate.AddMonths(1).AddDays(-1);

            if (startDate <= date && date <= endDate)
            {

                // A fresh DayContent control is loaded for each cell. If the loaded control is not
                // a DayContentControl, the cell stays empty.
                DayContentControl dc = this.LoadControl("~/controls/DayContent.ascx") as DayContentControl;
                if (dc != null)
                {
                    dc.CurrentDate = date;

                    dc.CurrentDay.Text = date.Day.ToString();
                    // The day number links to the client function Calendar_ViewDay with year,
                    // month and day as separate string arguments.
                    dc.CurrentDay.NavigateUrl = "javascript:Calendar_ViewDay(\"" + date.Year.ToString() + "\",\"" + date.Month.ToString() + "\",\"" + date.Day.ToString() + "\")";

                    EventsCollection events = Event.Find((mivilio.CRM.Security.ICRMUser)((alsaLixPage)Page).User, date);
                    TasksCollection tasks = Task.Find((mivilio.CRM.Security.ICRMUser)((alsaLixPage)Page).User, date);
                    ArrayList al = new ArrayList();
                    foreach (Event ev in events)
                        al.Add(ev);
                    foreach (Task task in tasks)
                        al.Add(task);

                    dc.CurrentDateElements = al;

                    // LoadData runs after CurrentDate and the item list are set, and the control
                    // is added to the cell last.
                    dc.LoadData();
                    TableCell cell = e.Cell;
                    cell.Controls.Add(dc);
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Kept in Session, so it is shared by all pages of the user's session and defaults to
        /// today on first read. The stored DateTime is read back by converting it to a string and
        /// parsing that with the current culture.
        /// </summary>
        private DateTime SelectedDate
        {
            get
            {
                if (Session["SelectedDate"] == null)
                    Session["SelectedDate"] = DateTime.Today;
                return DateTime.Parse(Session["SelectedDate"].ToString());
            }

            set
            {
                Session["SelectedDate"] = value;
            }
        }

        /// <summary>
        /// ViewState keys are prefixed with the control's ID. The setter keeps the field and
        /// ViewState the same. The getter prefers ViewState and falls back to the field only before
        /// anything is stored.
        /// </summary>
        public DateTime CurrentDate
        {
            get
            {
                if (ViewState[ID + "_CurrentDate"] != null)
                    return (DateTime)ViewState[ID + "_CurrentDate"];
                else return currentDate;
            }
            set
            {
                currentDate = value;
                ViewState[ID + "_CurrentDate"] = currentDate;
            }
        }

        /// <summary>
        /// Same storage pattern as CurrentDate; kept in step with it through GetFirstLastDayOfWeek
        /// by every handler that moves CurrentDate, except rptWeekDays_ItemCommand.
        /// </summary>
        public DateTime CurrentWeekFirstDay
        {
            get
            {
                if (ViewState[ID + "_CurrentWeekFirstDay"] != null)
                    return (DateTime)ViewState[ID + "_CurrentWeekFirstDay"];
                else return currentWeekFirstDay;
            }
            set
            {
                currentWeekFirstDay = value;
                ViewState[ID + "_CurrentWeekFirstDay"] = currentWeekFirstDay;
            }
        }

        /// <summary>
        /// Last day of the stored week, six days after CurrentWeekFirstDay; same storage pattern.
        /// </summary>
        public DateTime CurrentWeekLastDay
        {
            get
            {
                if (ViewState[ID + "_CurrentWeekLastDay"] != null)
                    return (DateTime)ViewState[ID + "_CurrentWeekLastDay"];
                else return currentWeekLastDay;
            }
            set
            {
                currentWeekLastDay = value;
                ViewState[ID + "_CurrentWeekLastDay"] = currentWeekLastDay;
            }
        }

        /// <summary>
        /// Defaults to Monthly when ViewState has no value, which is the view shown on the first
        /// request.
        /// </summary>
        public CalendarViewerMode Mode
        {
            get
            {
                if (ViewState[ID + "_Mode"] != null)
                    return (CalendarViewerMode)ViewState[ID + "_Mode"];
                else return mode;

            }
            set
            {
                mode = value;
                ViewState[ID + "_Mode"] = mode;
            }
        }
        #endregion

        #region Web Form Designer generated code
        /// <summary>
        /// Handlers are attached before base.OnInit, so they are in place before Load and the
        /// postback events fire.
        /// </summary>
        protected override void OnInit(EventArgs e)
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
            this.ibtnOneDay.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnOneDay_Click);
            this.ibtnOneWeek.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnOneWeek_Click);
            this.ibtnOneMonth.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnOneMonth_Click);
            this.lbtnPrevious.Click += new System.Web.UI.ImageClickEventHandler(this.lbtnPrevious_Click);
            this.lbtnNext.Click += new System.Web.UI.ImageClickEventHandler(this.lbtnNext_Click);
            this.lbtnThis.Click += new System.EventHandler(this.lbtnThis_Click);
            this.rptCurrentDay.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.rptCurrentDay_ItemDataBound);
            this.rptWeekDays.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.rptWeekDays_ItemDataBound);
            this.rptWeekDays.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.rptWeekDays_ItemCommand);
            this.cldMonthEvents.DayRender += new Telerik.WebControls.Base.Calendar.Events.DayRenderEventHandler(this.RenderCalendarDay);
            this.cldMonthEvents.HeaderCellRender += new Telerik.WebControls.Base.Calendar.Events.HeaderCellRenderEventHandler(this.RenderCalendarHeader);
            this.cldMonthEvents.SelectionChanged += new Telerik.WebControls.Base.Calendar.Events.SelectedDatesEventHandler(this.cldMonthEvents_SelectionChanged);
            this.pnlCalendar.AjaxRequest += new Telerik.WebControls.RadAjaxPanel.AjaxPanelRequestEventHandler(this.pnlCalendar_AjaxRequest);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        /// <summary>
        /// A cleared calendar selection comes back as DateTime.MinValue; the calendar then gets the
        /// Session date back instead of losing it. Any real selection is stored in Session.
        /// </summary>
        private void cldMonthEvents_SelectionChanged(object sender, SelectedDatesEventArgs e)
        {
            DateTime dt = this.cldMonthEvents.SelectedDate;

            if (dt.Equals(DateTime.MinValue))
                this.cldMonthEvents.SelectedDate = this.SelectedDate;
            else
                this.SelectedDate = this.cldMonthEvents.SelectedDate;
        }
    }
}
