/*
 * Renders a read-only view of the business object kept in session state into a placeholder,
 * following a page layout fetched for the current user and the object's type. InitializeContent is
 * the entry point. It checks access, fills the header image and labels, then walks the layout
 * groups. Ordinary groups go to RenderGroup, and related-list groups go to
 * RenderRelatedListsGroup, which is skipped in print preview. RenderGroup builds a label/value
 * grid and, for the first group, a header with action buttons wired to the control's public
 * events. Each grid cell passes through RenderLayoutCell to RenderProperty or RenderItem, then
 * RenderControl and RenderStandardProperty, which formats the value by property kind.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using Telerik.WebControls;

using mivilio.CRM.UO;
using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Web.ServerControls;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web.UserControls {
	/// <summary>
	/// Carries a report to event handlers; the report is set once in the constructor and exposed
	/// read-only.
	/// </summary>
	public class ReportEventArgs : EventArgs {
		public ReportEventArgs(mivilio.CRM.Data.View.Report report) {
			_report = report;
		}

		public mivilio.CRM.Data.View.Report Report {
			get { return _report; }
		}

		protected mivilio.CRM.Data.View.Report _report;
	}


	/// <summary>
	/// The protected control fields are never assigned in this class, yet InitializeContent
	/// dereferences them, so they must be populated before it is called.
	/// </summary>
	public class ViewBOControl : System.Web.UI.UserControl {
		protected System.Web.UI.WebControls.Label _lblViewBO;
		protected System.Web.UI.WebControls.Label _lblBOName;
		protected System.Web.UI.WebControls.Image _imgBO;
		protected System.Web.UI.WebControls.PlaceHolder _plhBO;

		// Event handlers
		public event EventHandler DeleteBO;
		/// <summary>
		/// RenderGroup adds these delegates directly to the buttons' Click events, which copies the
		/// subscriber list at that moment; subscribers attached after the header is built are not
		/// called.
		/// </summary>
		public event EventHandler EditBO;
		public event EventHandler CloneBO;
		public event EventHandler ConvertLead;
		public ReloadBO ReloadBOFunc;
		/// <summary>
		/// Forwarded to each related list control in RenderRelatedListsGroup, with the same
		/// snapshot rule as the button events.
		/// </summary>
		public event CRMWebGridDeleteIDs DeleteTypedBOs;

		/// <summary>
		/// Attached to Init by InitializeComponent and empty, so all content building happens in
		/// InitializeContent.
		/// </summary>
		private void ViewBOControl_Init(object sender, EventArgs e) {

		}

		/// <summary> 
		///		BusinessObject display in the control.
		/// </summary>
		public BusinessObject BusinessObject {
			// Kept in session under one fixed key, so it survives postbacks and is shared by every
			// instance of this control in the same session; the as cast gives null when the slot
			// is empty or holds another type.
			get { return Session["VIEW_BUSINESSOBJECT"] as BusinessObject; }
			set { 
				// Null is rejected, so the getter returns null only when nothing suitable was ever
				// stored.
				if (value == null) throw new ArgumentNullException(); 
				Session["VIEW_BUSINESSOBJECT"] = value;
			}
		}
		// Display mode.
		public ViewBODisplayMode DisplayMode {
			// A missing view state entry means Normal; view state keeps the mode across postbacks
			// of this control.
			get { return ViewState["DisplayMode"] == null ? ViewBODisplayMode.Normal : (ViewBODisplayMode)ViewState["DisplayMode"]; }
			set { ViewState["DisplayMode"] = value; }
		}

		private CRMWebResourceManager Resources {
			// Application-wide resource manager; the as cast yields null if the slot is empty or
			// holds another type.
			get { return Application["ResourceManager"] as CRMWebResourceManager; }
		}
		
		protected ICRMUser User {
			get {
				if (_user == null)
					_user = (ICRMUser)((alsaLixPage)this.Page).User;
				return _user;
			}
		}

		protected CRMMetaDataManager MetaDataManager {
			get {
				// Created on first use for the current user and then reused by every property
				// lookup in the render.
				if (_mdManager == null) _mdManager = new CRMMetaDataManager(User);
				return _mdManager;
			}
		}


		public void InitializeContent() {
			// Returns before clearing, so the placeholder keeps whatever it already holds.
			if (BusinessObject == null) return;

			// Clearing first lets the method run more than once per request without duplicating
			// groups.
			_plhBO.Controls.Clear();

			// Verify access to this BO
			UserActions.CheckCanAccess((ICRMUser)((alsaLixPage)this.Page).User, BusinessObject.GetType().Name);

			_imgBO.ImageUrl = CommonFunctions.getBOImageBig(BusinessObject.GetType());
			// The resource key is built from the runtime type name; a Lead gives
			// "AddEditBOPage.Lead._lblViewBO.Text".
			_lblViewBO.Text = Resources.GetString(string.Format("AddEditBOPage.{0}._lblViewBO.Text", BusinessObject.GetType().Name));
			// Encoded because Label.Text is written to the page unencoded.
			_lblBOName.Text = Server.HtmlEncode(BusinessObject.DisplayName);
	
			// A null layout leaves only the header image and labels filled.
			PageLayout layout = PageLayout.GetLayout((ICRMUser)((alsaLixPage)this.Page).User, BusinessObject.GetType(), PageLayoutType.View);

			if (layout != null) {
				// Display groups
				bool isFirstGroup = true;
				// The flag is true only for the first group in layout order, even when that group
				// is a related-lists group or is skipped in print preview, so in those cases no
				// group gets the action buttons.
				foreach (LayoutGroup group in layout.Groups) {
					// Related-lists groups are left out entirely in print preview.
					if (!group.IsRelatedListsGroup)
						RenderGroup(_plhBO, group, BusinessObject, isFirstGroup);
					else if (DisplayMode != ViewBODisplayMode.PrintPreview)
						RenderRelatedListsGroup(_plhBO, group, BusinessObject, isFirstGroup);

					isFirstGroup = false;
				}
			}
		}


		/// <summary>
		/// The grid rows are appended first, then the separator and header are inserted at index 0,
		/// header last. With grid rows R1..Rn the table ends as header, separator, R1..Rn,
		/// separator.
		/// </summary>
		private void RenderGroup(System.Web.UI.Control ctrl, LayoutGroup group, BusinessObject bo,bool isFirstGroup) {
			// Table of contents
			System.Web.UI.WebControls.Table tbl = new System.Web.UI.WebControls.Table();
			tbl.Width = Unit.Percentage(100); 
			ctrl.Controls.Add(tbl);

			// Create layout columns
			int totalCols = group.Columns.Count;			
			// With zero layout columns only the header and the two separators are produced.
			if (totalCols > 0) {
			// Iterating throug rows
				int totalRows = group.Columns[0].ColumnItems.Count;
				// The row count comes from the first column, and every column is indexed with the
				// same i, so each column needs at least as many items as the first.
				for (int i = 0; i < totalRows; i++) {
					// Each row has 2 (at least) cells/controls:
					// 1. Label
					// 2. Control
					// 3. Label
					// 4. Control (...)

					System.Web.UI.WebControls.TableRow tr = new System.Web.UI.WebControls.TableRow();
					tbl.Rows.Add(tr);
					// Each layout column adds a label cell and a value cell, so two columns give
					// four cells per row.
					for (int j = 0; j < totalCols; j++) {

						System.Web.UI.WebControls.TableCell tdLabel = new System.Web.UI.WebControls.TableCell();
						tdLabel.CssClass = "fieldLabel";
						tdLabel.VerticalAlign = VerticalAlign.Middle;
						tdLabel.Wrap = false;
						tdLabel.Width = Unit.Percentage(20);
						tr.Cells.Add(tdLabel);

						System.Web.UI.WebControls.TableCell tdControl = new System.Web.UI.WebControls.TableCell();
						tdControl.CssClass = "dataField";
						// Widths sum to a full row: one column gives 20+80, two columns give
						// 20+30+20+30.
						tdControl.Width = Unit.Percentage(totalCols == 1 ? 80 : 30);
						tr.Cells.Add(tdControl);

						RenderLayoutCell(tdLabel, tdControl, group.Columns[j].ColumnItems[i], bo);
					}
				}
			}

			// Spacer
			System.Web.UI.WebControls.TableRow trSpacer = new System.Web.UI.WebControls.TableRow();
			System.Web.UI.WebControls.TableCell tdSpacer = new System.Web.UI.WebControls.TableCell();
			tdSpacer.CssClass = "sectionSeparator";
			// Spans the 2 cells of a single-column layout or the 4 cells of a two-column layout.
			tdSpacer.ColumnSpan = totalCols == 1 ? 2 : 4;
			trSpacer.Cells.Add(tdSpacer);
			tbl.Rows.AddAt(0, trSpacer);

			// Spacer
			System.Web.UI.WebControls.TableRow trSpacer2 = new System.Web.UI.WebControls.TableRow();
			tdSpacer = new System.Web.UI.WebControls.TableCell();
			tdSpacer.CssClass = "sectionSeparator";
			tdSpacer.ColumnSpan = totalCols == 1 ? 2 : 4;
			trSpacer2.Cells.Add(tdSpacer);
			// Closing separator after the last grid row.
			tbl.Rows.Add(trSpacer2);

			// Group header
			System.Web.UI.WebControls.TableRow trGroupHdr = new System.Web.UI.WebControls.TableRow();
			trGroupHdr.CssClass = "mainAreaSectionHeader";
			tdSpacer = new System.Web.UI.WebControls.TableCell();
			tdSpacer.ColumnSpan = totalCols == 1 ? 2 : 4;

			// Group label 
			tdSpacer.Controls.Add(new System.Web.UI.LiteralControl("<nobr>&nbsp;&nbsp;"));
			// Encoded title; the nobr opened above and closed after the buttons keeps the title
			// and buttons on one line.
			tdSpacer.Controls.Add(new System.Web.UI.LiteralControl(Server.HtmlEncode(group.Title)));

			// IF IT'S FIRST GROUP TO BE RENDERED HERE WILL BE CONTROLS DISPLAYED TO CHANGE OR DELETE OBJECT, ETC.
			if (isFirstGroup && DisplayMode != ViewBODisplayMode.PrintPreview) {
				tdSpacer.Controls.Add(new System.Web.UI.LiteralControl("&nbsp;&nbsp;"));

				// EDIT OBJECT?
				if (UserActions.CanEdit((ICRMUser)((alsaLixPage)this.Page).User, bo)) {
					System.Web.UI.WebControls.Button _btnEdit = new System.Web.UI.WebControls.Button();
					tdSpacer.Controls.Add(_btnEdit);
					_btnEdit.ID = "_btnEdit";
					_btnEdit.CssClass = "button";
					_btnEdit.Text =((alsaLixPage)this.Page).Resources.GetString("Button._btnEdit.Text");
					// The fixed ID matters because ASP.NET routes a postback click only to a
					// dynamically created button rebuilt with the same ID in that request.
					_btnEdit.Click += EditBO;

					tdSpacer.Controls.Add(new System.Web.UI.LiteralControl("&nbsp;&nbsp;"));
				}

				// DELETE OBJECT ?
				if (UserActions.CanDelete((ICRMUser)((alsaLixPage)this.Page).User, bo)) {
					System.Web.UI.WebControls.Button _btnDelete = new System.Web.UI.WebControls.Button();
					tdSpacer.Controls.Add(_btnDelete);
					_btnDelete.ID = "_btnDelete";
					_btnDelete.CssClass = "button";
					// The display name is escaped by JsStringEncode, inserted into the localized
					// confirmation text, and that text is placed verbatim as the argument to
					// window.confirm; cancelling returns false and stops the postback.
					string onclientclickDeleteMessage = string.Format(((alsaLixPage)this.Page).Resources.GetString("DeleteButton.Confirm"), JsStringEncode(bo.DisplayName));
					_btnDelete.Attributes.Add("onclick", "return window.confirm(" + onclientclickDeleteMessage + ")");
					_btnDelete.Text  = ((alsaLixPage)this.Page).Resources.GetString("Button._btnDelete.Text");
					_btnDelete.Click += DeleteBO;
					tdSpacer.Controls.Add(new System.Web.UI.LiteralControl("&nbsp;&nbsp;"));
				}

				// CLONE OBJECT?
				if (BusinessObject.GetType() != typeof(Account)) { // Account is not clonable
					System.Web.UI.WebControls.Button _btnClone = new System.Web.UI.WebControls.Button();
					tdSpacer.Controls.Add(_btnClone);
					_btnClone.ID = "_btnClone";
					_btnClone.CssClass = "button";
					_btnClone.Text = ((alsaLixPage)this.Page).Resources.GetString("Button._btnClone.Text");
					_btnClone.Click += CloneBO;
					tdSpacer.Controls.Add(new System.Web.UI.LiteralControl("&nbsp;&nbsp;"));
				}

				// CONVERT?
				if (BusinessObject.GetType() == typeof(Lead)) { // Only leads can be converted
					System.Web.UI.WebControls.Button _btnConvert = new System.Web.UI.WebControls.Button();
					tdSpacer.Controls.Add(_btnConvert);
					_btnConvert.ID = "_btnConvert";
					_btnConvert.CssClass = "button";
					_btnConvert.Text = ((alsaLixPage)this.Page).Resources.GetString("Button._btnConvert");
					_btnConvert.Click += ConvertLead;
					tdSpacer.Controls.Add(new System.Web.UI.LiteralControl("&nbsp;&nbsp;"));
				}

				// PRINT PREVIEW?
				System.Web.UI.WebControls.Button _btnPrintPreview = new System.Web.UI.WebControls.Button();
				tdSpacer.Controls.Add(_btnPrintPreview);
				_btnPrintPreview.ID = "_btnPrintPreview";
				_btnPrintPreview.CssClass = "button";
				_btnPrintPreview.Text = ((alsaLixPage)this.Page).Resources.GetString("Button._btnPrintPreview.Text");
				// Opens ppbo.aspx in the named RadWindow with type name and id in the query
				// string, e.g. a Lead with UniqueID 42 gives "ppbo.aspx?bot=Lead&id=42", and
				// returns false so no postback occurs.
				_btnPrintPreview.Attributes.Add("onclick", 
					string.Format("window.radopen('{0}?bot={1}&id={2}','boPrintPreviewWindow');return false;", 
					ResolveUrl("~/ppbo.aspx"), 
					bo.GetType().Name, 
					bo.UniqueID));

				// The window declared here carries the name the script targets; it is added only
				// when the page has a RadWindowManager with this ID.
				RadWindowManager rwm = this.Page.FindControl("_radWindowManager") as RadWindowManager;
				if (rwm != null) {
					RadWindow rw = new RadWindow();
					rw.ID = "boPrintPreviewWindow";
					rw.InitialBehavior = RadWindowBehaviorFlags.Pin;
					rw.Behavior = RadWindowBehaviorFlags.Close;
					rw.Modal = true;
					rw.Skin = "Default";
					rw.VisibleStatusbar = false;
					rw.Title = "Business Object Print Preview";
					rw.Height = Unit.Pixel(550);
					rw.Width = Unit.Pixel(850);
					rwm.Controls.Add(rw);
				}
				tdSpacer.Controls.Add(new System.Web.UI.LiteralControl("&nbsp;&nbsp;"));

			}
			// Closes the nobr whether or not any button was added.
			tdSpacer.Controls.Add(new System.Web.UI.LiteralControl("</nobr>"));

			trGroupHdr.Cells.Add(tdSpacer);
			// Inserted last at index 0 so it sits above the opening separator.
			tbl.Rows.AddAt(0, trGroupHdr);
		}

		/// <summary>
		/// Reads only the first layout column. Each LayoutProperty whose value is a collection
		/// becomes a row hosting a related list control; other items and non-collection values give
		/// rows with empty or no cells.
		/// </summary>
		private void RenderRelatedListsGroup(System.Web.UI.Control ctrl, LayoutGroup group, BusinessObject bo, bool isFirstGroup) {
			// Table of contents
			System.Web.UI.WebControls.Table tbl = new System.Web.UI.WebControls.Table();
			tbl.Width = Unit.Percentage(100);

			// Assume first column
			LayoutColumn layoutColumn = group.Columns[0];

			for(int i=0; i < layoutColumn.ColumnItems.Count; i++) {

				System.Web.UI.WebControls.TableRow tr = new System.Web.UI.WebControls.TableRow();
				// The as cast gives null for other item kinds, which still add an empty row below.
				LayoutProperty lp = layoutColumn.ColumnItems[i] as LayoutProperty;

				if (lp != null) {
					// Extract property
					CRMProperty crmProp = MetaDataManager.FindPropertyIncludingStatic(bo.GetType().FullName, lp.Name);
					// A missing property is logged and stops processing of the remaining items in
					// this group.
					if (crmProp == null) {
						_log.Error(string.Format("The property '{0}' doest not exist on {1}", lp.Name, bo.GetType().FullName));
						return;
					}
		
					// Property value
					object value = BusinessObject.InvokeProperty(bo, crmProp);

					System.Web.UI.WebControls.TableCell tdValue = new System.Web.UI.WebControls.TableCell();

					// Maps the collection's runtime type to the child business object type;
					// ActivitiesCollection maps to Task.
					if (value is System.Collections.ICollection) {
						Type childType = null;
						System.Collections.ICollection collection = value as System.Collections.ICollection;

						if (value is ContactsCollection) childType = typeof(Contact);
						else if (value is OpportunitiesCollection) childType = typeof(Opportunity);
						else if (value is CasesCollection) childType = typeof(mivilio.CRM.Data.Case);
						else if (value is NotesCollection) childType = typeof(mivilio.CRM.Data.Note);
						else if (value is DocumentsCollection) childType = typeof(mivilio.CRM.Data.Document);
						else if (value is ActivitiesCollection) childType = typeof(mivilio.CRM.Data.Task);
						else if (value is PriceListCollection) childType = typeof(mivilio.CRM.Data.PriceList);
						else if (value is ProductsCollection) childType = typeof(mivilio.CRM.Data.Product);
						if (value is OrdersCollection) childType = typeof(mivilio.CRM.Data.Order);
						
						// Verify access
						if (!UserActions.CanAccess(User, childType.Name)) {
							// Skips both adding the cell and adding the row, so an inaccessible
							// list leaves no blank row.
							continue;
						}
						
						// Upper-casing makes the match case-insensitive, so only the
						// open-activities list gets action controls.
						bool showActions = lp.Name.ToUpper() == "OPENACTIVITIES";

						ViewRelatedList rl = (ViewRelatedList)LoadControl("~/controls/vrlist.ascx");
						rl.Title = lp.Title;
						// Passes the child type, owner type and owner id so the list knows which
						// object it belongs to.
						rl.LoadData(childType, bo.GetType(), bo.UniqueID, collection, showActions);
						rl.DeleteTypedBOs += DeleteTypedBOs;
						tdValue.Controls.Add(rl);
					}

					tr.Cells.Add(tdValue);
				}
				tbl.Rows.Add(tr);
			}

			// The table is attached to the parent only after all rows are built.
			ctrl.Controls.Add(tbl);
		}

		/// <summary>
		/// Uses independent type tests, so a layout cell of any other kind leaves both cells empty;
		/// LayoutEmpty gets a non-breaking space so the label cell is not blank.
		/// </summary>
		private void RenderLayoutCell(System.Web.UI.WebControls.TableCell itemLabelCell, System.Web.UI.WebControls.TableCell itemControlCell, LayoutCell layoutCell, BusinessObject bo) {
			if (itemLabelCell == null) throw new ArgumentNullException("itemLabelCell");
			if (itemControlCell == null) throw new ArgumentNullException("itemControlCell");
			if (layoutCell == null) throw new ArgumentNullException("layoutCell");

			// Cell is empty?
			if (layoutCell is LayoutEmpty)
				itemLabelCell.Text = "&nbsp;";

			// Try to believe is a property...
			if (layoutCell is LayoutProperty)
				RenderProperty(itemLabelCell, itemControlCell, layoutCell as LayoutProperty, bo);

			// Try to believe is a item...
			if (layoutCell is LayoutItem)
				RenderItem(itemLabelCell, itemControlCell, layoutCell as LayoutItem, bo);
		}

		/// <summary>
		/// The label comes from the metadata DisplayName unless the layout supplies a non-empty
		/// Title, which overrides it. The value is then rendered by RenderControl, which looks the
		/// property up again.
		/// </summary>
		private void RenderProperty(System.Web.UI.WebControls.TableCell itemLabelCell, System.Web.UI.WebControls.TableCell itemControlCell, LayoutProperty layoutProperty, BusinessObject bo) {
			if (itemLabelCell == null) throw new ArgumentNullException("itemLabelCell");
			if (itemControlCell == null) throw new ArgumentNullException("itemControlCell");
			if (layoutProperty == null) throw new ArgumentNullException("layoutProperty");

			CRMProperty crmProperty = MetaDataManager.FindPropertyIncludingStatic(bo.GetType().FullName, layoutProperty.Name);
			// Logs and leaves both cells empty.
			if (crmProperty == null) {
				_log.Error(string.Format("The property '{0}' doest not exist on {1}", layoutProperty.Name, bo.GetType().FullName));
				return;
			}
		
			// Settings label
			string lblText = crmProperty.DisplayName;

			// Look if has a different display name
			if (layoutProperty.Title != null && layoutProperty.Title != string.Empty)
				lblText = layoutProperty.Title;
				
			// Encoded and framed, so a title of Phone becomes "&nbsp;Phone:&nbsp;".
			itemLabelCell.Text = string.Format("&nbsp;{0}:&nbsp;", Server.HtmlEncode(lblText));

			// Config rendering
			this.RenderControl(itemControlCell, layoutProperty, bo);
		}

		/// <summary>
		/// Renders several properties into one value cell under the item's own title; an empty
		/// title still yields "&amp;nbsp;:&amp;nbsp;". Most value kinds add ", " when the cell
		/// already has controls, so street then city render as "Main St, Springfield"; email and
		/// URL links add no separator.
		/// </summary>
		private void RenderItem(System.Web.UI.WebControls.TableCell itemLabelCell, System.Web.UI.WebControls.TableCell itemControlCell, LayoutItem layoutItem, BusinessObject bo) {
			if (itemLabelCell == null) throw new ArgumentNullException("itemLabelCell");
			if (itemControlCell == null) throw new ArgumentNullException("itemControlCell");
			if (layoutItem == null) throw new ArgumentNullException("layoutProperty");

			// Settings label
			string lblText = string.Empty;

			// Look if has a different display name
			if (layoutItem.Title != null && layoutItem.Title != string.Empty)
				lblText = layoutItem.Title;
				
			itemLabelCell.Text = string.Format("&nbsp;{0}:&nbsp;", Server.HtmlEncode(lblText));

			foreach (ColumnItem ci in layoutItem.Children) {
				if (ci is LayoutProperty) {
					LayoutProperty layoutProperty = ci as LayoutProperty;

					// Config rendering
					this.RenderControl(itemControlCell, layoutProperty, bo);
				}
			}

		}

		/// <summary>
		/// Resolves the property metadata, reads the value through BusinessObject.InvokeProperty,
		/// and passes both to RenderStandardProperty.
		/// </summary>
		private void RenderControl(System.Web.UI.WebControls.TableCell cell, LayoutProperty layoutProperty, BusinessObject bo) {
			if (cell == null) throw new ArgumentNullException("cell");
			if (layoutProperty == null) throw new ArgumentNullException("layoutProperty");
			if (bo == null) throw new ArgumentNullException("bo");

			CRMProperty crmProperty = MetaDataManager.FindPropertyIncludingStatic(bo.GetType().FullName, layoutProperty.Name);
			if (crmProperty == null) {
				_log.Error(string.Format("The property '{0}' doest not exist on {1}", layoutProperty.Name, bo.GetType().FullName));
				return;
			}

			object boPropValue = BusinessObject.InvokeProperty(bo, crmProperty);

			RenderStandardProperty(cell, crmProperty, bo, boPropValue);

		}

		/// <summary>
		/// The first matching kind wins, tested in the order email, URL, string, number, decimal,
		/// reference, date. Null values and MinValue numbers, decimals and dates are treated as
		/// unset and render nothing.
		/// </summary>
		private void RenderStandardProperty(System.Web.UI.WebControls.TableCell cell, CRMProperty crmProperty, BusinessObject bo, object propertyValue) {
			if (crmProperty.IsEmail) {
				// Null becomes empty, and whitespace-only values render nothing.
				if (propertyValue == null) propertyValue = string.Empty;

				if (propertyValue.ToString().Trim().Length > 0) {
					System.Web.UI.WebControls.HyperLink l = new System.Web.UI.WebControls.HyperLink();
					l.Text = Server.HtmlEncode(propertyValue.ToString());
					// The encoded address goes into a mailto link.
					l.NavigateUrl = "mailto:" + Server.HtmlEncode(propertyValue.ToString());

					cell.Controls.Add(l);
				}
			} 
			else if (crmProperty.IsUrl) {
				if (propertyValue == null) propertyValue = string.Empty;

				if (propertyValue.ToString().Trim().Length > 0) {
					System.Web.UI.WebControls.HyperLink l = new System.Web.UI.WebControls.HyperLink();
					l.Text = Server.HtmlEncode(propertyValue.ToString());
					l.Target = "_blank";

					string url = Server.HtmlEncode(propertyValue.ToString());

					if (!url.StartsWith("http")) url = "http://" + url;

					l.NavigateUrl = url;

					cell.Controls.Add(l);
				}
			}
			else if (crmProperty.IsString) {
				if (propertyValue == null) propertyValue = string.Empty;

				if (propertyValue.ToString().Trim().Length > 0) {
					// A separator is added only when an earlier property has already written into
					// this cell.
					if (cell.Controls.Count > 0) 
						cell.Controls.Add(new System.Web.UI.LiteralControl(",&nbsp;"));

					cell.Controls.Add(new System.Web.UI.LiteralControl(Server.HtmlEncode(propertyValue.ToString())));
				}
			} 
			else if (crmProperty.IsNumber) {
				// int.MinValue serves as the unset marker; a value of another numeric type fails
				// the is int test and renders nothing.
				if (propertyValue != null && propertyValue is int && (int)propertyValue > int.MinValue) {
					if (cell.Controls.Count > 0) 
						cell.Controls.Add(new System.Web.UI.LiteralControl(",&nbsp;"));

					cell.Controls.Add(new System.Web.UI.LiteralControl(Server.HtmlEncode(propertyValue.ToString())));
				}
			} 
			else if (crmProperty.IsDecimal) {
				if (propertyValue != null && propertyValue is decimal && (decimal)propertyValue > decimal.MinValue) {
					if (cell.Controls.Count > 0) 
						cell.Controls.Add(new System.Web.UI.LiteralControl(",&nbsp;"));

					cell.Controls.Add(new System.Web.UI.LiteralControl(Server.HtmlEncode(propertyValue.ToString())));
				}

			} 
			else if (crmProperty.IsReference && propertyValue != null) {
				// Reference to a BO. Link to BO
				if (propertyValue is BusinessObject) {
					// A reference value that is neither a BusinessObject nor an ICRMUser renders
					// nothing.
					if (cell.Controls.Count > 0) cell.Controls.Add(new System.Web.UI.LiteralControl(",&nbsp;"));

					BusinessObject refBo = propertyValue as BusinessObject;

					// Print preview shows plain text instead of a link.
					if (DisplayMode != ViewBODisplayMode.PrintPreview) {
						System.Web.UI.WebControls.HyperLink l = new System.Web.UI.WebControls.HyperLink();
						// Resolved against the application root, e.g. a Contact with UniqueID 7
						// gives vbo.aspx?bot=Contact&id=7.
						l.NavigateUrl = ResolveUrl(string.Format("~/vbo.aspx?bot={0}&id={1}", refBo.GetType().Name, refBo.UniqueID));
						l.Text = Server.HtmlEncode(refBo.DisplayName);

						cell.Controls.Add(l);
					} else {
						System.Web.UI.WebControls.Label lbl = new System.Web.UI.WebControls.Label();
						lbl.Text = Server.HtmlEncode(refBo.DisplayName);

						cell.Controls.Add(lbl);
					}
				} 
					// Reference to a user. Don't link to anything.
				else if (propertyValue is ICRMUser) {
					// Users are shown by name with no link.
					if (cell.Controls.Count > 0) cell.Controls.Add(new System.Web.UI.LiteralControl(",&nbsp;"));

					ICRMUser refUser = (ICRMUser)propertyValue;

					cell.Controls.Add(new System.Web.UI.LiteralControl(Server.HtmlEncode(refUser.Name)));
				}
			}
			else if (crmProperty.IsDateTime) {
				// DateTime.MinValue means unset; other dates use DateTime.ToString with the
				// current culture.
				if (propertyValue != null && propertyValue is DateTime && (DateTime)propertyValue > DateTime.MinValue) {
					if (cell.Controls.Count > 0) 
						cell.Controls.Add(new System.Web.UI.LiteralControl(",&nbsp;"));

					cell.Controls.Add(new System.Web.UI.LiteralControl(Server.HtmlEncode(propertyValue.ToString())));
				}
			} 
			else {
				// Any other kind is written as its encoded ToString text.
				if (propertyValue != null) {
					if (cell.Controls.Count > 0) 
						cell.Controls.Add(new System.Web.UI.LiteralControl(",&nbsp;"));

					cell.Controls.Add(new System.Web.UI.LiteralControl(Server.HtmlEncode(propertyValue.ToString())));
				}
			}
			
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches the handlers before base.OnInit raises Init, so
		/// ViewBOControl_Init runs during this call.
		/// </summary>
		protected override void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support .
		/// </summary>
		private void InitializeComponent() {    
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(ViewBOControl_Init);
		}
		#endregion

		private void Page_Load(object sender, EventArgs e) {
		}

		private static string JsStringEncode(string s) {
			if (s == null) return string.Empty;
			System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
			foreach (char c in s) {
				if (c == '\\' || c == '\'' || c == '"' || c == '<' || c == '>' || c == '&' || c < ' ' || c == '\u2028' || c == '\u2029')
					sb.AppendFormat("\\u{0:x4}", (int)c);
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// One logger for the class, keyed by its type.
		/// </summary>
		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Lazily filled caches for the metadata manager and user, held per control instance.
		/// </summary>
		private CRMMetaDataManager _mdManager;
		private ICRMUser _user;
		
	}
}
