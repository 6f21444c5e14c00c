/*
 * Runs a wizard that imports rows of an uploaded CSV file as new CRM business objects of a type
 * the user picks. The upload step reads the file into a DataSet kept in session. The properties
 * step shows that data in a grid whose header combos map each file column to a property and whose
 * checkboxes pick the rows. If any mapped property is a reference, an options grid lets the user
 * choose, per cell, to create, reactivate, use or skip a related object. Saving then runs row by
 * row. Session keys carry the data, the selections and the type between postbacks, and Page_Init
 * rebuilds both grids on every request so their posted values can be read back.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Telerik.WebControls;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.View;
using mivilio.CRM.Utilities.CSV;
using mivilio.CRM.Data.MetaData.Collections;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Web.utils;
namespace mivilio.CRM.Web.UI
{
	/// <summary>
	/// Wizard page: each button handler validates the current step, updates the session state and
	/// moves rmpImportWizard by a relative offset.
	/// </summary>
	public class ImportDataPage : alsaLixPage
	{
		#region UI components
		protected Error errControl;
    protected System.Web.UI.WebControls.ValidationSummary vldSummary;
		/// <summary>
		/// Handlers change SelectedIndex only by +1, +2 or -1, so they rely on the pages being in
		/// the order upload, properties, options, results.
		/// </summary>
		protected Telerik.WebControls.RadMultiPage rmpImportWizard;
		protected PageView pwUpload;
		protected Label lblImportDataStep1;
		protected Label lblImportDataInformation;
		protected Label lblSelectObjects;
		protected Telerik.WebControls.RadComboBox ddlBOTypes;
		protected Label lblText;
		protected Label lblStep1;
		protected Label lblStep2;
		protected Label lblStep3;
		protected Label lblStep4;
		protected Label lblFileToUpload;
		protected System.Web.UI.HtmlControls.HtmlInputFile impFile;
		protected CustomValidator vldCSVFileType;
		protected Label lblUploadedFile;
		protected Button btnUpload;
		protected Button btnNextSelectProperties;
		protected PageView pwSelectProperties;
		protected Label lblImportDataStep2;
		protected Error selectPropertiesError;
		protected Label lblSelectProperties;
		protected Panel pnlSelectProperties;
		protected Telerik.WebControls.RadGrid rgrSelectProperties;
		protected Button btnBackUpload;
		protected Button btnNextSelectOptions;
		protected PageView pwSelectOptions;
		protected Label lblImportDataStep3;
		protected Error selectOptionsError;
		protected Label lblSelectOptions;
		protected Panel pnlSelectOptions;
		protected Telerik.WebControls.RadGrid rgrSelectOptions;
		protected Button btnBackSelectProperties;
		protected Button btnNextImportResults;
		protected PageView pwImport;
		protected Label lblImportDataStep4;
		protected Label lblDataImportInfo;
		protected Label lblAllRows;
		protected Label lblErrorSucces;
		#endregion UI components

		#region variables
		/// <summary>
		/// Created on first use through MetaDataManager, so it lives for one request.
		/// </summary>
		private CRMMetaDataManager _metaDataManager;
		private ICRMUser _user;
    /// <summary>
    /// Request-level cache of BOType; the session key "qualifiedName" keeps the type between
    /// requests.
    /// </summary>
    private Type _boType = null;
    /// <summary>
    /// Not stored in session or view state, so a true value set by btnBackUpload_Click lasts only
    /// for the rest of that request, including pwUpload_PreRender.
    /// </summary>
    bool _enable = false;
		/// <summary>
		/// Error count and text are gathered by SaveImportedData and shown by ShowImportResult;
		/// both fields reset on each request, so both calls must happen in the same request.
		/// </summary>
		private int _cntErrors = 0;
		private System.Text.StringBuilder _sbErrorText = new System.Text.StringBuilder();
		#endregion variables

		#region UI methods
		/// <summary>
		/// Create grid with column for property's selection. First property is for rows selection
		/// </summary>
		private void CreateSelectPropertiesGrid()
		{
			// Replaces the field with a new grid, so callers that rebuild it must clear
			// pnlSelectProperties first; Page_Init and the step buttons both do this to keep the
			// columns in line with the current data and type.
			rgrSelectProperties = new RadGrid();
			rgrSelectProperties.ID = "rgrSelectProperties";
			rgrSelectProperties.EnableViewState = true;
			rgrSelectProperties.Skin = "Default";
			rgrSelectProperties.GridLines = GridLines.None;
			rgrSelectProperties.AutoGenerateColumns = false;
			rgrSelectProperties.EnableAJAX = false;
			rgrSelectProperties.HeaderStyle.Height = Unit.Pixel(35);
			rgrSelectProperties.ClientSettings.ApplyStylesOnClient = true;
			rgrSelectProperties.ClientSettings.Resizing.AllowRowResize = false;
			rgrSelectProperties.ClientSettings.Resizing.ClipCellContentOnResize = false;
			rgrSelectProperties.ClientSettings.Resizing.AllowColumnResize = false;
			rgrSelectProperties.ClientSettings.Scrolling.AllowScroll = true;
			rgrSelectProperties.ClientSettings.Scrolling.UseStaticHeaders = true;
			rgrSelectProperties.ClientSettings.ClientEvents.OnRowMouseOver = "RowMouseOver";
			rgrSelectProperties.ClientSettings.ClientEvents.OnRowMouseOut = "RowMouseOut";

			// Before any upload the grid gets no columns at all, and only the data-source handler
			// is wired.
			if (Data2Import != null)
			{

        #region Select rows column
        // Column 0 holds the row checkboxes that GetSelectedRows reads through the
        // "pHolder_chkItem" placeholder.
        GridTemplateColumn column = new GridTemplateColumn();
        column.UniqueName = "GridSelectColumn";

        column.HeaderTemplate = new PropertiesGridSelectHeaderTemplate();
        column.ItemTemplate = new PropertiesGridSelectItemTemplate();

        rgrSelectProperties.MasterTableView.Columns.Add(column);
        #endregion Select rows column

			  #region Select properties columns
        // One mapping column per column of the uploaded table; a file with 3 columns gives grid
        // columns GridContentColumn1 to GridContentColumn3 after the checkbox column.
        int colCount = Data2Import.Tables[0].Columns.Count;
        double colWidth = colCount > 0 ? 100 / colCount : 100;

        // Indexes start at 1 because of the checkbox column: header combo "ddlProps_i" and the
        // item label showing data column i - 1 share the same i.
        for (int i = 1; i < colCount + 1; i++)
        {
          GridTemplateColumn combo = new GridTemplateColumn();
          combo.UniqueName = "GridContentColumn" + i.ToString();
          // Every header combo gets the full property list of BOType, so the user can map any
          // column to any writable property.
          combo.HeaderTemplate = new PropertiesGridContentHeaderTemplate(i, MetaDataManager.FindPropertiesIncludingStatic(BOType.Name, BOType.FullName));
          combo.ItemTemplate = new PropertiesGridContentItemTemplate(i, colCount);

          rgrSelectProperties.MasterTableView.Columns.Add(combo);
        }

        #endregion Select properties columns
			}
			// Data comes from session only when the grid asks for it, during Rebind or its own
			// binding.
			rgrSelectProperties.NeedDataSource += new GridNeedDataSourceEventHandler(this.rgrSelectProperties_NeedDataSource);
			pnlSelectProperties.Controls.Add(rgrSelectProperties);
		}

		/// <summary>
		/// Create grid with for specifing options.
		/// </summary>
		private void CreateSelectOptionsGrid()
		{
			// Built like the properties grid, but over Selected2Import, which only holds the
			// checked rows and mapped columns.
			rgrSelectOptions = new RadGrid();
			rgrSelectOptions.ID = "rgrSelectOptions";
			rgrSelectOptions.EnableViewState = true;
			rgrSelectOptions.Skin = "Default";
			rgrSelectOptions.GridLines = GridLines.None;
			rgrSelectOptions.AutoGenerateColumns = false;
			rgrSelectOptions.EnableAJAX = false;
			rgrSelectOptions.HeaderStyle.Height = Unit.Pixel(35);
			rgrSelectOptions.ClientSettings.ApplyStylesOnClient = true;
			rgrSelectOptions.ClientSettings.Resizing.AllowRowResize = false;
			rgrSelectOptions.ClientSettings.Resizing.ClipCellContentOnResize = false;
			rgrSelectOptions.ClientSettings.Resizing.AllowColumnResize = false;
			rgrSelectOptions.ClientSettings.Scrolling.AllowScroll = true;
			rgrSelectOptions.ClientSettings.Scrolling.UseStaticHeaders = true;
			rgrSelectOptions.ClientSettings.ClientEvents.OnRowMouseOver = "RowMouseOver";
			rgrSelectOptions.ClientSettings.ClientEvents.OnRowMouseOut = "RowMouseOut";

			// Selected2Import is null until btnNextSelectOptions_Click fills it, so on earlier
			// steps this grid has no columns.
			if (Selected2Import != null)
			{
				#region Select properties columns
				int colCount = Selected2Import.Tables[0].Columns.Count;
        double colWidth = colCount > 0 ? 100 / colCount : 100;

        // Zero-based here, unlike the properties grid, because Selected2Import has no checkbox
        // column; the index becomes the "pHolder_" id that SaveImportedData finds through its col
        // counter.
        for (int i = 0; i < colCount; i++)
        {
          GridTemplateColumn combo = new GridTemplateColumn();
          combo.UniqueName = "GridContentColumn" + i.ToString();
		    	// SelectedColumns has already had its blank entries removed together with the
		    	// matching data columns, so SelectedColumns[i] names the property of data column
		    	// i.
		    	if ((SelectedColumns != null) && (SelectedColumns.Count != 0))
		    	{
		    		// The property decides the cell template: a combo of create or reuse options
		    		// for references, a plain label otherwise.
		    		CRMProperty crmProperty = MetaDataManager.FindPropertyIncludingStatic(BOType.FullName, SelectedColumns[i]);
		    		combo.HeaderTemplate = new OptionsGridContentHeaderTemplate(i, colCount, crmProperty.DisplayName);
		    		combo.ItemTemplate = new OptionsGridContentItemTemplate(i, colCount, crmProperty, CRMUser);
		    	}
          rgrSelectOptions.MasterTableView.Columns.Add(combo);
        }

				#endregion Select properties columns
			}
			rgrSelectOptions.NeedDataSource += new GridNeedDataSourceEventHandler(this.rgrSelectOptions_NeedDataSource);
			pnlSelectOptions.Controls.Add(rgrSelectOptions);
		}
		#endregion UI methods

		#region control methods
		/// <summary>
		/// Create dataset from .csv file.
		/// </summary>
		/// <param name="ds">Dataset</param>
		/// <param name="filePath">Path of uploaded file (.csv)</param>
		/// <param name="folderPath">Folder path of temporary file (.ini)</param>
		private void FillDataSetFromCSVFile(DataSet ds, string filePath, string folderPath)
		{
			// specify separators
			char separator = ',';
			char decSep = '.';
			bool fixedLength = false;

			// Built with the upload folder and file name and the same comma, point and
			// fixed-length settings given to the reader below.
			SchemaIni schemaIni = new SchemaIni(
				folderPath, System.IO.Path.GetFileName(filePath),
				fixedLength, separator, decSep);

			OdbcCSVReader csvReader = new OdbcCSVReader();
			// The reader is given only the file path; its adapter fills ds with the CSV rows,
			// normally as a single table, which later code reads as Tables[0].
			System.Data.Common.DbDataAdapter da = csvReader.GetDataAdapter(filePath, fixedLength, separator, 350);
			da.Fill(ds);
			da.Dispose();
		}

		/// <summary>
		/// Create collection of selected rows - 'true'/'false'.
		/// </summary>
		private void GetSelectedRows()
		{
			// Rebuilds the list from the posted checkboxes: one "True" or "False" entry per data
			// item in grid order, so entry k belongs to row k of Data2Import.
			SelectedRows.Clear();
			foreach (GridDataItem item in rgrSelectProperties.Items)
				switch (item.ItemType)
				{
					case GridItemType.Item:
					case GridItemType.AlternatingItem:
						GridDataItem dItem = item;
						PlaceHolder pHolder = (dItem).FindControl("pHolder_chkItem") as PlaceHolder;
						if (pHolder != null)
						{
							// The placeholder holds only the checkbox, so its first child is the
							// control that PropertiesGridSelectItemTemplate created.
							Control checkBoxControl = pHolder.Controls[0];
							if (checkBoxControl is CheckBox)
								SelectedRows.Add((checkBoxControl as CheckBox).Checked.ToString());
						}
						break;
				}
		}

		/// <summary>
		/// Create collection of selected columns.
		/// </summary>
		private void GetSelectedColumns()
		{
			// Starts at 1 to skip the checkbox column; entry i - 1 ends up as the property key
			// picked for data column i - 1, or "" when the blank first item is left selected.
			SelectedColumns.Clear();
			for (int i = 1; i < rgrSelectProperties.Columns.Count; i++)
			{
				GridTableView tableView = rgrSelectProperties.MasterTableView;
				// The header combos live in the single header row, so each lookup uses its first
				// item.
				GridHeaderItem header = tableView.GetItems(GridItemType.Header)[0] as GridHeaderItem;
				if (header != null)
				{
					RadComboBox combo = header.FindControl("ddlProps_" + i) as RadComboBox;
					if (combo != null)
						SelectedColumns.Add(combo.Value);
				}
			}
		}

		/// <summary>
		/// Check if mandatory properties is selected and check for dublicate selections.
		/// </summary>
		private string ValidateUserSelections()
		{
			// Gathers every problem into one message with "<br>" between parts; an empty result
			// means the selection can be used.
			string error = "";
      
      // Reads the type again from the combo and stores it in BOType, so the later steps use the
      // type shown on screen.
      string boType = ddlBOTypes.SelectedValue;
      Type type = BusinessObject.GetBOType(boType);
      if (type == null)
        throw new Exception("Please specify a valid business object type!");
      BOType = type;
      // Check mandatory properties
      CRMPropertyCollection props = MetaDataManager.FindPropertiesIncludingStatic(BOType.Name, BOType.FullName);
			// Each mandatory property of the type must be the target of at least one file column.
			foreach (CRMProperty crmProp in props)
				if (crmProp.IsMandatory)
					if (!SelectedColumns.Contains(crmProp.Key))
						if (error == "")
							error = crmProp.DisplayName + " must be selected for import!";
						else
							error += "<br>" + crmProp.DisplayName + " must be selected for import!";
			// Compares each pair of entries; for ["Name", "", "Name"] only i = 0, j = 2 match,
			// giving one duplicate message for Name. A key picked three times gives three pairs
			// and so three messages.
			for (var i = 0; i <= SelectedColumns.Count; i++)
				for (var j = i + 1; j < SelectedColumns.Count; j++)
					if (SelectedColumns[i] == SelectedColumns[j])
					{
						// Equal entries are reported only when props[...] returns a property, so
						// the "" entries of unmapped columns add nothing here.
						CRMProperty crmProp = props[SelectedColumns[i]];
						if (crmProp != null)
							if (error == "")
								error = String.Format(Resources.GetString("ImportDataStep2.DuplicateColumns"), crmProp.DisplayName);
							else
								error += "<br>" + String.Format(Resources.GetString("ImportDataStep2.DuplicateColumns"), crmProp.DisplayName);
					}
			// Check if any row is selected
			bool anyRowSelected = false;
			// Entries are the strings from bool.ToString(), so "True" marks a checked row.
			foreach (string isRowChecked in SelectedRows)
				if (isRowChecked == "True")
					anyRowSelected = true;
			if (!anyRowSelected)
				if (error == "")
					error = "You must select at least one row for import!";
				else
					error += "<br>You must select at least one row for import!";

			return error;
		}

		/// <summary>
		/// Iterate throught grid and save imported data
		/// </summary>
		private void SaveImportedData()
		{
			// Uses the type name saved at upload time in session rather than the combo, so the
			// saved objects are of the type the file was uploaded for.
			Type type = BusinessObject.GetBOType(Session[Global.ImportDataTypeKey].ToString());
			if (type == null)
				throw new Exception("Please specify a valid business object type!");
			BOType = type;

			// row counts every entry of SelectedRows; since btnNextSelectOptions_Click has already
			// removed the "False" entries and their data rows, row indexes both Selected2Import
			// and rgrSelectOptions.Items in step.
			int row = 0;
			foreach (string isChecked in SelectedRows)
			{
				if (isChecked == "True")
				{
					try
					{
					BusinessObject bo = BusinessObject.CreateBusinessObject(CRMUser, BOType);
					// Each checked row is saved inside its own try block, so a failure skips that
					// row only and the loop goes on.
					DataRow dataRow = Selected2Import.Tables[0].Rows[row];

					int col = 0;
					foreach (string column in SelectedColumns)
					{
						if (column != "")
						{
							// Reads the cell at the first index of this key;
							// ValidateUserSelections rejects duplicate keys, so that index is the
							// column being looped over.
							string propertyValue = dataRow[SelectedColumns.IndexOf(column)] as string;
							CRMProperty crmProperty = MetaDataManager.FindPropertyIncludingStatic(bo.GetType().FullName, column);
							if ((crmProperty != null) && (crmProperty.IsReference))
							{
								if ((propertyValue != null) && (propertyValue.Trim().Length > 0))
								{
									#region Specify select options for creation or combination
									// The combo built by OptionsGridContentItemTemplate sits in
									// placeholder "pHolder_" + col of this row; with no combo,
									// selected stays "" and no reference is set.
									GridDataItem gridItem = rgrSelectOptions.Items[row];
									PlaceHolder pHolder = (gridItem).FindControl("pHolder_" + col.ToString()) as PlaceHolder;
									string selected = "";
									if (pHolder != null)
									{
										Control colHolder = pHolder.Controls[0];
										if (colHolder is RadComboBox)
											selected = (colHolder as RadComboBox).SelectedValue;
									}
									#endregion Specify select options for creation or combination
									// Check for Facets (like EMail)
									CRMAppliedFacet facet = crmProperty.AppliedFacets["typeOf"];
									// The "typeOf" facet names the referenced type; GetType is
									// case-insensitive and returns null instead of throwing, which
									// skips the cell.
									Type propertyToSetType = Type.GetType(facet.AppliedValue.ToCRMString(), false, true);
									if (propertyToSetType != null)
									{
										BusinessObject boz = BusinessObject.CreateBusinessObject(CRMUser, (Type)propertyToSetType);
										// CREATE, REACTIVATE and USE selected value have a format "actionType_value":
										//  Split string in order to have same format as other options
										if (selected.StartsWith("CREATE"))
										{
											// Option values are "ACTION_value", as built in
											// rcbContent_DataBinding; element 1 is the value typed
											// in the file for CREATE or the UniqueID for
											// REACTIVATE and USE.
											string[] createArray = selected.Split("_".ToCharArray());
											string createValue = createArray[1];
											// If we have to create new item, we have to create only mandatory properties
											CRMPropertyCollection boProps = MetaDataManager.FindPropertiesIncludingStatic(((Type)propertyToSetType).Name, ((Type)propertyToSetType).FullName);
											// The new related object gets the cell value in every
											// mandatory property; a property that cannot take it
											// is skipped silently.
											foreach (CRMProperty crmProp in boProps)
												if (crmProp.IsMandatory)
													try
													{
														BusinessObject.SetProperty(boz, crmProp, createValue);
													}
												catch (Exception) {}
											// Saved before it is assigned, so the main object
											// refers to a stored record.
											boz.Save();
										}
										else if (selected.StartsWith("REACTIVATE"))
										{
											// A deleted match is loaded, reactivated for the
											// current user and saved before use.
											string[] createArray = selected.Split("_".ToCharArray());
											string useValue = createArray[1];
											boz.Load(useValue);
											boz.Reactivate(CRMUser);
											boz.Save();
										}
										else if (selected.StartsWith("USE"))
										{
											// An existing match is loaded and linked without
											// saving.
											string[] createArray = selected.Split("_".ToCharArray());
											string useValue = createArray[1];
											boz.Load(useValue);
										}
										// "NONE" or an empty selection leaves the reference
										// property unset.
										if (selected.StartsWith("CREATE") || selected.StartsWith("REACTIVATE") || selected.StartsWith("USE"))
											BusinessObject.SetProperty(bo, column, boz);
									}
								}
							}
							else
								if ((propertyValue != null) && (propertyValue.Trim().Length > 0))
									BusinessObject.SetProperty(bo, column, propertyValue);
						}
						col++;
					}
					// The main object is saved once per row after all its columns are set; an
					// exception here is counted like any other in the row.
					bo.Save();
					}
					catch (Exception ex)
					{
						// Row numbers are 1-based positions among the selected rows, not lines of
						// the original file.
						_sbErrorText.Append(ex.Message + " at row " + (row + 1) + "<br>");
						_cntErrors++;
					}
				}
				row++;
			}
		}

		/// <summary>
		/// Shows how many rows were imported and the errors of the rows that were not
		/// </summary>
		private void ShowImportResult()
		{
			// Shows how many rows were selected against how many the file had; the text is
			// HTML-encoded after formatting.
			this.lblAllRows.Text = Server.HtmlEncode(String.Format(Resources.GetString("ImportDataStep2.lblAllRows.Text"),
				Selected2Import.Tables[0].Rows.Count, Data2Import.Tables[0].Rows.Count));
			this.lblErrorSucces.Text = Server.HtmlEncode(String.Format(Resources.GetString("ImportDataStep2.lblErrorSucces.Text"), _cntErrors));
			// Error details appear only when at least one row failed; the text already holds
			// "<br>" separators.
			if (_cntErrors != 0)
			{
				this.errControl.Visible = true;
				this.errControl.ErrorMessage = Resources.GetString("ImportDataStep2.ErrorMessage.Text");
				this.errControl.MoreDetails = _sbErrorText.ToString();
			}
		}

		/// <summary>
		/// Clears import data session
		/// </summary>
		private void ClearDataImportSession()
		{
			// Removes every session key this page sets, so the next visit starts a new import.
			Session.Remove(Global.ImportDataKey);
			Session.Remove(Global.ImportDataTypeKey);
			Session.Remove("qualifiedName");
			Session.Remove("Selected2Import");
			Session.Remove("SelectedColumns");
			Session.Remove("SelectedRows");
			return;
		}
		#endregion control methods

		#region event handlers
		private void Page_Init(object sender, EventArgs e)
		{
			// Dynamically added grids must exist again on each postback before view state and
			// posted values load, otherwise the click handlers find no checkboxes or combos.
			CreateSelectPropertiesGrid();
			CreateSelectOptionsGrid();
		}

		private void Page_Load(object sender, EventArgs e)
		{
			// Unauthenticated users are sent to the logon page before anything reads CRMUser.
			if (!User.Identity.IsAuthenticated)
				Response.Redirect(this.Page.ResolveUrl("~/user/logon.aspx"));
			if (!IsPostBack)
			{
				// The "bot" query value picks the start type; without it the page falls back to
				// "Account", and an unknown value throws.
				string boType = Request["bot"];
				if ((boType != null) && (boType.Trim().Length > 0))
				{
					Type type = BusinessObject.GetBOType(boType);
					if (type == null)
						throw new Exception("Please specify a valid business object type!");
					BOType = type;
				}
				else
				{
					Type type = BusinessObject.GetBOType("Account");
					BOType = type;
				}

				// The type list only offers types the user may import.
				foreach (CRMType crmType in MetaDataManager.FindTypes())
					if (UserActions.CanImport(CRMUser, crmType.Key))
						ddlBOTypes.Items.Add(new Telerik.WebControls.RadComboBoxItem(Resources.GetString("BusinessObject." + crmType.Key), crmType.Key));
				if (BOType != null)
				{
					UserActions.CheckCanImport(CRMUser, BOType.Name);
					ddlBOTypes.SelectedValue = BOType.Name;
				}

				// A fresh page view drops any data left in session from an earlier, unfinished
				// import.
				Data2Import = null;
				Selected2Import = null;
			}            
			// Errors are cleared on every request, so each message belongs to the current postback
			// only.
			this.errControl.Errors.Clear();
		}

        private void pwUpload_PreRender(object sender, System.EventArgs e)
        {
            // Once a file is loaded, the upload controls and type combo are locked unless the user
            // has just come back with btnBackUpload.
            if (Data2Import != null && !this.EnableControls)
            {
                this.impFile.Visible = false;
                this.btnUpload.Visible = false;
                this.ddlBOTypes.Enabled = false;
            }
            else
            {
                this.impFile.Visible = true;
                this.btnUpload.Visible = true;
                this.ddlBOTypes.Enabled = true;
            }
        }

		private void btnUpload_Click(object sender, System.EventArgs e)
		{
			// Runs vldCSVFileType_ServerValidate and the other validators; nothing is read unless
			// all pass.
			ValidatePage(errControl);
			if (Page.IsValid)
			{
				string boType = ddlBOTypes.SelectedValue;
				HttpPostedFile file2Import = impFile.PostedFile;
				bool error = false;

				DataSet ds = new DataSet();
        string errorMessage = "";
        
        TempFolder tempFolder = null;
				// A missing or empty file is an error without a message, which gives the generic
				// "not in CSV format" text below.
				if ((file2Import != null) && (file2Import.ContentLength > 0))
				{
        try
				{

					tempFolder = new TempFolder(Global.TemporaryUploadsFolder);
					// Always save first to a non-temporary file because the incoming filename could match a temp filename from another thread/session
					string tempFilePath = System.IO.Path.Combine(tempFolder.FolderPath, System.IO.Path.GetFileName(file2Import.FileName));
					// Only the file name part of the client path is kept, so a browser that sends
					// a full path cannot write outside the temp folder.
					file2Import.SaveAs(tempFilePath);

					// Any exception from saving or reading turns into a single user message; the
					// temp folder is disposed in the finally block whether reading works or not.
					FillDataSetFromCSVFile(ds, tempFilePath, tempFolder.FolderPath);
				}
				catch(Exception) {
          errorMessage = "An error occured importing data. Please verify that .csv file is valid.";
				  error = true;
				}
				finally
				{
					if (tempFolder != null)
					{
						tempFolder.Dispose();
						tempFolder = null;
					}
				}
				}
				else
					error = true;

				// Data2Import and the type are changed only on success, so a failed upload keeps
				// the earlier data.
				if (!error)
				{
					Data2Import = ds;
					// Saved apart from BOType because SaveImportedData reads this key to decide
					// the type of the objects it creates.
					Session[Global.ImportDataTypeKey] = boType;
					this.lblUploadedFile.Text = System.IO.Path.GetFileName(impFile.PostedFile.FileName);
				}
				else
				{
					this.errControl.Visible = true;
          if (errorMessage.Length == 0)
					  this.errControl.Errors.Add(new ErrorMessage("The uploaded file does not exist or it is not in CSV format."));
          else
            this.errControl.Errors.Add(new ErrorMessage(errorMessage));
				}
			}
		}

		private void vldCSVFileType_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
		{
			// The extension check is case-insensitive, so ".CSV" passes.
			string fileFullPath = impFile.Value;
			string ext = System.IO.Path.GetExtension(fileFullPath);
			if (ext.ToLower() != ".csv")
				args.IsValid = false;

			// Both checks can fail together; either one marks the page invalid.
			HttpPostedFile file2Import = impFile.PostedFile;
			if ((file2Import == null) || (file2Import.ContentLength == 0))
				args.IsValid = false;

		}

		private void btnNextSelectProperties_Click(object sender, System.EventArgs e)
		{
			// Moving on without uploaded data shows an error and stays on the page.
			if (Data2Import == null)
			{
				this.errControl.Visible = true;
				this.errControl.Errors.Add(new ErrorMessage("You must first upload a file!"));
			}
			else
			{
				string boType = ddlBOTypes.SelectedValue;
				Type type = BusinessObject.GetBOType(boType);
				if (type == null)
					throw new Exception("Please specify a valid business object type!");
				BOType = type;
				// The panel is cleared first because CreateSelectPropertiesGrid adds a new grid
				// with the same ID.
				this.pnlSelectProperties.Controls.Clear();
				CreateSelectPropertiesGrid();
				rgrSelectProperties.Rebind();
				// Rebind above has loaded Data2Import into the new columns before the page is
				// shown.
				this.rmpImportWizard.SelectedIndex = this.rmpImportWizard.SelectedIndex + 1;
			}
		}

    private void btnBackUpload_Click(object sender, EventArgs e)
    {
        // Lets the next PreRender show the upload controls again so a different file can be
        // loaded.
        this.EnableControls = true;
        this.rmpImportWizard.SelectedIndex = this.rmpImportWizard.SelectedIndex - 1;
    }

		private void btnNextSelectOptions_Click(object sender, System.EventArgs e)
		{
			// Rows and columns are read from the posted grid before validation, and the lists stay
			// in session for the next steps.
			GetSelectedRows();
			GetSelectedColumns();
			string validationMsg = ValidateUserSelections();
			if (validationMsg == "")
			{
				// A copy, so trimming rows and columns leaves Data2Import whole for going back to
				// this step.
				Selected2Import = Data2Import.Copy();

				// Removes unchecked rows from both lists together and steps i back, so later
				// entries keep their match; for ["True", "False", "True"] data row 1 goes and two
				// rows remain.
				if (Selected2Import.Tables[0].Rows.Count > 0)
					for (int i = 0; i < SelectedRows.Count; i++)
						if (SelectedRows[i] == "False")
						{
							SelectedRows.RemoveAt(i);
							Selected2Import.Tables[0].Rows.RemoveAt(i);
							i--;
						}

				// Same pattern for columns: with ["Name", "", "Phone"] data column 1 is removed,
				// leaving two columns and ["Name", "Phone"].
				if (Selected2Import.Tables[0].Columns.Count > 0)
					for (int i = 0; i < SelectedColumns.Count; i++)
						if (SelectedColumns[i] == "")
						{
							SelectedColumns.RemoveAt(i);
							Selected2Import.Tables[0].Columns.RemoveAt(i);
							i--;
						}

				// The options step is needed only when at least one mapped property is a
				// reference.
				bool needToSelectImport = false;
				foreach (string colName in SelectedColumns)
					if (colName != "")
					{
						CRMProperty crmProperty = MetaDataManager.FindPropertyIncludingStatic(BOType.FullName, colName);
						if ((crmProperty != null) && (crmProperty.IsReference))
							needToSelectImport = true;
					}
				if (needToSelectImport)
				{
					this.pnlSelectOptions.Controls.Clear();
					CreateSelectOptionsGrid();
					this.rgrSelectOptions.Rebind();
					this.rmpImportWizard.SelectedIndex = this.rmpImportWizard.SelectedIndex + 1;
				}
				else
				{
					// With no references there is nothing to choose, so saving happens here and
					// the wizard skips the options page.
					SaveImportedData();
					this.lblDataImportInfo.Text = Server.HtmlEncode(Resources.GetString("ImportDataStep2.lblDataImportInfo.Text"));
					ShowImportResult();
					// Renumbered because the user went through one step fewer.
					this.lblImportDataStep4.Text = "Import Data - Step 3";
					this.rmpImportWizard.SelectedIndex = this.rmpImportWizard.SelectedIndex + 2;

					ClearDataImportSession();
				}
			}
			else
			{
				this.selectPropertiesError.Visible = true;
				this.selectPropertiesError.Errors.Add(new ErrorMessage(validationMsg));
			}
		}

		private void btnBackSelectProperties_Click(object sender, System.EventArgs e)
		{
			// Same checks as the forward button, then the properties grid is rebuilt for the
			// current type.
			if (Data2Import == null)
			{
				this.errControl.Visible = true;
				this.errControl.Errors.Add(new ErrorMessage("You must first upload a file!"));
			}
			else
			{
				string boType = ddlBOTypes.SelectedValue;
				Type type = BusinessObject.GetBOType(boType);
				if (type == null)
					throw new Exception("Please specify a valid business object type!");
				BOType = type;
				// No Rebind here, so the rebuilt columns are bound only when the grid itself asks
				// for data.
				this.pnlSelectProperties.Controls.Clear();
				CreateSelectPropertiesGrid();
				this.rmpImportWizard.SelectedIndex = this.rmpImportWizard.SelectedIndex - 1;
			}
		}

		private void btnNextImportResults_Click(object sender, System.EventArgs e)
		{
			// The options combos were rebuilt in Page_Init and got their posted selections back,
			// which SaveImportedData reads.
			SaveImportedData();

			this.lblDataImportInfo.Text = Server.HtmlEncode(Resources.GetString("ImportDataStep2.lblDataImportInfo.Text"));
			ShowImportResult();

			this.rmpImportWizard.SelectedIndex = this.rmpImportWizard.SelectedIndex + 1;
			ClearDataImportSession();
		}

		/// <summary>
		/// Get datasource from session and assign it to grid
		/// </summary>
		private void rgrSelectProperties_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
		{
			// The full uploaded data, not the trimmed copy, so all rows can be rechecked.
			if (Data2Import != null)
				rgrSelectProperties.DataSource = Data2Import;
		}

		/// <summary>
		/// Get datasource from session and assign it to grid
		/// </summary>
		private void rgrSelectOptions_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
		{
			// The trimmed copy, so options grid rows match SelectedRows after the removals.
			if (Selected2Import != null)
				rgrSelectOptions.DataSource = Selected2Import;
		}
		#endregion event handlers

		#region properties
		/// <summary>
		/// The uploaded file as read, kept in session under Global.ImportDataKey; null means no
		/// file is loaded.
		/// </summary>
		private DataSet Data2Import
		{
			get
			{
				return Session[Global.ImportDataKey] as DataSet;
			}
			set
			{
				Session[Global.ImportDataKey] = value;
			}
		}

		/// <summary>
		/// Checked rows and mapped columns only, set by btnNextSelectOptions_Click.
		/// </summary>
		private DataSet Selected2Import
		{
			get
			{
				return Session["Selected2Import"] as DataSet;
			}
			set
			{
				Session["Selected2Import"] = value;
			}
		}

		/// <summary>
		/// Created empty on first read, so callers never get null; entries are "True" or "False".
		/// </summary>
		private System.Collections.Specialized.StringCollection SelectedRows
		{
			get
			{
				if (Session["SelectedRows"] == null)
					Session["SelectedRows"] = new System.Collections.Specialized.StringCollection();
				return Session["SelectedRows"] as System.Collections.Specialized.StringCollection;
			}
			set
			{
				Session["SelectedRows"] = value;
			}
		}

		/// <summary>
		/// Created empty on first read; holds one property key per data column, "" for unmapped
		/// ones until removed.
		/// </summary>
		private System.Collections.Specialized.StringCollection SelectedColumns
		{
			get
			{
				if (Session["SelectedColumns"] == null)
					Session["SelectedColumns"] = new System.Collections.Specialized.StringCollection();
				return Session["SelectedColumns"] as System.Collections.Specialized.StringCollection;
			}
			set
			{
				Session["SelectedColumns"] = value;
			}
		}

		/// <summary>
		/// Built for the current user the first time it is needed in a request.
		/// </summary>
		private CRMMetaDataManager MetaDataManager
		{
			get
			{
				if (this._metaDataManager == null)
					this._metaDataManager = new CRMMetaDataManager(CRMUser);
				return this._metaDataManager;
			}
		}

		/// <summary>
		/// The page's User is cast directly, so the authenticated principal must implement
		/// ICRMUser.
		/// </summary>
		private ICRMUser CRMUser
		{
			get
			{
				if (_user == null)
					_user = (ICRMUser)this.User;
				return _user;
			}
		}

		/// <summary>
		/// Type of Business Object that are considered editable.
		/// </summary>
		protected override Type BOType
		{
			// After a new request _boType is empty, so the type is rebuilt from the
			// assembly-qualified name in session, ignoring case and giving null if it cannot be
			// found.
			get
			{
        if (_boType == null)
          _boType = Type.GetType((string)Session["qualifiedName"], false, true);
				return _boType;
			}
			// Storing the assembly-qualified name lets later requests rebuild the exact type; null
			// is refused with ArgumentNullException.
			set
			{
				_boType = value;
				if (_boType == null)
					throw (new ArgumentNullException("BOType"));
				Session["qualifiedName"] = _boType.AssemblyQualifiedName;
			}
		}

    /// <summary>
    /// Read by pwUpload_PreRender; only btnBackUpload_Click sets it.
    /// </summary>
    private bool EnableControls
    {
        get
        {
        if (_enable.Equals(null))
            _enable = false;        
        return _enable;
        }
        set
        {
        _enable = value;
        }
    }
		#endregion properties

		#region Web Form Designer generated code
		/// <summary>
		/// The page events are wired here so Page_Init runs during base.OnInit.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pwUpload.PreRender += new System.EventHandler(this.pwUpload_PreRender);
			this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
			this.vldCSVFileType.ServerValidate += new ServerValidateEventHandler(this.vldCSVFileType_ServerValidate);
			this.btnNextSelectProperties.Click += new System.EventHandler(this.btnNextSelectProperties_Click);
			this.btnBackUpload.Click += new System.EventHandler(this.btnBackUpload_Click);
			this.btnNextSelectOptions.Click += new System.EventHandler(this.btnNextSelectOptions_Click);
			this.btnBackSelectProperties.Click += new System.EventHandler(this.btnBackSelectProperties_Click);
			this.btnNextImportResults.Click += new System.EventHandler(this.btnNextImportResults_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.Page_Init);
		}
		#endregion Web Form Designer generated code

		#region budgy templates
		#region Properties

		#region PropertiesGridSelectHeaderTemplate
		/// <summary>
		/// Header cell of the checkbox column; its client script ClickAll acts on every row
		/// checkbox.
		/// </summary>
		private class PropertiesGridSelectHeaderTemplate : System.Web.UI.ITemplate
		{
			protected System.Web.UI.WebControls.CheckBox chkHeader;
			protected System.Web.UI.WebControls.PlaceHolder pHolder;

			public PropertiesGridSelectHeaderTemplate()
			{
			}

			public void InstantiateIn(System.Web.UI.Control container)
			{
				#region creates controls
				chkHeader = new System.Web.UI.WebControls.CheckBox();
				chkHeader.ID = "chkHeader";
				// Mouse events
				chkHeader.Attributes.Add("OnClick", "ClickAll(this);");

				// Containing a control in a placeholder
				// because if we want to create a control dynamically
				// this control must be created on every load
				// the simplest way is to create a placeholder and put a control inside
				pHolder = new System.Web.UI.WebControls.PlaceHolder();
				pHolder.ID = "pHolder_chkHeader";
				pHolder.Controls.Add(chkHeader);
				#endregion creates controls

				// Adding the controls
				container.Controls.Add(pHolder);
				(container as Telerik.WebControls.GridTableHeaderCell).Width = Unit.Pixel(20);
			}
		}
		#endregion PropertiesGridSelectHeaderTemplate

		#region PropertiesGridSelectItemTemplatej
		/// <summary>
		/// Per-row checkbox; the placeholder id "pHolder_chkItem" is what GetSelectedRows searches
		/// for.
		/// </summary>
		private class PropertiesGridSelectItemTemplate : System.Web.UI.ITemplate
		{
			protected System.Web.UI.WebControls.CheckBox chkItem;
			protected System.Web.UI.WebControls.PlaceHolder pHolder;

			public PropertiesGridSelectItemTemplate()
			{
			}

			public void InstantiateIn(System.Web.UI.Control container)
			{
				#region creates controls
				chkItem = new System.Web.UI.WebControls.CheckBox();
				chkItem.ID = "chkItem";
				chkItem.Attributes.Add("OnClick", "ClickOne(this);");

				// Containing a control in a placeholder
				// because if we want to create a control dynamically
				// this control must be created on every load
				// the simplest way is to create a placeholder and put a control inside
				pHolder = new System.Web.UI.WebControls.PlaceHolder();
				pHolder.ID = "pHolder_chkItem";
				pHolder.Controls.Add(chkItem);
				#endregion creates controls

				// Adding the controls
				container.Controls.Add(pHolder);
				(container as Telerik.WebControls.GridTableCell).Width = Unit.Pixel(20);
				(container as Telerik.WebControls.GridTableCell).HorizontalAlign = HorizontalAlign.Center;				
			}
		}
		#endregion PropertiesGridSelectItemTemplate

		#region PropertiesGridContentHeaderTemplate
		/// <summary>
		/// Header cell of mapping column colIdx: a combo listing the writable, non-collection
		/// properties, whose id GetSelectedColumns looks up.
		/// </summary>
		private class PropertiesGridContentHeaderTemplate : System.Web.UI.ITemplate
		{
			private int _colIdx;
			private CRMPropertyCollection _properties;

			protected Telerik.WebControls.RadComboBox rcbProps;
			protected System.Web.UI.WebControls.PlaceHolder pHolder;

			public PropertiesGridContentHeaderTemplate(int colIdx, CRMPropertyCollection properties)
			{
				if (colIdx < 0)
					throw new ArgumentException("colIdx");
				if (properties == null)
					throw new System.Data.NoNullAllowedException("properties");
				_colIdx = colIdx;
				_properties = properties;
			}

			public void InstantiateIn(System.Web.UI.Control container)
			{
				if (container == null)
					throw new ArgumentNullException("container");

				#region creates controls
				rcbProps = new Telerik.WebControls.RadComboBox();
				// "ddlProps_" plus the 1-based column index is the id GetSelectedColumns reads.
				rcbProps.ID = "ddlProps_" + _colIdx;
				rcbProps.AutoPostBack = false;
				rcbProps.EnableViewState = true;
				// The blank first item means the column is not imported; it becomes "" in
				// SelectedColumns.
				rcbProps.Items.Add(new Telerik.WebControls.RadComboBoxItem("", ""));
				#region Sort alphabetically
				// If we sort items programaticly we have issue with setting selected value after items are sorted.
				//  So we have to sort them in another Array and at the end we create item.
				System.Collections.ArrayList props = new System.Collections.ArrayList();
				System.Collections.ArrayList refs = new System.Collections.ArrayList();
				// Read-only and collection properties are left out because the import cannot set
				// them.
				foreach (CRMProperty crmProp in _properties)
				{
					if ((!crmProp.IsReadOnly) && (!crmProp.IsCollection))
						props.Add(crmProp);
					if ((crmProp.IsReference) && (!crmProp.IsReadOnly) && (!crmProp.IsCollection))
						refs.Add(crmProp.Key);
				}

				string[] displayName = new string[props.Count];
				string[] displayValue = new string[props.Count];
				for (int i = 0; i < props.Count; i++)
				{
					displayName.SetValue((props[i] as CRMProperty).DisplayName, i);
					displayValue.SetValue((props[i] as CRMProperty).Key, i);
				}
				// Sorts the keys in step with the display names, so each item keeps its own key;
				// names ["Phone", "City"] with keys ["p", "c"] become ["City", "Phone"] and ["c",
				// "p"].
				Array.Sort(displayName, displayValue);

				for (int i = 0; i < props.Count; i++)
					rcbProps.Items.Add(new Telerik.WebControls.RadComboBoxItem(displayName[i], displayValue[i]));
				// Set height dinamicaly.
				if (rcbProps.Items.Count > 10)
					rcbProps.Height = Unit.Pixel(150);
				#endregion Sort alphabetically
				// Containing a control in a placeholder
				// because if we want to create a control dynamically
				// this control must be created on every load
				// the simplest way is to create a placeholder and put a control inside
				pHolder = new System.Web.UI.WebControls.PlaceHolder();
				// This id repeats in each row's placeholder but stays unique because the header
				// and data items are separate naming containers.
				pHolder.ID = "pHolder_" + _colIdx;
				pHolder.Controls.Add(rcbProps);
				#endregion creates controls

				// Adding the controls
				container.Controls.Add(pHolder);
				(container as Telerik.WebControls.GridTableHeaderCell).Width = Unit.Pixel(200);
				(container as Telerik.WebControls.GridTableHeaderCell).HorizontalAlign = HorizontalAlign.Left;
			}
		}
		#endregion PropertiesGridContentHeaderTemplate

		#region PropertiesGridContentItemTemplatej
		/// <summary>
		/// Data cell of mapping column colIdx: a label showing a shortened, HTML-encoded preview of
		/// the uploaded value.
		/// </summary>
		private class PropertiesGridContentItemTemplate : System.Web.UI.ITemplate
		{
			private const int CONTENT_MAX_LENGTH = 15;
			private int _colIdx;
			private int _colCount;

			protected System.Web.UI.WebControls.Label lblContent;
			protected System.Web.UI.WebControls.PlaceHolder pHolder;

			/// <summary>
			/// colIdx is 1-based like the header, because of the checkbox column in front.
			/// </summary>
			public PropertiesGridContentItemTemplate(int colIdx, int colCount)
			{
				if (colIdx < 0)
					throw new ArgumentException("colIdx");
				if (colCount < 0)
					throw new ArgumentException("colCount");
				_colIdx = colIdx;
				_colCount = colCount;
			}

			public void InstantiateIn(System.Web.UI.Control container)
			{
				if (container == null)
					throw new ArgumentNullException("container");

				#region creates controls
				lblContent = new System.Web.UI.WebControls.Label();
				lblContent.ID = "lblContent_" + _colIdx;
				lblContent.Text = string.Empty;
				lblContent.DataBinding += new System.EventHandler(this.lblContent_DataBinding);

				// Containing a control in a placeholder
				// because if we want to create a control dynamically
				// this control must be created on every load
				// the simplest way is to create a placeholder and put a control inside
				pHolder = new System.Web.UI.WebControls.PlaceHolder();
				pHolder.ID = "pHolder_" + _colIdx;
				pHolder.Controls.Add(lblContent);
				#endregion creates controls

				// Adding the controls
				container.Controls.Add(pHolder);
				(container as Telerik.WebControls.GridTableCell).Width = Unit.Pixel(200);
			}

			//DataBindings
			public void lblContent_DataBinding(Object sender, EventArgs e)
			{
				Label label = (Label)sender;
				// The label's naming container is the grid row, whose DataItem is the bound
				// DataRowView.
				GridDataItem item = (GridDataItem)label.NamingContainer;

				System.Data.DataRowView dataRow = item.DataItem as System.Data.DataRowView;
				// The 1-based column index is shifted back by one to read the table; DBNull cells
				// stay empty.
				if ((dataRow != null) && ((dataRow.Row.ItemArray.Length >= _colIdx - 1)) && (dataRow[_colIdx - 1] != DBNull.Value))
				{
					string text2show = Convert.ToString(dataRow[_colIdx - 1]);
					// Values longer than 15 characters are cut and marked; "International
					// Business" (22 characters) shows as "International B" followed by an italic
					// "[...]". Encoding runs before the markup is added, so only the tags stay
					// raw.
					if (text2show.Length > CONTENT_MAX_LENGTH)
						text2show = String.Format("{0} <i>[...]</i>", HttpUtility.HtmlEncode(text2show.Substring(0, CONTENT_MAX_LENGTH)));
					else
						text2show = HttpUtility.HtmlEncode(text2show);
          label.Text = string.Format("<nobr>{0}</nobr>", text2show);         
					// The tooltip keeps the full value.
					label.ToolTip = Convert.ToString(dataRow[_colIdx - 1]);
				}
			}
		}
		#endregion PropertiesGridContentItemTemplate

    #endregion Properties

    #region Options

    #region OptionsGridContentHeaderTemplate
    /// <summary>
    /// Header cell of the options grid showing the display name of the property mapped to that
    /// column; an empty name is refused.
    /// </summary>
    private class OptionsGridContentHeaderTemplate : System.Web.UI.ITemplate
    {
        private int _colIdx;
        private int _colCount;
        private string _propertyName;

        protected System.Web.UI.WebControls.Label lblHeader;
        protected System.Web.UI.WebControls.PlaceHolder pHolder;

        public OptionsGridContentHeaderTemplate(int colIdx, int colCount, string propertyName)
        {
            if (colIdx < 0)
                throw new ArgumentException("colIdx");
            if (colCount < 0)
                throw new ArgumentException("colCount");
            if ((propertyName == null) || (propertyName == string.Empty))
                throw new ArgumentException("propertyName");
            _colIdx = colIdx;
            _colCount = colCount;
            _propertyName = propertyName;
        }

        public void InstantiateIn(System.Web.UI.Control container)
        {
            #region creates controls
            lblHeader = new System.Web.UI.WebControls.Label();
            lblHeader.ID = "lblHeader_" + _colIdx;
            lblHeader.Text = _propertyName;

            // Containing a control in a placeholder
            // because if we want to create a control dynamically
            // this control must be created on every load
            // the simplest way is to create a placeholder and put a control inside
            pHolder = new System.Web.UI.WebControls.PlaceHolder();
            pHolder.ID = "pHolder_" + _colIdx;
            pHolder.Controls.Add(lblHeader);
            #endregion creates controls

            // Adding the controls
            container.Controls.Add(pHolder);
            (container as Telerik.WebControls.GridTableHeaderCell).Width = Unit.Pixel(200);
            (container as Telerik.WebControls.GridTableHeaderCell).HorizontalAlign = HorizontalAlign.Left;
        }
    }
    #endregion OptionsGridContentHeaderTemplate

		#region OptionsGridContentItemTemplatej
		/// <summary>
		/// Data cell of the options grid; for a reference property it offers choices for the
		/// related object, otherwise it shows the value like the properties grid.
		/// </summary>
		private class OptionsGridContentItemTemplate : System.Web.UI.ITemplate
		{
			private const int CONTENT_MAX_LENGTH = 15;
			private int _colIdx;
			private int _colCount;
			private CRMProperty _property;
			private ICRMUser _user;

			protected System.Web.UI.WebControls.Label lblContent;
			protected Telerik.WebControls.RadComboBox rcbContent;
			protected System.Web.UI.WebControls.PlaceHolder pHolder;

			public OptionsGridContentItemTemplate(int colIdx, int colCount, CRMProperty property, ICRMUser user)
			{
				if (colIdx < 0)
					throw new ArgumentException("colIdx");
				if (colCount < 0)
					throw new ArgumentException("colCount");
				if (property == null)
					throw new ArgumentNullException("property");
				if (user == null)
					throw new ArgumentNullException("user");
				_colIdx = colIdx;
				_colCount = colCount;
				_property = property;
				_user = user;
			}

			public void InstantiateIn(System.Web.UI.Control container)
			{
				if (container == null)
					throw new ArgumentNullException("container");

				#region creates controls
				// Containing a control in a placeholder
				// because if we want to create a control dynamically
				// this control must be created on every load
				// the simplest way is to create a placeholder and put a control inside
				pHolder = new System.Web.UI.WebControls.PlaceHolder();
				pHolder.ID = "pHolder_" + _colIdx;

				// Only reference cells get a combo; SaveImportedData reads a choice only from
				// these cells.
				if (_property.IsReference)
				{
					rcbContent = new Telerik.WebControls.RadComboBox();
					rcbContent.ID = "rcbContent_" + _colIdx;
					rcbContent.AutoPostBack = false;
					rcbContent.EnableViewState = true;
					rcbContent.DataBinding += new System.EventHandler(this.rcbContent_DataBinding);
					pHolder.Controls.Add(rcbContent);
				}
				else
				{
					lblContent = new System.Web.UI.WebControls.Label();
					lblContent.ID = "lblContent_" + _colIdx;
					lblContent.Text = string.Empty;
					lblContent.DataBinding += new System.EventHandler(this.lblContent_DataBinding);
					pHolder.Controls.Add(lblContent);
				}

				#endregion creates controls

				// Adding the controls
				container.Controls.Add(pHolder);
				(container as Telerik.WebControls.GridTableCell).Width = Unit.Pixel(200);
			}


			//DataBindings
			public void rcbContent_DataBinding(Object sender, EventArgs e)
			{
				Telerik.WebControls.RadComboBox radCombo = (Telerik.WebControls.RadComboBox)sender;
				GridDataItem item = (GridDataItem)radCombo.NamingContainer;

				System.Data.DataRowView dataRow = item.DataItem as System.Data.DataRowView;
				// colIdx is 0-based here, since Selected2Import has no checkbox column.
				if ((dataRow != null) && ((dataRow.Row.ItemArray.Length >= _colIdx)) && (dataRow[_colIdx] != DBNull.Value))
				{
					// The "typeOf" facet names the type to search; if it cannot be resolved no
					// options are added.
					CRMAppliedFacet facet = _property.AppliedFacets["typeOf"];
					Type type2Search = Type.GetType(facet.AppliedValue.ToCRMString(), false, true);
					if (type2Search != null)
					{
						Report findCondition = new Report(_user);
						string value2Search = Convert.ToString(dataRow[_colIdx]);
						if ((value2Search != null) && (value2Search.Trim().Length > 0))
						{
							UserViewCreator.CreateSearchView(type2Search, value2Search, findCondition);
							// Searches the referenced type for the cell text; no match gives one
							// CREATE option, and each match gives REACTIVATE when deleted or USE
							// otherwise, keyed by UniqueID in the format SaveImportedData splits
							// on "_".
							System.Collections.ICollection boCollection = BusinessObject.Find(_user, type2Search, findCondition.FindXml(), true);
							// Add options
							if (boCollection.Count == 0)
								radCombo.Items.Add(new Telerik.WebControls.RadComboBoxItem(
									"Create [" + value2Search + "]",
									"CREATE_" + value2Search));
							else
								foreach (BusinessObject bo in boCollection)
                  if (bo.IsDeleted)
										radCombo.Items.Add(new Telerik.WebControls.RadComboBoxItem(
											"Reactivate [" + bo.DisplayName + "]",
											"REACTIVATE_" + bo.UniqueID));
									else
										radCombo.Items.Add(new Telerik.WebControls.RadComboBoxItem(
											"Use [" + bo.DisplayName + "]",
										  "USE_" + bo.UniqueID));
							// "NONE" comes after the other options so the user can always leave
							// the reference unset.
							radCombo.Items.Add(new Telerik.WebControls.RadComboBoxItem("Do nothing", "NONE"));
						}
					}
				}
				else
					radCombo.Items.Add(new Telerik.WebControls.RadComboBoxItem("Do nothing", "NONE"));
			}

			/// <summary>
			/// Non-reference cells use the same preview as the properties grid, but with the
			/// 0-based index.
			/// </summary>
			public void lblContent_DataBinding(Object sender, EventArgs e)
			{
				Label label = (Label)sender;
				GridDataItem item = (GridDataItem)label.NamingContainer;

				System.Data.DataRowView dataRow = item.DataItem as System.Data.DataRowView;
				// Empty or DBNull cells leave the label blank.
				if ((dataRow != null) && ((dataRow.Row.ItemArray.Length >= _colIdx)) && (dataRow[_colIdx] != DBNull.Value))
				{
					string text2show = Convert.ToString(dataRow[_colIdx]);
					if (text2show.Length > CONTENT_MAX_LENGTH)
						text2show = String.Format("{0} <i>[...]</i>", HttpUtility.HtmlEncode(text2show.Substring(0, CONTENT_MAX_LENGTH)));
					else
						text2show = HttpUtility.HtmlEncode(text2show);
					label.Text = string.Format("<nobr>{0}</nobr>", text2show);
					label.ToolTip = Convert.ToString(dataRow[_colIdx]);
				}
			}
		}
		#endregion OptionsGridContentItemTemplate

    #endregion Options
		#endregion budgy templates
	}
}
