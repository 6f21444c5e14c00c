/*
 * Renders the content of one grid template-column cell. The constructor resolves the column's
 * binding once: either a metadata property looked up from a "Type.Property" BindTo value, or a
 * column name with a display type and '|'-separated display flags. InstantiateIn creates a Label
 * for each cell and hooks its DataBinding to RenderPropertyValue. That method reads the row's data
 * item and sends business objects to RenderBindedBO or RenderActions, and DataRows to
 * RenderDataRow or the row-index action path. Each path adds literal, link or image controls to
 * the label stored by the most recent InstantiateIn call, so a cell must be bound right after it
 * is instantiated.
 */
using System;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Text.RegularExpressions;
using System.Text;

using Telerik.WebControls;

using log4net;

using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web;
using System.Web;

namespace mivilio.CRM.Web.ServerControls
{
	/// <summary>
	/// Template that renders the content of a grid column cell.
	/// </summary>
	public class CRMWebGridColumnItem : ITemplate
	{
		/// <summary>
		/// The log object
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Resolves all binding details up front so that each cell's render only reads fields. The
		/// bound path sets only _crmProperty and _columnName, and leaves _displayType at its
		/// default and _displayFlags null. The unbound path sets the column name, display type and
		/// flags.
		/// </summary>
		public CRMWebGridColumnItem(GridColumn column, CRMWebGrid parent, GridTemplateColumn templateColumn)
		{
			if (column == null)	throw new ArgumentNullException("column");
			if (parent == null)	throw new ArgumentNullException("parent");
			if (templateColumn == null)	throw new ArgumentNullException("templateColumn");
			
			_parent = parent;
			_column = column;
			_templateColumn = templateColumn;

			//Decode BindTo value -> provide mapping to type property
			//	ex: Bind To = "Account.Name" --> mapping to Account Name property
			if (_column.IsBinded())
			{
				// For "Account.Name" this gives ["Account", "Name"]; only the first two parts are
				// used, and the type is looked up as "mivilio.CRM.Data.Account".
				string[] aStr = _column.BindTo.Split('.');
				if (aStr!=null && aStr.Length>=2) 
				{
					
					CRMMetaDataManager metaDataManager = new CRMMetaDataManager(_parent.User);
					_crmProperty = metaDataManager.FindPropertyIncludingStatic("mivilio.CRM.Data." + aStr[0], aStr[1]);

					// When the property is not found, the constructor only logs the error;
					// _crmProperty and _columnName stay null.
					if (_crmProperty != null)
						_columnName = _crmProperty.Key;
					else
						_log.Error(string.Format("Error binding to '{0}'. The specified field is not defined!", _column.BindTo));
				}
				else	_log.Error("The BindTo property has an invalid value!");
			}
			else
			{
				// In the unbound path _columnName may be an expression with '+' and quoted
				// literals, which ExtractValue evaluates against a DataRow.
				_columnName = _column.ColumnName;
				_displayType = _column.DisplayType;

				//Parse Display Flags
				if (_column.DisplayFlags!=null)
				{
					// Splits on '|' together with any spaces around it, so "Select | Edit|Delete"
					// becomes ["Select", "Edit", "Delete"]. Spaces at the very start or end of the
					// string are not next to a pipe, so the loop trims them off.
					_displayFlags = Regex.Split( _column.DisplayFlags, " *\\| *", RegexOptions.Multiline );
					for(int i=0; i<_displayFlags.Length; i++)	_displayFlags[i] = _displayFlags[i].Trim();
				}
				else	_displayFlags = new string[0];
			}
		}
		
		private CRMWebGrid _parent;
		private GridColumn _column;

		private GridTemplateColumn _templateColumn;
		private string _columnName;

		//For ColumnType
		private GridColumnType _displayType;
		private string[] _displayFlags;

		/// <summary>
		/// Label of the cell currently being instantiated; reassigned by every InstantiateIn call
		/// and written to by all render methods.
		/// </summary>
		private Label _cell = null;

		/// <summary>
		/// Set only for BindTo columns; the unbound business-object path looks up its property on
		/// every render instead.
		/// </summary>
		private CRMProperty _crmProperty = null;

		//The event when browser will request for the data of the Web Control
		private void RenderPropertyValue(object sender, EventArgs e) 
		{
			// Throws if DataBinding fires before InstantiateIn has created a label.
			if(_cell == null)	throw new InvalidOperationException("The column item has not been attached to a table!");

			// The label's naming container is the grid row, and its DataItem is either a
			// BusinessObject or a DataRowView, depending on what the grid was bound to.
			object boObj = ((GridItem)_cell.NamingContainer).DataItem;
			object rowNumber = null;
			
			//-------------------
			//Bind Data
			//-------------------
			if (boObj is BusinessObject) 
			{
				BusinessObject bo = boObj as BusinessObject;

				//Actions show be displayed ?
				if (_displayType == GridColumnType.Action)
					RenderActions(bo);

				//Direct bind
				else if (_column.IsBinded())
					RenderBindedBO(bo, _crmProperty);
					
				else
				{
					// Looks the property up by the object's runtime type, so one column can serve
					// mixed object types; when no property matches, the cell stays empty.
					CRMMetaDataManager metaDataManager = new CRMMetaDataManager(_parent.User);
					CRMProperty crmProperty = metaDataManager.FindPropertyIncludingStatic(bo.GetType().FullName, _columnName);
					if (crmProperty != null)
						RenderBindedBO(bo, crmProperty);
				}

				//Prepare data for control automatic render
				string bomName = bo.GetType().Name;
				
				//Render only allowed actions
				bool bIsMe = false;
				// Task and Event rows skip the menu rights checks entirely. Product rows are
				// checked, but with bIsMe left false because no Owner is read.
				if (bomName != "Task" && bomName != "Event")
				{
                    if (bomName != "Product")
                        bIsMe = _parent.User.Equals(bo.GetType().InvokeMember("Owner", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, bo, null));

					// This code only ever turns the menu flags off, so a single row without the
					// right hides the parent's delete or export menu for the whole grid.
					if (!UserActions.CanDelete(_parent.User, bomName, bIsMe))
						_parent.ShowDeleteMenu = false;

					if (!UserActions.CanExport(_parent.User, bomName))
						_parent.ShowExportMenu = false;
				}

			}

				//-------------------
				//Bind DataSet
				//-------------------
			else if (boObj is DataRowView) 
			{
				// DataSet rows carry no object type, so their actions use the row index as the ID
				// and Report as the type.
				DataRow dataRow = ( boObj as DataRowView ).Row;

				if (_displayType == GridColumnType.Action) 
				{
					DataTable rowTable = dataRow.Table;
					// Scans only the rows of the current page. For example, page 2 with page size
					// 10 checks indices 20 to 29, capped at the row count, and matches the row by
					// reference. A row outside that range gets no actions.
					for (int i = _parent.CurrentPageIndex*_parent.PageSize; i < rowTable.Rows.Count && i < (_parent.CurrentPageIndex+1)*_parent.PageSize; i++) 
					{
						if (dataRow == rowTable.Rows[ i ]) 
						{
							rowNumber = i;
							RenderActions(i.ToString(), typeof(Report), true);
							break;
						}
					}
				}
				else	RenderDataRow(dataRow);
			}
		}

		/// <summary>
		/// Chooses the rendering by the property's type flags in this order; the first flag that is
		/// true wins. Every text value is HTML-encoded before it is added as a literal.
		/// </summary>
		private void RenderBindedBO(BusinessObject bo, CRMProperty crmProperty) 
		{
			if (bo == null)	throw new NoNullAllowedException("bo");
			if (crmProperty == null)	throw new NoNullAllowedException("crmProperty");

			//here, it is little bit tricky, we must render the data
			//depending on the specific property type, so deduce this
			object val = BusinessObject.InvokeProperty(bo, crmProperty);

			//NUMBER
			if (crmProperty.IsNumber)
			{
				// int.MinValue stands for "no value" and leaves the cell empty; the cast expects
				// the boxed value to be an int.
				if (val!=null && (int)val != int.MinValue)
					_cell.Controls.Add (new LiteralControl( HttpUtility.HtmlEncode( val.ToString() )  ));
			}

			//DECIMAL
			else if (crmProperty.IsDecimal)
			{
				// decimal.MinValue likewise stands for "no value".
				if (val!=null && (decimal)val != decimal.MinValue)
					_cell.Controls.Add (new LiteralControl( HttpUtility.HtmlEncode( val.ToString() )  ));
			}

			//PHONE
			else if (crmProperty.IsPhone) 
			{
				if (val != null)
					_cell.Controls.Add (new LiteralControl( HttpUtility.HtmlEncode( val.ToString() ) ) );
			}

			//URL
			else if (crmProperty.IsUrl)
			{
				if (val != null)
					RenderUrl(_cell, val.ToString());
			}

			//E-MAIL
			else if (crmProperty.IsEmail)
			{
				if (val != null)
					RenderEmail(_cell, val.ToString());
			}

			//STRING
			else if (crmProperty.IsString)
			{
				// The else belongs to the inner if, so a null string renders nothing at all.
				if (val != null) 
					//special case, render as link if it is Name, Firstname or similar
					if (IsViewableBOProperty(crmProperty.Key))
						RenderViewBOLink(_cell, bo.UniqueID, val as string, bo.GetType());
					//otherwise write plain string
					else
						_cell.Controls.Add (new LiteralControl( HttpUtility.HtmlEncode( val.ToString() ) ) );
			}
			
			//DATETIME
			else if (crmProperty.IsDateTime) 
			{
				try 
				{
					// Convert.ToDateTime returns DateTime.MinValue for null, so a null date falls
					// through the check below and shows nothing.
					DateTime dt = Convert.ToDateTime(val);
					if (dt != DateTime.MinValue)
						RenderDateTime(_cell, dt, DisplayDateTimeFlags.DateMode);
				}
					catch (InvalidCastException) 
					{
						_log.Error ("Wrong DateTime conversion!");
					}
					catch (Exception ex) 
					{
						_log.Error ("Unexpected exception occured!", ex);
					}
			}

			//BO or USER
			else if (crmProperty.IsReference) 
			{
				// A reference may hold either another business object, rendered as a view link
				// with owner rights, or a user, rendered as a user-profile link.
				if (val is BusinessObject)
					RenderViewBOLink(_cell, val as BusinessObject);
				else if (val is ICRMUser)
					RenderUserLink(_cell, val as CRMUser);
			}

			//BOOLEAN
			else if (crmProperty.IsBoolean)
				if ((bool)val)
					RenderImage( _cell, "~/styles/default/media/checked.gif");

		}

		//Displays DataRow Column;
		private void RenderDataRow(DataRow row)
		{
			// Every value comes from ExtractValue as a string, so the branches below test text
			// rather than typed values.
			if (row == null)	throw new NoNullAllowedException("row");
			// DBNull turns into an empty string here, and a column name that does not exist makes
			// the DataRow indexer throw.
			object val = ExtractValue(_columnName, row);
			
			//----------------
			//Bind To BO 
			//----------------
			if (_displayType == GridColumnType.BindTo) 
			{
				//for binding to bo we need to flags - type and id
				if( (_displayFlags == null) || (_displayFlags.Length!=2) ) 
					_log.Error("Invalid display flag: " + _displayFlags[0]);
				else
					RenderViewBOLink (_cell,  row[ _displayFlags[1] ] as string, val as string, BusinessObject.GetBOType (_displayFlags[0]) );
			}

				//----------------
				//Url
				//----------------
			else if (_displayType == GridColumnType.Url)
				RenderUrl(_cell, val as String);


				//----------------
				//Email
				//----------------
			else if (_displayType == GridColumnType.Email)
				RenderEmail(_cell, val as String);

				//----------------
				//DateTime
				//----------------
			else if (_displayType == GridColumnType.DateTime) 
			{
				try 
				{
					// Empty text, for example from a DBNull column, skips conversion and leaves
					// the cell blank.
					if (val.ToString().Length >0) 
					{
						DateTime dt = Convert.ToDateTime(val);
						// At least one flag is required. "Date" or "Time" choose a short format;
						// any other first flag shows the full date and time.
						if (dt != DateTime.MinValue && _displayFlags.Length > 0) 
						{
							if (_displayFlags[0] == "Date")
								RenderDateTime(_cell, dt, DisplayDateTimeFlags.DateMode);
							else if (_displayFlags[0] == "Time")
								RenderDateTime(_cell, dt, DisplayDateTimeFlags.TimeMode);
							else
								RenderDateTime(_cell, dt, DisplayDateTimeFlags.DateTimeMode);
						}
					}
				}
					catch (InvalidCastException) 
					{
						_log.Error ("Wrong DateTime conversion!");
					}
					catch (Exception ex) 
					{
						_log.Error ("Unexpected exception occured!", ex);
					}
			}

				//----------------
				//Bind User
				//----------------
			else if (_displayType == GridColumnType.BindToUser) 
			{
				// The first flag names the column holding the user's ID; the extracted value
				// supplies the displayed name.
				RenderUserLink(_cell, row[ _displayFlags[0] ] as string, val.ToString());
			}

				//----------------
				//DataBase BOOL
				//----------------
			else if (_displayType == GridColumnType.Boolean)
				if (_displayFlags.Length > 0 && _displayFlags[0] == "Check" && string.Equals(val as string, bool.TrueString, StringComparison.OrdinalIgnoreCase))
					RenderImage(_cell, "~/styles/default/media/checked.gif");
				else if (_displayFlags.Length > 0 && _displayFlags[0] == "Priority")
					switch (val.ToString().ToUpper())
					{
						case "LOW" : 
							RenderImage(_cell, "~/styles/default/media/priority_low.gif");
							break;
						case "HIGH" :
							RenderImage(_cell, "~/styles/default/media/priority_high.gif");
							break;
					}
		}

		/// <summary>
		/// Works out ownership the same way as RenderPropertyValue: Task, Event and Product count
		/// as not owned.
		/// </summary>
		private void RenderActions(BusinessObject bo) 
		{
			Type type = bo.GetType();
			bool bIsMe = false;
            if (type != typeof(Task) && type != typeof(Event) && type != typeof(Product))
                bIsMe = _parent.User.Equals(bo.GetType().InvokeMember("Owner", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, bo, null));

			RenderActions(bo.UniqueID, bo.GetType(), bIsMe);
		}

		/// <summary>
		/// Each display flag adds one control. controlsCount lets a "&amp;nbsp;" separator go
		/// before every control except the first, and all of it is wrapped in nobr so the icons
		/// stay on one line.
		/// </summary>
		private void RenderActions(string boID, Type boType, bool isOwner) 
		{
			int controlsCount = 0;
			_cell.Controls.Add(new LiteralControl("<nobr>&nbsp;"));
			((TableCell)_cell.Parent).Width = Unit.Pixel(110);

			//Create Data Item Table
			for(int i = 0; i < _displayFlags.Length; i++, controlsCount++) 
			{
				switch (_displayFlags[i].ToUpper()) 
				{
					//Select Check box
					case "SELECT":
						HtmlInputCheckBox chkSel = new HtmlInputCheckBox();
						// Every row's checkbox gets the same ID, so they form one group named
						// after the grid.
						chkSel.ID = _parent.UniqueID + "_chkSel";
						chkSel.Attributes.Add ("value", boID);
						//Select all checkbox JavaScript functionality
						chkSel.Attributes.Add ("onclick", "javascript:SelectCheckBoxClicked(document.forms['frmData']." + _parent.UniqueID 
							+ "__SelectedIDs,this, document.forms['frmData']." + _parent.SelectAll.ClientID +");");

						//Default value initialization - unchecked
						chkSel.Checked = false;
						// Rows whose ID is already in the parent's SelectedIDs text start checked,
						// which keeps the selection across postbacks.
						if( _parent.SelectedIDs.IndexOf(boID) > -1 )
							chkSel.Checked = !chkSel.Checked;	// Change to True/False on change select value
						
						//If some of the checkboxes is unchecked - the select all
						//must be unchecked also
						if (!chkSel.Checked)
							_parent.SelectAll.Checked = false;

						if (controlsCount > 0)
							_cell.Controls.Add(new LiteralControl("&nbsp;"));
						_cell.Controls.Add(chkSel);
						break;

						//EDIT
					case "EDIT":
						if (UserActions.CanEdit (_parent.User, boType.Name, isOwner)) 
						{
							HyperLink hlkEdit = new HyperLink();
							hlkEdit.ID = "_hlkEdit";
							hlkEdit.ImageUrl = hlkEdit.ResolveUrl("~/styles/default/media/but_edit.gif");
							
							// Task, Event and Document have their own edit pages; all other types
							// share the generic edit page, which takes the type name and ID.
							if (boType == typeof (Task))
								hlkEdit.NavigateUrl = hlkEdit.ResolveUrl(String.Format ("~/addedittask.aspx?id={0}", boID));
							else if (boType == typeof (Event))
								hlkEdit.NavigateUrl = hlkEdit.ResolveUrl(String.Format ("~/addeditevent.aspx?id={0}", boID));
                            else if (boType == typeof(Document))
                                hlkEdit.NavigateUrl = hlkEdit.ResolveUrl(String.Format("~/doc/epdoc.aspx?id={0}", boID));
							else
								hlkEdit.NavigateUrl = hlkEdit.ResolveUrl(String.Format ("~/aebo.aspx?bot={0}&id={1}", boType.Name, boID));
				
							if (controlsCount > 0)
								_cell.Controls.Add(new LiteralControl("&nbsp;"));
							_cell.Controls.Add(hlkEdit);
						}
						break;

						//DELETE
					case "DELETE":
						if (UserActions.CanDelete (_parent.User, boType.Name, isOwner)) 
						{
							HyperLink ibtnDelete = new HyperLink();
							ibtnDelete.ID = "_ibtnDelete";
							ibtnDelete.ImageUrl = ibtnDelete.ResolveUrl("~/styles/default/media/but_delete.gif");

							//Create the confirmation JavaScript function
							ibtnDelete.Attributes.Add("onclick", 
								string.Format("javascript:return window.confirm('{0}');", _parent.Resources.GetString("belnoNiaGrid.DeleteConfirmation")));

							if (controlsCount > 0)
								_cell.Controls.Add(new LiteralControl("&nbsp;"));
							// The link is added to the cell before its NavigateUrl is built,
							// because UniqueID depends on the control's place in the control tree.
							_cell.Controls.Add(ibtnDelete);

							// Starts an async grid request whose argument is "id|TypeName", to run
							// only if client validation passes. The onclick confirm returns false
							// on cancel, which stops the navigation.
							ibtnDelete.NavigateUrl = string.Format("javascript:if (typeof(Page_ClientValidate) != 'function' ||  Page_ClientValidate()) RadGridNamespace.AsyncRequest('{0}','{1}|{3}','{2}')", 
								ibtnDelete.UniqueID, boID, _parent.ClientID, boType.Name);
						}
						break;

						//Document Download Button
					case "DOWNLOAD":
						HyperLink ibtnDownload = new HyperLink();
						ibtnDownload.ImageUrl = ibtnDownload.ResolveUrl("~/styles/default/media/but_view_document.gif");

						//Download Handler
						ibtnDownload.NavigateUrl = ibtnDownload.ResolveUrl("~/doc/getdoc.aspx?id=" + boID);

						if (controlsCount > 0)
							_cell.Controls.Add(new LiteralControl("&nbsp;"));
						_cell.Controls.Add(ibtnDownload);

						break;
					case "ICON":
						// Types with no small icon return null and add nothing, though the loop
						// still counts the flag.
						string szIconSmall = CommonFunctions.getBOImageSmall(boType);
						if (szIconSmall != null)
						{
							if (controlsCount > 0)
								_cell.Controls.Add(new LiteralControl("&nbsp;"));
							RenderImage( _cell, szIconSmall ); 
						}
						break;

					default :
						// Cancels the loop's increment, so an unknown flag does not cause an extra
						// separator.
						controlsCount--;
						break;
				}
			}
			// Closes the nobr opened at the start of the action list.
			_cell.Controls.Add(new LiteralControl("&nbsp;</nobr>"));
		}

		private void RenderEmail(Control ctrl, string email) 
		{
			if (ctrl == null) 
				throw new NoNullAllowedException ("ctrl");
			HyperLink hlEmail = new HyperLink ();
			hlEmail.Text = HttpUtility.HtmlEncode (email);
			hlEmail.NavigateUrl = "mailto:" + email;
			ctrl.Controls.Add (hlEmail);
		}

		private void RenderUrl(Control ctrl, string url) 
		{
			if (ctrl == null) 
				throw new NoNullAllowedException ("ctrl");
			HyperLink hlUrl = new HyperLink ();
			hlUrl.Target = "_blank";
			hlUrl.Text = HttpUtility.HtmlEncode (url);
			hlUrl.NavigateUrl = (url.StartsWith ("http://") || url.StartsWith ("https://")) ? url : "http://" + url;
			ctrl.Controls.Add (hlUrl);
		}

		private void RenderDateTime(Control ctrl, DateTime dateTime) 
		{
			if (ctrl == null) 
				throw new NoNullAllowedException ("ctrl");
			this.RenderDateTime (ctrl, dateTime, DisplayDateTimeFlags.DateTimeMode);
		}

		/// <summary>
		/// Short date and short time use the current thread culture; full mode uses
		/// DateTime.ToString().
		/// </summary>
		private void RenderDateTime(Control ctrl, DateTime dateTime, DisplayDateTimeFlags displayFlag) 
		{
			if (ctrl == null) 
				throw new NoNullAllowedException ("ctrl");
			if (displayFlag == DisplayDateTimeFlags.DateMode) 
				ctrl.Controls.Add (new LiteralControl (dateTime.ToShortDateString()));
			else if (displayFlag == DisplayDateTimeFlags.TimeMode)
				ctrl.Controls.Add (new LiteralControl (dateTime.ToShortTimeString()));
			else
				ctrl.Controls.Add (new LiteralControl (dateTime.ToString()));
		}
		
		private void RenderUserLink(Control ctrl, CRMUser user) 
		{
			this.RenderUserLink(ctrl, user.UniqueID, user.Name);
		}
		private void RenderUserLink(Control ctrl, string userID, string userName) 
		{
			if (ctrl == null) 
				throw new NoNullAllowedException ("ctrl");
			HyperLink hlUser = new HyperLink ();
			hlUser.Text = HttpUtility.HtmlEncode (userName);
			// Only the displayed name is encoded; the ID goes into the query string unchanged.
			hlUser.NavigateUrl = hlUser.ResolveUrl ("~/user/viewuser.aspx?id=" + userID);
			ctrl.Controls.Add (hlUser);
		}

		/// <summary>
		/// Works out ownership like RenderActions does, so owner-dependent view rights apply to
		/// referenced objects.
		/// </summary>
		private void RenderViewBOLink(Control ctrl, BusinessObject bo) 
		{
			Type objType = bo.GetType();
			bool bIsMe = false;

            if (objType != typeof(Task) && objType != typeof(Event) && objType != typeof(Product))
                bIsMe = _parent.User.Equals(bo.GetType().InvokeMember("Owner", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, bo, null));

			this.RenderViewBOLink(ctrl, bo.UniqueID, bo.DisplayName, bo.GetType(), bIsMe);
		}

		private void RenderViewBOLink(Control ctrl, string boID, string boDisplayName, Type boType) 
		{
			this.RenderViewBOLink(ctrl, boID, boDisplayName, boType, false);
		}

		private void RenderViewBOLink(Control ctrl, string boID, string boDisplayName, Type boType, bool isOwner) 
		{
			if (ctrl == null) 
				throw new NoNullAllowedException ("ctrl");

			// Without view rights the display name is still shown, but as encoded plain text
			// instead of a link.
			if (UserActions.CanView(_parent.User, boType.Name, isOwner)) 
			{
				HyperLink hlBo = new HyperLink ();
				hlBo.Text = HttpUtility.HtmlEncode (boDisplayName);

				// Same page routing as the edit links: Task, Event and Document have their own
				// view pages, and other types use the generic viewer.
				if (boType == typeof (Task))
					hlBo.NavigateUrl = hlBo.ResolveUrl(String.Format ("~/viewtask.aspx?id={0}", boID));
				else if (boType == typeof (Event))
					hlBo.NavigateUrl = hlBo.ResolveUrl(String.Format ("~/viewevent.aspx?id={0}", boID));
                else if (boType == typeof(Document))
                    hlBo.NavigateUrl = hlBo.ResolveUrl(String.Format("~/doc/vdoc.aspx?id={0}", boID));
				else
					hlBo.NavigateUrl = hlBo.ResolveUrl(String.Format ("~/vbo.aspx?bot={0}&id={1}", boType.Name, boID));

				ctrl.Controls.Add (hlBo);
			}
			else
				ctrl.Controls.Add (new LiteralControl(HttpUtility.HtmlEncode (boDisplayName)));
		}

		private void RenderImage(Control ctrl, string path) 
		{
			if (ctrl == null) 
				throw new NoNullAllowedException ("ctrl");
			Image imgPriority = new Image();
			// Resolves the "~/" path against the application root.
			imgPriority.ImageUrl = imgPriority.ResolveUrl (path);
			imgPriority.Visible = true;
			ctrl.Controls.Add(imgPriority);
		}

		#region ITemplate Members
		//===============================
		//Template Column Create implementation
		//===============================
		void ITemplate.InstantiateIn(Control container) 
		{
			// A new label is created for each cell; the handler is attached before the label joins
			// the container, so the grid's data binding reaches it.
			_cell = new Label();
			_cell.DataBinding += new EventHandler(RenderPropertyValue);
			container.Controls.Add(_cell);
		}

		#endregion

		#region Render Helper Methods
		//Display types 
		private enum DisplayDateTimeFlags 
		{
			/// <summary>
			/// DateTimeMode, the first member, is what the two-argument RenderDateTime overload
			/// uses.
			/// </summary>
			DateTimeMode,
			DateMode,
			TimeMode
		}

		//Extract Value From DataRow by Expression
		private string ExtractValue(string expression, DataRow dr)
		{
			// Evaluates the whole expression against the row.
			return this.ExtractValue(expression, 0, expression.Length, dr);
		}

		//Some Text like "surname"+"<space>"+"name" - where surname and name from CRMUsers
		private string ExtractValue(string expression, int beginning, int length, DataRow dr)
		{
			// Splits at the first '+' in the range and evaluates both sides recursively. For
			// LastName+" "+FirstName, the left side reads the LastName column and the right side
			// splits again into the literal space and the FirstName column, giving "Smith John". A
			// '+' inside quotes is split on too.
			Regex plusOperatorRegEx = new Regex("\\+{1}", RegexOptions.Multiline );
			Match match = plusOperatorRegEx.Match(expression, beginning, length);

			if (match.Success) 
			{
				string firstOperand = ExtractValue(expression, beginning, match.Index - beginning, dr);
				// The right operand starts just after the operator and runs to the end of the
				// original range, beginning + length.
				string secondOperand = ExtractValue(expression, match.Index + match.Value.Length, beginning + length - (match.Index + match.Value.Length), dr);
				
				switch(match.Value) 
				{
					case "+":
						return firstOperand + secondOperand;
					default:
						throw new FormatException(string.Format("Operator '{0}' is not a valid in this expression", match.Value));
				}
			}
			else 
			{
				//Ok: here we have simple string or a column name
				string expr = expression.Substring(beginning, length).Trim();
				// Text wrapped in double quotes is a literal with its quotes removed; anything
				// else is treated as a column name.
				if (expr.StartsWith("\"") && expr.EndsWith("\"")) 
					return expr.Substring(1, expr.Length - 2);
				else
					return dr[expr].ToString();
			}
		}

		/// <summary>
		/// Check if the BO property value should be rendered as link in ViewBO form
		/// </summary>
		private bool IsViewableBOProperty(string key) 
		{
			// Matching ignores letter case, so "Name" and "NAME" both render as view links.
			if (key.ToUpper().Equals("NAME") ||
				key.ToUpper().Equals("DISPLAYNAME") ||
				key.ToUpper().Equals("FIRSTNAME") ||
				key.ToUpper().Equals("LASTNAME") ||
				key.ToUpper().Equals("SUBJECT")
				) 
				return true;
			else
				return false;
		}
		#endregion
	}
}
