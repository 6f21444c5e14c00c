/*
 * Runs the second step of a data import: it takes a DataSet and a business-object type name from
 * session and shows the rows in a paged DataGrid. The grid has a checkbox column plus one column
 * per imported column, each headed by a dropdown that maps it to a writable property. Every
 * request rebuilds the grid columns through PopulateDataGrid(true), InitDataImport and
 * CreateDataGrid, because dynamically added template columns are not kept across postbacks.
 * Unchecked rows, per-row account options and account names resolved to IDs live in ViewState, so
 * they survive paging; page changes and the Next click first copy the current page's controls into
 * that state. On Next, the DataSet columns are renamed to the chosen properties, each checked row
 * is saved with its errors collected, and the session keys are removed.
 */
#region Using Directives

using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;

using mivilio.CRM.Collections;
using mivilio.CRM.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.Controls;
using mivilio.CRM.Web.UI.Controls;

using Error = mivilio.CRM.Web.UI.Controls.Error;

#endregion 

namespace mivilio.CRM.Web.UI
{
	public class ImportDataStep2 : alsaLixPage
	{	
		#region Web Controls		
		protected System.Web.UI.WebControls.DataGrid dgData;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hNotSelectedDataItems;
		protected System.Web.UI.WebControls.Button btnNext;
		protected System.Web.UI.WebControls.Panel pnlStep2;
		protected System.Web.UI.WebControls.Panel pnlStep3;
		protected System.Web.UI.WebControls.Label lblDataImportInfo;
		protected System.Web.UI.WebControls.Label lblAllRows;
		protected System.Web.UI.WebControls.Label lblErrorSucces;
		protected mivilio.CRM.Web.UI.Controls.Error importError;
		protected mivilio.CRM.Web.UI.Controls.Error _errControl;
		protected System.Web.UI.WebControls.ValidationSummary vldSummary;
		protected System.Web.UI.WebControls.Label _lblImportData;
		protected System.Web.UI.WebControls.Label lblInfo;
		protected System.Web.UI.WebControls.Label lblImportData1;
		#endregion 

		#region Private Variables

		/// <summary>
		/// Items for every header dropdown, keyed by property name with the display name as value;
		/// being a SortedList, the keys must be unique and are kept in key order.
		/// </summary>
		private SortedList slColumns = new SortedList();
		private string BOType	= "";
		private DataModel boDataModel;
		/// <summary>
		/// Grid cell indexes whose posted header choice is Account, for Contact imports only. The
		/// indexes are one-based because cell 0 holds the checkbox. dgData_ItemDataBound fills this
		/// list, and GetAccountCreationOptions reads only its first entry.
		/// </summary>
		private System.Collections.ArrayList accountFieldPositions = new System.Collections.ArrayList();
		#endregion 
		
		#region Event Handlers

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect(string) ends the current response, so none of the code below runs
			// for anonymous users.
			if (!User.Identity.IsAuthenticated)
			{
				this.Response.Redirect("../../user/logon.aspx");
			}
			
			// The collections are created only on the first request; on postbacks the same objects
			// come back from view state, and because the code changes them in place, those changes
			// are saved again.
			if (!IsPostBack)
			{
				ViewState["NotSelectedItems"]	= new StringCollection();
				ViewState["FoundAccounts"]		= new Hashtable();
				ViewState["AccountOptions"]		= new Hashtable();
			}

			// Runs on every request, postbacks included, so the dynamic columns exist before
			// postback events such as btnNext_Click look for their controls.
			PopulateDataGrid(true);
		}
		#endregion 

		#region Data Import

		/// <summary>
		/// Does nothing when the session holds no import type, so no grid columns are built.
		/// lblInfo.Text from the markup is used as a format string, with the type name filling {0}.
		/// </summary>
		private void InitDataImport()
		{
			if (Session[Global.ImportDataTypeKey] != null)
			{
				BOType = Session[Global.ImportDataTypeKey].ToString();
				UserActions.CheckCanImport(User, BOType);
				lblInfo.Text = string.Format(lblInfo.Text, BOType);

				bool canImport = true;
				bool ddlAutoPostback = false;
				// Only Contact turns on AutoPostBack for the header dropdowns, so choosing Account
				// rebinds the grid and shows the account controls. Types not listed here hide the
				// Next button and build no grid.
				switch (BOType)
				{
					case "Account" :
					case "Lead" :
					case "Opportunity" :
					case "Case" :
					case "Product" :
						break;
					case "Contact" :
						ddlAutoPostback = true;
						break;
					default :
						canImport = false;
						break;
				}

				if (canImport)
				{
					// CreateDataGrid reads this model to build the dropdown items.
					boDataModel = new DataModel(BusinessObject.GetBOType(BOType));
					CreateDataGrid(ddlAutoPostback);
				}
				else
				{
					btnNext.Visible = false;
				}
			}
		}

		private void CreateDataGrid(bool ddlAutoPostback)
		{
			slColumns = new SortedList();
			foreach (DataField dataField in boDataModel.Fields)
			{
				if (!dataField.IsReadOnly)
					slColumns.Add(dataField.PropertyName, dataField.DisplayName);
			}
			// Contact gets an extra Account entry because the account is set by looking up or
			// creating an account by name, not by writing a plain property.
			slColumns.Add(this.NONE, this.NONE);
			if (BOType == "Contact")
				slColumns.Add("Account", "Account Name");

			DataSet dsData = Session[Global.ImportDataKey] as DataSet;

			// Checkbox column used to select the rows to import
			TemplateColumn tc = new TemplateColumn();
			tc.ItemTemplate = new GridCheckboxItemTemplate(ViewState["NotSelectedItems"] as StringCollection);
			tc.HeaderText = Resources.GetString("ImportDataStep2.ImportRow");
			dgData.Columns.Add(tc);

			// One mapping column for each imported column
			string mapColumnText = Resources.GetString("ImportDataStep2.MapColumn");
			// Header and label indexes are offset by one so that hdrControlN sits in grid cell N,
			// behind the checkbox cell. For example, three imported columns give cells 0 to 3,
			// headers hdrControl1 to hdrControl3, and item templates reading DataSet columns 0 to
			// 2.
			for (int cnt = 0; cnt < dsData.Tables[0].Columns.Count; cnt ++)
			{
				tc = new TemplateColumn();
				tc.HeaderTemplate = new DataImportHeaderTemplate(this, slColumns, string.Format(mapColumnText, cnt + 1), "", cnt + 1, ddlAutoPostback);
				tc.ItemTemplate = new GridItemTemplate(cnt);
				dgData.Columns.Add(tc);
			}

			dgData.PagerStyle.PrevPageText = string.Format("[<< {0}]", Resources.GetString("ImportDataStep2.dgData.PrevPageText"));
			dgData.PagerStyle.NextPageText = string.Format("[{0} >>]", Resources.GetString("ImportDataStep2.dgData.NextPageText"));
		}

		/// <summary>
		/// With recreateGrid true, the columns are rebuilt before binding; with false, the existing
		/// columns are only rebound. When the session holds no DataSet, the method returns without
		/// binding.
		/// </summary>
		private void PopulateDataGrid(bool recreateGrid)
		{
			if (recreateGrid)
				InitDataImport();

			DataSet dsData = Session[Global.ImportDataKey] as DataSet;
			if (dsData == null)
				return;
			dgData.VirtualItemCount = dsData.Tables[0].Rows.Count;
			dgData.DataSource = dsData.Tables[0].DefaultView;
			dgData.DataBind();
		}
		#endregion 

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
			dgData.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgData_PageIndexChanged);
			dgData.ItemDataBound    += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgData_ItemDataBound);
			btnNext.Click        +=	new System.EventHandler(this.btnNext_Click);
			this.Load            +=	new System.EventHandler(this.Page_Load);
		}

		#endregion
		
		#region Grid_Functions

		/// <summary>
		/// The checkbox and dropdown states must be read before rebinding, because DataBind
		/// replaces dgData.Items with the rows of the new page.
		/// </summary>
		private void dgData_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// Obtained checkbsox selection state on posback
			GetUnselectedItems();
			// GEt account creation options on page changed
			GetAccountCreationOptions();
			dgData.CurrentPageIndex = e.NewPageIndex;
			PopulateDataGrid(false);
		}
		
		/// <summary>
		/// Keys rows by DataSetIndex as a string, because btnNext_Click checks each row with
		/// dataSetIndex.ToString(). Checking a box removes its row from the list and unchecking
		/// adds it, with no duplicates; rows on other pages keep their earlier entries.
		/// </summary>
		private void GetUnselectedItems()
		{
			foreach (DataGridItem dgItem in dgData.Items)
			{
				if (dgItem.ItemType == ListItemType.Item || dgItem.ItemType == ListItemType.AlternatingItem)
				{
					if (dgItem.Cells[0].FindControl("chkSelectData") != null)
					{
						CheckBox chkSelect= dgItem.Cells[0].FindControl("chkSelectData") as CheckBox;
						StringCollection strColl = ViewState["NotSelectedItems"] as StringCollection;
						if (!chkSelect.Checked)
						{
							if (!strColl.Contains(dgItem.DataSetIndex.ToString()))						strColl.Add(dgItem.DataSetIndex.ToString());
						}
						else
						{
							if (strColl.Contains(dgItem.DataSetIndex.ToString()))						strColl.Remove(dgItem.DataSetIndex.ToString());
						}
					}
				}
			}
		}

		/// <summary>
		/// Keeps each row's account option keyed by its integer DataSetIndex, matching the integer
		/// lookup in SaveImportedData. Rows without an account dropdown, which already link to a
		/// found account, are not recorded.
		/// </summary>
		private void GetAccountCreationOptions()
		{
			foreach (DataGridItem dgItem in dgData.Items)
			{
				if (dgItem.ItemType == ListItemType.Item || dgItem.ItemType == ListItemType.AlternatingItem)
				{
					if (accountFieldPositions.Count > 0)
					{
						int rowIndex = int.Parse(accountFieldPositions[0].ToString());
						if (dgItem.Cells[rowIndex].FindControl("ddlAccountOptions") != null)
						{
							DropDownList ddlAccountOptions = dgItem.Cells[rowIndex].FindControl("ddlAccountOptions") as DropDownList;
							Hashtable accOptions = ViewState["AccountOptions"] as Hashtable;
							if (accOptions.ContainsKey(dgItem.DataSetIndex))
								accOptions[dgItem.DataSetIndex] = ddlAccountOptions.SelectedValue;
							else
								accOptions.Add(dgItem.DataSetIndex, ddlAccountOptions.SelectedValue);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gathers the final page's state, maps the columns, then saves the rows. Each failing row
		/// is counted and reported, and does not stop the rest.
		/// </summary>
		private void btnNext_Click(object sender, System.EventArgs e)
		{
			// Obtained checkbsox selection state on posback
			GetUnselectedItems();
			GetAccountCreationOptions();
			// Get the imported data
			DataSet dsData = Session[Global.ImportDataKey] as DataSet;

			// Save the column names to the dataset
			// Keep a list of the choosen columns
			System.Collections.Specialized.StringCollection collSelectedBOColumns = new System.Collections.Specialized.StringCollection();
			// Controls[0] of a DataGrid is its inner table; the loop looks only for the header row
			// and stops with break once that row has been handled.
			foreach (Control ctr in dgData.Controls[0].Controls)
			{
				if (ctr is DataGridItem)
				{
					DataGridItem dtItem = ctr as DataGridItem;
					if (dtItem.ItemType == ListItemType.Header)
					{
						// Starts at 1 to skip the checkbox cell; header cell cnt belongs to
						// DataSet column cnt - 1.
						for (int cnt = 1; cnt < dtItem.Cells.Count; cnt ++)
						{
							ImportDataGridHeader hdrControl = dtItem.Cells[cnt].FindControl("hdrControl" + cnt.ToString()) as ImportDataGridHeader;
							try
							{
								if (hdrControl.DDLControl.SelectedValue != this.NONE)
								{
									collSelectedBOColumns.Add(hdrControl.DDLControl.SelectedValue);
									// Renaming a column to a name already used by another column
									// throws DuplicateNameException, which happens when two
									// headers pick the same property. The handler below then shows
									// an error and returns before any row is saved.
									dsData.Tables[0].Columns[(cnt - 1)].ColumnName = hdrControl.DDLControl.SelectedValue;
								}
								else
								{
									// Append a tag that we will use later to ignore this column
									dsData.Tables[0].Columns[(cnt - 1)].ColumnName = "NONE" + cnt.ToString();
								}
							}
							catch (DuplicateNameException)
							{
								_errControl.Visible = true;
								_errControl.ErrorMessage = string.Format(Resources.GetString("ImportDataStep2.DuplicateColumns"),
									hdrControl.DDLControl.SelectedItem.Text);
								return;
							}
						}
						break;
					}
				}
			}

			// Save all data
			StringCollection collNotSelectedDataItems = ViewState["NotSelectedItems"] as StringCollection;
			// Counts every row, skipped ones included, so the count matches the DataSetIndex
			// strings in the unselected list.
			int dataSetIndex = 0;
			int cntErrors = 0;
			StringBuilder sbErrorText = new StringBuilder();
			
			foreach (System.Data.DataRow dr in dsData.Tables[0].Rows)
			{
				try
				{
					if (!collNotSelectedDataItems.Contains(dataSetIndex.ToString()))
					{
						SaveImportedData(dr, collSelectedBOColumns, dataSetIndex);
					}
				}
				catch (Exception ex)
				{
					// Reports one-based row numbers; a failure on the first DataSet row reads "at
					// row 1".
					int errInd = dataSetIndex + 1;
					sbErrorText.Append(ex.Message + " at row "+errInd);
					sbErrorText.Append("<br>");
					cntErrors ++;
				}
				dataSetIndex ++;
			}
			// Succeded step display
			pnlStep2.Visible				= false;
			lblDataImportInfo.Text	= Server.HtmlEncode(Resources.GetString("ImportDataStep2.lblDataImportInfo.Text"));
			// The first number is total rows minus unchecked rows; for example, 50 rows with 5
			// unchecked gives 45 and 50.
			lblAllRows.Text					= Server.HtmlEncode(string.Format(Resources.GetString("ImportDataStep2.lblAllRows.Text"), 
				dsData.Tables[0].Rows.Count - collNotSelectedDataItems.Count, dsData.Tables[0].Rows.Count));
			lblErrorSucces.Text			= Server.HtmlEncode(string.Format(Resources.GetString("ImportDataStep2.lblErrorSucces.Text"), cntErrors));
			if(cntErrors != 0) 
			{
				importError.Visible = true;
				importError.ErrorMessage = Resources.GetString("ImportDataStep2.ErrorMessage.Text");
				importError.MoreDetails  = sbErrorText.ToString();
			}
			pnlStep3.Visible				= true;
			
			// Cleat the import session values
			ClearDataImportSession();
		}

		/// <summary>
		/// Builds a new object of the session type, writes each mapped column into it, and saves
		/// it. Any exception thrown here is caught by btnNext_Click and counted against this row.
		/// </summary>
		private void SaveImportedData(DataRow dr, StringCollection collSelectedBOColumns, int dataSetIndex)
		{
			// Get the BOType
			string type = Session[Global.ImportDataTypeKey].ToString();
			// Instantiate the BO class
			IBusinessObject objectToSave = null;
			Type boType = null;
			switch (type)
			{
				case "Account" :
					objectToSave = new Account(User);
					boType= typeof(Account);
					break;
				case "Lead" :
					objectToSave = new Lead(User);
					boType= typeof(Lead);
					break;
				case "Contact" :
					objectToSave = new Contact(User);
					boType= typeof(Contact);
					break;
				case "Opportunity" :
					objectToSave = new  Opportunity(User);
					boType= typeof(Opportunity);
					break;
				case "Case" :
					objectToSave = new Case(User);
					boType= typeof(Case);
					break;
				case "Product" :
					objectToSave = new Product(User);
					boType= typeof(Product);
					break;
			}

			// Get the DataModel
			boDataModel = new DataModel(BusinessObject.GetBOType(type));
			if (objectToSave != null)
			{
				foreach (string colName in collSelectedBOColumns)
				{
					// Get the DataField DisplayName
					string columnDisplayName = GetColumnDisplayName(boDataModel, colName);

					// A Contact's Account column is resolved by account name. An ID already in
					// FoundAccounts, whether found while binding or created by an earlier row, is
					// reused.
					if(type == "Contact" && colName == "Account")
					{
						if((ViewState["FoundAccounts"] as Hashtable).ContainsKey(dr[colName]))
						{
							(objectToSave as Contact).Account = new Account(User, (ViewState["FoundAccounts"] as Hashtable)[dr[colName]].ToString());
						}
						else
						{
							Hashtable ht = ViewState["AccountOptions"] as Hashtable;
							string option = "1";
							if (ht.ContainsKey(dataSetIndex))
								option = ht[dataSetIndex].ToString();
							// A row whose account dropdown was never shown defaults to option "1",
							// which creates a new account named after the cell. Any other option
							// skips the column, so the contact is saved without an account.
							if(option != "1")
								continue;

							Account accountToSave = new Account(User);
							accountToSave.Name = dr[colName].ToString();
							// Later rows with the same account name find this ID in FoundAccounts
							// and reuse the account instead of creating a second one.
							accountToSave.Save();
							(objectToSave as Contact).Account = accountToSave;
							(ViewState["FoundAccounts"] as Hashtable).Add(dr[colName], accountToSave.UniqueID);
						}
					}
					else
					{
						try
						{
							// Converts the cell's text to the property's own type with
							// Convert.ChangeType. A missing property or a failed conversion both
							// end in the catch below, which reports the column's display name.
							System.Reflection.PropertyInfo pInfo = boType.GetProperty(colName);
							Type propType = pInfo.PropertyType;

							// Save the BO property
							BusinessObject.WriteProperty(objectToSave, boType, colName, Convert.ChangeType(dr[colName].ToString(),propType));
						}
						catch
						{
							throw new Exception(string.Format("The value for column '{0}' is incompatible with the column's type",
								columnDisplayName));
						}
					}
				}
			}
			// Saves only after all mapped columns are written, so a row that fails a conversion is
			// not saved.
			objectToSave.Save();
		}

		/// <summary>
		/// Matches on DataField.Name without regard to case and returns "N/A" when no field
		/// matches; the message in SaveImportedData uses this result.
		/// </summary>
		private string GetColumnDisplayName(DataModel boDataModel, string columnName)
		{
			foreach (DataField dataField in boDataModel.Fields)
			{
				if (dataField.Name.ToLower() == columnName.ToLower())
					return dataField.DisplayName;
			}
			return "N/A";
		}

		private void ClearDataImportSession()
		{
			Session.Remove(Global.ImportDataKey);
			Session.Remove(Global.ImportDataTypeKey);
		}

		/// <summary>
		/// Header rows bind before item rows, so the header branch fills accountFieldPositions
		/// before the item rows use it. The header reads the posted dropdown values straight from
		/// Request.Form, so a mapping picked in this postback is already seen. On a first request
		/// nothing is posted, and no account controls appear.
		/// </summary>
		private void dgData_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			// Keep the selected account cells
			DataGridItem dgItem = e.Item;
			if (dgItem.ItemType == ListItemType.Header) //get the header row
			{
				for (int cnt = 1; cnt < dgItem.Cells.Count; cnt ++)
				{
					ImportDataGridHeader hdrControl = dgItem.Cells[cnt].FindControl("hdrControl" + cnt.ToString()) as ImportDataGridHeader;
					if(Request.Form[hdrControl.DDLControl.UniqueID] != null)
					{
						string fieldName = Request.Form[hdrControl.DDLControl.UniqueID];
						if(BOType == "Contact" && fieldName == "Account")
							accountFieldPositions.Add(cnt);
					}
				}
			}

			if (dgItem.ItemType == ListItemType.Item || dgItem.ItemType == ListItemType.AlternatingItem)
			{
				DataRowView rowData = dgItem.DataItem as DataRowView;
				foreach(int i in accountFieldPositions)
				{
					// Grid cell i shows DataSet column i - 1, because cell 0 holds the checkbox.
					if((ViewState["FoundAccounts"] as Hashtable).ContainsKey(rowData[i-1]))
					{
						HyperLink lnk = new HyperLink();
						lnk.Text = "View '" + Server.HtmlEncode(rowData[i-1].ToString()) + "' account";
						lnk.NavigateUrl = "javascript:OpenViewAccountPopup('" + 
							(ViewState["FoundAccounts"] as Hashtable)[rowData[i-1]].ToString() + "')";
						AddControlToCell(dgItem.Cells[i], lnk);
					}
					else
					{
						// An empty result means no account has that exact name, so the cell gets a
						// dropdown of creation options. A found ID is cached in FoundAccounts,
						// which saves later rows a second lookup and lets SaveImportedData use the
						// ID.
						string accountID = FindAccountByName(rowData[i-1].ToString());
						
						if((accountID == null) || (accountID.Length == 0))
						{
							DropDownList ddlAccountOptions = new DropDownList();
							ddlAccountOptions.Items.AddRange(AccountCreationOptions.GetListItems(rowData[i-1].ToString()));
							ddlAccountOptions.ID = "ddlAccountOptions";
							ddlAccountOptions.CssClass = "dropdown";
							AddControlToCell(dgItem.Cells[i], ddlAccountOptions);
						}
						else
						{
							(ViewState["FoundAccounts"] as Hashtable).Add(rowData[i-1], accountID);
							HyperLink lnk = new HyperLink();
							lnk.Text = "View '" + Server.HtmlEncode(rowData[i-1].ToString()) + "' account";
							lnk.NavigateUrl = "javascript:OpenViewAccountPopup('" + 
								(ViewState["FoundAccounts"] as Hashtable)[rowData[i-1]].ToString() + "')";
							AddControlToCell(dgItem.Cells[i], lnk);
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies the cell's controls into a list first, because moving a control to a new parent
		/// removes it from cell.Controls. The old content, the data label, goes in the left cell of
		/// a borderless one-row table, and the new control is right-aligned beside it.
		/// </summary>
		private void AddControlToCell(TableCell cell, Control toAdd)
		{
			ArrayList arrControlsToMove = new ArrayList();
			foreach(Control ctr in cell.Controls)
			{
				arrControlsToMove.Add(ctr);
			}
			cell.Controls.Clear();

			HtmlTable tbl = new HtmlTable();
			tbl.Border = 0;
			tbl.CellPadding = 0;
			tbl.CellSpacing = 0;
			tbl.Width = "100%";
			HtmlTableRow tr = new HtmlTableRow();
			HtmlTableCell tc1 = new HtmlTableCell();
			foreach(Control ctr in arrControlsToMove)
			{
				tc1.Controls.Add(ctr);
			}
			HtmlTableCell tc2 = new HtmlTableCell();
			tc2.Align = "right";
			tc2.Controls.Add(toAdd);
			tr.Cells.Add(tc1);
			tr.Cells.Add(tc2);
			tbl.Rows.Add(tr);
			cell.Controls.Add(tbl);
		}

		/// <summary>
		/// Builds an XML find filter that asks for name EQUAL the given value.
		/// SecurityElement.Escape escapes quotes, ampersands and angle brackets, so they cannot
		/// break the XML. Returns the first match's UniqueID, or string.Empty when nothing matches.
		/// </summary>
		private string FindAccountByName(string accountName)
		{
			String szCriteria
				= String.Format("<?xml version=\"1.0\" encoding=\"UTF-8\"?><mivilio:crmweb_find xmlns:mivilio=\"http://www.mivilio-systems.net\" version=\"1.0\"><mivilio:Filters><mivilio:Filter field=\"name\" type=\"\" operator=\"EQUAL\" value=\"{0}\"/></mivilio:Filters></mivilio:crmweb_find>", System.Security.SecurityElement.Escape(accountName));

			AccountsCollection accounts = Account.Find(User, szCriteria);
			if(accounts.Count > 0)
				return accounts[0].UniqueID;
			else
				return string.Empty;
		}
		#endregion 

		#region Grid Control Templates

		/// <summary>
		/// Holds one header dropdown per imported column. The control ID hdrControl plus index is
		/// what btnNext_Click and dgData_ItemDataBound use to find it.
		/// </summary>
		private class DataImportHeaderTemplate : ITemplate 
		{
			Page currentPage;
			SortedList ddlItems;
			string headerText;
			string selectedItem;
			int index;
			private bool ddlAutoPostback = false;

			public DataImportHeaderTemplate(System.Web.UI.Page page, SortedList sl, string headerText, string selectedItem, int index, bool ddlAutoPostback) 
			{
				this.currentPage	= page;
				this.ddlItems		= sl;
				this.headerText		= headerText;
				this.selectedItem	= selectedItem;
				this.index			= index;
				this.ddlAutoPostback= ddlAutoPostback;
			}

			public void InstantiateIn(Control container) 
			{
				// Initialize the CTL control 
				ImportDataGridHeader hdrControl = currentPage.LoadControl("../../Controls/ImportDataGridHeader.ascx") as ImportDataGridHeader;
				hdrControl.ID = "hdrControl" + index.ToString();
				hdrControl.Items = ddlItems;
				hdrControl.HeaderText = headerText;
				hdrControl.SelectedItem = selectedItem;
				hdrControl.PopulateDDL();

				// The selection set by PopulateDDL is replaced during data binding by the value
				// posted for this dropdown, so the user's mapping survives the rebind.
				hdrControl.DDLControl.DataBinding += new System.EventHandler(this.DDLControl_DataBinding);
				
				//Checks if the dropdown needs AutoPostback set to true
				hdrControl.DDLControl.AutoPostBack = ddlAutoPostback;
				// The handler is attached only when AutoPostBack is on, which is Contact imports
				// only.
				if(ddlAutoPostback)
					hdrControl.DDLControl.SelectedIndexChanged += new System.EventHandler(this.DDLControl_SelectedIndexChanged);
				container.Controls.Add(hdrControl);
			}

			private void DDLControl_DataBinding(object sender, System.EventArgs e)
			{
				DropDownList ddl = sender as DropDownList;
				ImportDataGridHeader hdrControl = ddl.NamingContainer as ImportDataGridHeader;
				// The dropdown's naming container is the header user control, and that control's
				// naming container is the grid row; only the header row's dropdown is changed.
				DataGridItem dgItem = ddl.NamingContainer.NamingContainer as DataGridItem;
				if (dgItem.ItemType == ListItemType.Header)
				{
					if (this.currentPage.Request.Form[ddl.UniqueID] != null)
					{
						string selectedDDLItem = this.currentPage.Request.Form[ddl.UniqueID];
						if(ddl.Items.Count>0)
							hdrControl.SelectedDDLItem = selectedDDLItem;
					}
				}
			}

			/// <summary>
			/// A mapping change causes a postback that rebinds the grid, so the current checkbox
			/// and account choices are saved to ViewState first.
			/// </summary>
			private void DDLControl_SelectedIndexChanged(object sender, System.EventArgs e)
			{
				((currentPage as ImportDataStep2)).GetUnselectedItems();
				(currentPage as ImportDataStep2).GetAccountCreationOptions();
			}
		}

		/// <summary>
		/// Shows DataSet column dataColumnIndex as HTML-encoded text; the label ID is one-based,
		/// like the header IDs.
		/// </summary>
		private class GridItemTemplate : ITemplate 
		{
			private int dataColumnIndex = 0;

			public GridItemTemplate(int index) 
			{
				dataColumnIndex = index;
			}

			public void InstantiateIn(Control container) 
			{
				Label lbl = new Label();
				lbl.DataBinding += new System.EventHandler(this.lblText_DataBinding);
				lbl.ID = "lblItemGrid" + (dataColumnIndex+1);
				container.Controls.Add(lbl);
			}
        
			private void lblText_DataBinding(object sender, System.EventArgs e) 
			{
				Label lbl = sender as Label;
				lbl.CssClass = "label";

				DataGridItem containerItem = lbl.NamingContainer as DataGridItem;
				DataRowView rowData = containerItem.DataItem as DataRowView;

				// Sets text only when the row carries a DataRowView, which is true while the grid
				// is binding data.
				if(rowData != null)
					lbl.Text = lbl.Page.Server.HtmlEncode(rowData[dataColumnIndex].ToString());
			}
		}

		/// <summary>
		/// Holds the same StringCollection object that is stored in ViewState, so binding sees the
		/// latest unselected rows. Each row starts checked unless its index is in that list.
		/// </summary>
		private class GridCheckboxItemTemplate : ITemplate 
		{
			StringCollection strColl;

			public GridCheckboxItemTemplate(StringCollection strColl) 
			{
				this.strColl = strColl;
			}

			public void InstantiateIn(Control container) 
			{
				CheckBox chk = new CheckBox();
				chk.ID = "chkSelectData";
				chk.DataBinding += new System.EventHandler(this.chkSelectData_DataBinding);
				container.Controls.Add(chk);
			}
        
			private void chkSelectData_DataBinding(object sender, System.EventArgs e) 
			{
				CheckBox chk = sender as CheckBox;
				DataGridItem containerItem = chk.NamingContainer as DataGridItem;

				if (strColl.Contains(containerItem.DataSetIndex.ToString()))
					chk.Checked = false;
				else
					chk.Checked = true;
			}
		}
		#endregion 
	}
} 
