/*
 * A Calendar that renders data items inside its day cells through a template. For each day cell,
 * after the base control has drawn the day, the items in DataSource whose DayField property falls
 * on that date are each wrapped in a CalendarItem, filled from ItemTemplate and data-bound. Cells
 * of other months can be emptied, and each shown cell can get a "New" link to NewItemLink beside
 * the day number. DayField is read by reflection, so any item type with a public DateTime property
 * of that name works. Items appear only when DataSource, DayField and ItemTemplate are set before
 * rendering.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Web.ServerControls;
using mivilio.CRM.Data;

namespace mivilio.CRM.Web.ServerControls
{
    /// <summary>
    /// Naming container for one templated item. Each instance gives the template's controls their
    /// own ID scope, and DataItem is what binding expressions inside ItemTemplate read as
    /// Container.DataItem.
    /// </summary>
    public class CalendarItem : System.Web.UI.Control, INamingContainer
    {
        object dataItem;
        public CalendarItem(object dataItem)
        {
            this.dataItem = dataItem;
        }
        public object DataItem
        {
            get
            {
                return dataItem;
            }
            set
            {
                dataItem = value;
            }
        }
    }	
    
    public class MyCalendar : System.Web.UI.WebControls.Calendar, INamingContainer
    {
        protected ITemplate itemTemplate;
        private System.Collections.IEnumerable dataSource;
        private string dataMember;
        private string dayField;
        private bool showOtherMonthDays;
        private bool showNewItemLink;
        private string newItemLink;


        /// <summary>
        /// Tells the page parser that template content is instantiated inside a CalendarItem, so
        /// Container in binding expressions is typed as CalendarItem.
        /// </summary>
        [TemplateContainer(typeof(CalendarItem))]
        public ITemplate ItemTemplate
        {
            get
            {
                return itemTemplate;
            }
            set
            {
                itemTemplate = value;
            }
        }
        protected override void OnDayRender(TableCell cell, CalendarDay day)
        {
            // The base call comes first because it fills the cell with the day number, which
            // RebuildCell then moves.
            base.OnDayRender (cell, day);

            // Other-month days keep their cell but lose its contents, so the grid layout stays
            // intact and no items are placed there.
            if (day.IsOtherMonth && !ShowOtherMonthDays)
                cell.Controls.Clear();
            else
            {
                if (ShowNewItemLink)
                    // add New to the cell
                    RebuildCell(cell);

                if (ItemTemplate != null && dataSource != null)
                {
                    // Each day cell scans the whole data source, so a six-week view with 100 items
                    // does 4200 property reads.
                    System.Collections.IEnumerator enumerator = DataSource.GetEnumerator();
                    enumerator.Reset();
                    // find the objects with the correct day
                    while (enumerator.MoveNext())
                    {
                        try
                        {
                            // Reads the DayField property of each item by reflection. Only the
                            // Date parts are compared, so an item at 14:30 lands in the cell for
                            // its day.
                            object o = enumerator.Current.GetType().InvokeMember(DayField, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty, null, enumerator.Current, null);
                            if (((DateTime)o).Date == day.Date)
                                SetupItem(cell, enumerator.Current);
                        }
                        catch (InvalidCastException)
                        {
                            // This catch handles a DayField property of another type. A missing
                            // property or a null value is caught by the general handler below,
                            // which keeps only the original message.
                            throw new Exception("MyCalendar exception. DayField is not the name of an datetime property");
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("MyCalendar exception." + ex.Message);
                        }
                    }
                }
            }   
        }

        private void RebuildCell(TableCell cell)
        {
            // Takes the first control the base render put in the cell, the day number, as the left
            // part of the new layout.
            Control oldBody = cell.Controls[0];

            // A full-width, borderless, one-row table puts the day number on the left and the New
            // link right-aligned inside the same cell.
            Table myTable = new Table();
            myTable.CellSpacing=0;
            myTable.CellPadding=0;
            myTable.BorderWidth=Unit.Pixel(0);
            myTable.Width=Unit.Percentage(100);


            TableRow row = new TableRow();			

            // First Cell. original cell				
            TableCell cell0 = new TableCell();
            cell0.Controls.Add(oldBody);				

            // second cell. make new link					
            TableCell cell1=new TableCell();
            cell1.HorizontalAlign=HorizontalAlign.Right;				
            HyperLink lnkNewItem=new HyperLink();
            lnkNewItem.Text="New";
            // Every day gets the same URL; nothing date-specific is added to it.
            lnkNewItem.NavigateUrl=NewItemLink;
            cell1.Controls.Add(lnkNewItem);				

            row.Cells.Add(cell0);
            row.Cells.Add(cell1);

            myTable.Rows.Add(row);

            // Adding oldBody to cell0 has already taken it out of this cell; Clear removes
            // whatever else the base render left.
            cell.Controls.Clear();
            cell.Controls.Add(myTable);
        }

        private void SetupItem(TableCell cell, object item)
        {
            CalendarItem calItem;
            calItem = new CalendarItem(item);

            // itemTemplate is of type ITemplate
            ItemTemplate.InstantiateIn(calItem);
            // DataBind runs after InstantiateIn, so the binding expressions of the newly created
            // template controls are evaluated against this item.
            calItem.DataBind();
            // Matching items are appended in data source order below the day content, one
            // CalendarItem per match.
            cell.Controls.Add(calItem);
        }
        public System.Collections.IEnumerable DataSource
        {
            get
            {
                return dataSource;
            }
            set
            {
                dataSource = value;
            }
        }

        public string DataMemeber
        {
            get
            {
                return dataMember;
            }
            set
            {
                dataMember = value;
            }
        }
        public string DayField
        {
            get
            {
                return dayField;
            }
            set
            {
                dayField = value;
            }
        }
        public bool ShowOtherMonthDays
        {
            get
            {
                return showOtherMonthDays;
            }
            set
            {
                showOtherMonthDays = value;
            }
        }
        public bool ShowNewItemLink
        {
            get
            {
                return showNewItemLink;
            }
            set
            {
                showNewItemLink = value;
            }
        }
        public string NewItemLink
        {
            get
            {
                return newItemLink;
            }
            set
            {
                newItemLink = value;
            }
        }


        public MyCalendar()
        {
            // These defaults are set in the constructor; attributes in the markup are applied
            // afterwards and can override them.
            SelectionMode = CalendarSelectionMode.Day;
            this.ShowGridLines = true;
        }
    }
}
