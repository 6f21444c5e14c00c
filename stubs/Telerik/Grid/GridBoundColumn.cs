// Stand-in for Telerik's GridBoundColumn (Telerik.WebControls), written from its caller in 015: the mass e-mail
// page (MassEmailPage) reads the record's UniqueID from the text of a data cell (item.Cells[i].Text) on the
// postback after binding. A column whose cells hold the value of a field of the row as their text; the text is
// kept in the cell's view state. Display="false" leaves the cells out of the page.
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	/// <summary>
	/// A column showing the value of a field of each row.
	/// </summary>
	public class GridBoundColumn : GridTemplateColumn
	{
		private string _dataField = string.Empty;
		private bool _display = true;

		public GridBoundColumn()
		{
			ItemTemplate = new FieldTemplate(this);
		}

		/// <summary>
		/// The field (property or column) of the row shown in the cells.
		/// </summary>
		public string DataField
		{
			get { return _dataField; }
			set { _dataField = value; }
		}

		/// <summary>
		/// Whether the cells are shown.
		/// </summary>
		public bool Display
		{
			get { return _display; }
			set { _display = value; }
		}

		private class FieldTemplate : ITemplate
		{
			private GridBoundColumn _column;

			public FieldTemplate(GridBoundColumn column)
			{
				_column = column;
			}

			public void InstantiateIn(Control container)
			{
				container.Visible = _column.Display;
				container.DataBinding += new EventHandler(Cell_DataBinding);
			}

			private void Cell_DataBinding(object sender, EventArgs e)
			{
				TableCell cell = (TableCell)sender;
				object dataItem = ((GridItem)cell.Parent).DataItem;
				cell.Text = HttpUtility.HtmlEncode(Convert.ToString(DataBinder.Eval(dataItem, _column.DataField)));
			}
		}
	}
}
