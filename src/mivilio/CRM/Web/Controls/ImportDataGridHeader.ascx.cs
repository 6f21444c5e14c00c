/*
 * A header cell for an import grid: a caption label plus a drop-down of choices. The host fills
 * HeaderText, Items and optionally SelectedDDLItem, then calls PopulateDDL to load the list.
 * Page_Load writes the caption, and OnPreRender applies the preselection last, once the list has
 * been filled.
 */
using System;
using System.Collections;

using Telerik.WebControls;
using mivilio.CRM.Data;
using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web.Controls
{
	public class ImportDataGridHeader : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblText;
		protected System.Web.UI.WebControls.DropDownList ddlElements;
		
		#region Properties
		public string SelectedItem
		{
			get { return selectedItem; }
			set { selectedItem = value; }
		}
		public string HeaderText
		{
			get { return headerText; }
			set { headerText = value; }
		}
		public SortedList Items
		{
			get { return items; }
			set { items = value; }
		}
		public string SelectedDDLItem
		{
			get { return selectedDDLItem; }
			set { selectedDDLItem = value; }
		}
		/// <summary>
		/// Exposes the drop-down itself, so the host can read the user's choice after a postback
		/// without this control copying it out.
		/// </summary>
		public System.Web.UI.WebControls.DropDownList DDLControl
		{
			get { return ddlElements; }
		}
		#endregion

		#region Data Members
		/// <summary>
		/// All strings start empty rather than null, so the Length check in OnPreRender and the
		/// HtmlEncode in Page_Load never see null unless a caller assigns it.
		/// </summary>
		private string selectedItem = "";
		private string headerText = "";
		private SortedList items = new SortedList();
		private string selectedDDLItem = "";
		#endregion

		#region Event Members
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Encoding makes header text containing <, > or & show as literal characters instead
			// of being parsed as markup.
			lblText.Text = Server.HtmlEncode( HeaderText );
		}

		protected override void OnPreRender(System.EventArgs e)
		{
			base.OnPreRender(e);

			// An empty string means no preselection, which leaves the drop-down's own default item
			// selected. The value must match an item already loaded by PopulateDDL.
			if (SelectedDDLItem.Length > 0)
				ddlElements.SelectedValue = SelectedDDLItem;
		}
		#endregion

		public void PopulateDDL()
		{
			// Copies every entry of the Items sorted list into ddlElements. Call it after Items is
			// set and before prerender, so the preselection has items to match against.
			UIHelpers._LoadDDL(ref ddlElements, Items);
		}

		#region Web Form Designer generated code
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
