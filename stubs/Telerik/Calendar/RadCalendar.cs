// Stand-in for Telerik's RadCalendar and its event types (Telerik.WebControls.RadCalendar,
// Telerik.WebControls.Base.Calendar.RadCalendarDay, Telerik.WebControls.Base.Calendar.Events.*,
// Telerik.WebControls.RadCalendarHeaders.HeaderType), written from their callers in 015 (defaultpage,
// EventViewerUC). The DayRender* types live in Base.Calendar.Events: System.Web.UI.WebControls has types of
// those names. A month table: the title and prev/next links post back (DefaultViewChanged), a day posts
// back (SelectionChanged); DayRender lets callers put controls into each day's cell.
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.WebControls.Base.Calendar;
using Telerik.WebControls.Base.Calendar.Events;
using Telerik.WebControls.RadCalendarHeaders;

namespace Telerik.WebControls.RadCalendarHeaders
{
	/// <summary>
	/// Kinds of calendar header cells.
	/// </summary>
	public enum HeaderType
	{
		CalendarTitle,
		DayNames,
		NextPrevMonth
	}
}

namespace Telerik.WebControls.Base.Calendar
{
	/// <summary>
	/// A day shown by the calendar.
	/// </summary>
	public class RadCalendarDay
	{
		private DateTime _date;

		public RadCalendarDay(DateTime date)
		{
			_date = date;
		}

		public DateTime Date
		{
			get { return _date; }
		}
	}
}

namespace Telerik.WebControls.Base.Calendar.Events
{
	public delegate void SelectedDatesEventHandler(object sender, SelectedDatesEventArgs e);

	public delegate void DefaultViewChangedEventHandler(object sender, DefaultViewChangedEventArgs e);

	public delegate void DayRenderEventHandler(object sender, DayRenderEventArgs e);

	public delegate void HeaderCellRenderEventHandler(object sender, HeaderCellRenderEventArgs e);

	/// <summary>Data of RadCalendar.SelectionChanged.</summary>
	public class SelectedDatesEventArgs : EventArgs
	{
	}

	/// <summary>Data of RadCalendar.DefaultViewChanged.</summary>
	public class DefaultViewChangedEventArgs : EventArgs
	{
	}

	/// <summary>Data of RadCalendar.DayRender: the day and its cell.</summary>
	public class DayRenderEventArgs : EventArgs
	{
		private RadCalendarDay _day;
		private TableCell _cell;

		public DayRenderEventArgs(TableCell cell, RadCalendarDay day)
		{
			_cell = cell;
			_day = day;
		}

		public RadCalendarDay Day
		{
			get { return _day; }
		}

		public TableCell Cell
		{
			get { return _cell; }
		}
	}

	/// <summary>Data of RadCalendar.HeaderCellRender: the cell and its kind.</summary>
	public class HeaderCellRenderEventArgs : EventArgs
	{
		private TableCell _cell;
		private HeaderType _headerType;

		public HeaderCellRenderEventArgs(TableCell cell, HeaderType headerType)
		{
			_cell = cell;
			_headerType = headerType;
		}

		public TableCell Cell
		{
			get { return _cell; }
		}

		public HeaderType HeaderType
		{
			get { return _headerType; }
		}
	}
}

namespace Telerik.WebControls
{
	/// <summary>
	/// Texts of the month/year picker (kept; the stand-in moves by month links).
	/// </summary>
	public class FastNavigationSettings
	{
		private string _todayButtonCaption = "Today";
		private string _okButtonCaption = "OK";
		private string _cancelButtonCaption = "Cancel";
		private string _dateIsOutOfRangeMessage = string.Empty;

		public string TodayButtonCaption
		{
			get { return _todayButtonCaption; }
			set { _todayButtonCaption = value; }
		}

		public string OkButtonCaption
		{
			get { return _okButtonCaption; }
			set { _okButtonCaption = value; }
		}

		public string CancelButtonCaption
		{
			get { return _cancelButtonCaption; }
			set { _cancelButtonCaption = value; }
		}

		public string DateIsOutOfRangeMessage
		{
			get { return _dateIsOutOfRangeMessage; }
			set { _dateIsOutOfRangeMessage = value; }
		}
	}

	/// <summary>
	/// A month calendar.
	/// </summary>
	public class RadCalendar : WebControl, IPostBackEventHandler, INamingContainer
	{
		private static readonly object EventSelectionChanged = new object();
		private static readonly object EventDefaultViewChanged = new object();
		private static readonly object EventDayRender = new object();
		private static readonly object EventHeaderCellRender = new object();
		private FastNavigationSettings _fastNavigationSettings = new FastNavigationSettings();

		public RadCalendar() : base(HtmlTextWriterTag.Div)
		{
		}

		#region Properties

		/// <summary>
		/// The selected day; DateTime.MinValue when none.
		/// </summary>
		public DateTime SelectedDate
		{
			get
			{
				object o = ViewState["SelectedDate"];
				return o == null ? DateTime.MinValue : (DateTime)o;
			}
			set { ViewState["SelectedDate"] = value; }
		}

		/// <summary>
		/// A day of the month shown; the selected day, else today, when not set.
		/// </summary>
		public DateTime FocusedDate
		{
			get
			{
				object o = ViewState["FocusedDate"];
				if (o != null)
					return (DateTime)o;
				return SelectedDate == DateTime.MinValue ? DateTime.Today : SelectedDate;
			}
			set { ViewState["FocusedDate"] = value; }
		}

		public FastNavigationSettings FastNavigationSettings
		{
			get { return _fastNavigationSettings; }
		}

		#endregion

		#region Events

		public event SelectedDatesEventHandler SelectionChanged
		{
			add { Events.AddHandler(EventSelectionChanged, value); }
			remove { Events.RemoveHandler(EventSelectionChanged, value); }
		}

		public event DefaultViewChangedEventHandler DefaultViewChanged
		{
			add { Events.AddHandler(EventDefaultViewChanged, value); }
			remove { Events.RemoveHandler(EventDefaultViewChanged, value); }
		}

		public event Base.Calendar.Events.DayRenderEventHandler DayRender
		{
			add { Events.AddHandler(EventDayRender, value); }
			remove { Events.RemoveHandler(EventDayRender, value); }
		}

		public event HeaderCellRenderEventHandler HeaderCellRender
		{
			add { Events.AddHandler(EventHeaderCellRender, value); }
			remove { Events.RemoveHandler(EventHeaderCellRender, value); }
		}

		/// <summary>
		/// "d:yyyyMMdd" selects a day; "m:-1" and "m:1" show the previous or next month.
		/// </summary>
		public void RaisePostBackEvent(string eventArgument)
		{
			if (eventArgument.StartsWith("d:"))
			{
				SelectedDate = DateTime.ParseExact(eventArgument.Substring(2), "yyyyMMdd", CultureInfo.InvariantCulture);
				FocusedDate = SelectedDate;
				SelectedDatesEventHandler handler = (SelectedDatesEventHandler)Events[EventSelectionChanged];
				if (handler != null)
					handler(this, new SelectedDatesEventArgs());
			}
			else if (eventArgument.StartsWith("m:"))
			{
				FocusedDate = FocusedDate.AddMonths(int.Parse(eventArgument.Substring(2)));
				DefaultViewChangedEventHandler handler = (DefaultViewChangedEventHandler)Events[EventDefaultViewChanged];
				if (handler != null)
					handler(this, new DefaultViewChangedEventArgs());
			}
		}

		#endregion

		#region Month table

		/// <summary>
		/// Builds the month table once the events have changed the dates, so that day cells can hold controls.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			Controls.Clear();
			DateTime month = new DateTime(FocusedDate.Year, FocusedDate.Month, 1);
			Table table = new Table();
			table.CellSpacing = 0;
			table.Width = Unit.Percentage(100);
			Controls.Add(table);

			TableRow titleRow = new TableRow();
			table.Rows.Add(titleRow);
			AddHeaderCell(titleRow, "&lt;", "m:-1", HeaderType.NextPrevMonth, 1);
			AddHeaderCell(titleRow, month.ToString("MMMM yyyy"), null, HeaderType.CalendarTitle, 5);
			AddHeaderCell(titleRow, "&gt;", "m:1", HeaderType.NextPrevMonth, 1);

			DayOfWeek firstDay = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
			TableRow namesRow = new TableRow();
			table.Rows.Add(namesRow);
			for (int i = 0; i < 7; i++)
				AddHeaderCell(namesRow, CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[((int)firstDay + i) % 7], null, HeaderType.DayNames, 1);

			DateTime day = month.AddDays(-(((int)month.DayOfWeek - (int)firstDay + 7) % 7));
			for (int week = 0; week < 6; week++)
			{
				TableRow row = new TableRow();
				table.Rows.Add(row);
				for (int i = 0; i < 7; i++)
				{
					TableCell cell = new TableCell();
					row.Cells.Add(cell);
					cell.VerticalAlign = VerticalAlign.Top;
					if (day.Month != month.Month)
						cell.CssClass = "otherMonth";
					if (day == SelectedDate)
						cell.CssClass = "selectedDay";
					Base.Calendar.Events.DayRenderEventHandler handler = (Base.Calendar.Events.DayRenderEventHandler)Events[EventDayRender];
					if (handler != null)
						handler(this, new Base.Calendar.Events.DayRenderEventArgs(cell, new RadCalendarDay(day)));
					if (cell.Controls.Count == 0 && cell.Text.Length == 0)
					{
						HyperLink link = new HyperLink();
						link.Text = day.Day.ToString();
						// Each day link here posts back as soon as it is clicked, unlike Telerik's
						// RadCalendar, which selects days in the browser and posts back only when
						// AutoPostBack is set.
						link.NavigateUrl = "javascript:" + Page.ClientScript.GetPostBackEventReference(this, "d:" + day.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
						cell.Controls.Add(link);
					}
					day = day.AddDays(1);
				}
			}
			base.OnPreRender(e);
		}

		private void AddHeaderCell(TableRow row, string text, string argument, HeaderType headerType, int columnSpan)
		{
			TableHeaderCell cell = new TableHeaderCell();
			cell.ColumnSpan = columnSpan;
			row.Cells.Add(cell);
			if (argument == null)
				cell.Text = text;
			else
			{
				HyperLink link = new HyperLink();
				link.Text = text;
				link.NavigateUrl = "javascript:" + Page.ClientScript.GetPostBackEventReference(this, argument);
				cell.Controls.Add(link);
			}
			HeaderCellRenderEventHandler handler = (HeaderCellRenderEventHandler)Events[EventHeaderCellRender];
			if (handler != null)
				handler(this, new HeaderCellRenderEventArgs(cell, headerType));
		}

		#endregion
	}
}
