using System;
using System.Collections;
using System.Xml.Serialization;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// Defines the grid of a view: its columns and which parts of the grid are shown.
	/// </summary>
	public sealed class Grid
	{
		/// <summary>
		/// The list is created here because Columns has no setter. XmlSerializer adds read columns
		/// into it.
		/// </summary>
		private ArrayList columns = new ArrayList();
		/// <summary>
		/// Every show flag starts false. A missing XML attribute leaves it false, and each flag is
		/// always written.
		/// </summary>
		private bool showHeader;
		private bool showFooter;
		private bool showPager;
		private bool showDeleteMenu;
		private bool showExportMenu;
		private bool showMessageOnEmpty;

		/// <summary>
		/// Adds a column.
		/// </summary>
		public int Add(GridColumn column)
		{
			// Rejecting null keeps the indexer's cast valid.
			if (column == null)
				throw new ArgumentNullException("column");

			return this.columns.Add(column);
		}

		/// <summary>
		/// Removes all columns.
		/// </summary>
		public void Clear()
		{
			this.columns.Clear();
		}

		/// <summary>
		/// Gets a column by its index.
		/// </summary>
		public GridColumn this[int index]
		{
			get { return (GridColumn)this.columns[index]; }
		}

		/// <summary>
		/// Enumerates the columns.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return this.columns.GetEnumerator();
		}

		#region Properties

		/// <summary>
		/// The number of columns.
		/// </summary>
		[XmlIgnore]
		public int Count
		{
			// Count is not written to XML. It always follows Columns.
			get { return this.columns.Count; }
		}

		/// <summary>
		/// The columns, as they are written to XML.
		/// </summary>
		[XmlElement("GridColumn", typeof(GridColumn))]
		public ArrayList Columns
		{
			// This is the live list. Columns added through it skip Add's null check, and only
			// GridColumn elements are mapped to XML.
			get { return this.columns; }
		}

		/// <summary>
		/// Gets or sets whether the header is shown.
		/// </summary>
		[XmlAttribute("showHeader")]
		public bool ShowHeader
		{
			get { return this.showHeader; }
			set { this.showHeader = value; }
		}

		/// <summary>
		/// Gets or sets whether the footer is shown.
		/// </summary>
		[XmlAttribute("showFooter")]
		public bool ShowFooter
		{
			get { return this.showFooter; }
			set { this.showFooter = value; }
		}

		/// <summary>
		/// Gets or sets whether the pager is shown.
		/// </summary>
		[XmlAttribute("showPager")]
		public bool ShowPager
		{
			get { return this.showPager; }
			set { this.showPager = value; }
		}

		/// <summary>
		/// Gets or sets whether the delete menu is shown.
		/// </summary>
		[XmlAttribute("showDeleteMenu")]
		public bool ShowDeleteMenu
		{
			get { return this.showDeleteMenu; }
			set { this.showDeleteMenu = value; }
		}

		/// <summary>
		/// Gets or sets whether the export menu is shown.
		/// </summary>
		[XmlAttribute("showExportMenu")]
		public bool ShowExportMenu
		{
			get { return this.showExportMenu; }
			set { this.showExportMenu = value; }
		}

		/// <summary>
		/// Gets or sets whether a message is shown when there are no rows.
		/// </summary>
		[XmlAttribute("showMessageOnEmpty")]
		public bool ShowMessageOnEmpty
		{
			get { return this.showMessageOnEmpty; }
			set { this.showMessageOnEmpty = value; }
		}

		#endregion
	}
}
