/*
 * Code-behind for the page that creates or edits a CRM event. Page_Init reads the custom "Event"
 * properties from metadata, and every request rebuilds a table of controls for them through
 * RenderAdditionalContent and RenderControl. On the first request Page_Load fills the form in
 * stages: defaults from the current user and query string, then an existing event when an id is
 * given, then any business object named by a query-string key. The save buttons call Save. Save
 * copies the form and the custom controls into an Event, stores it and returns its id, or returns
 * an empty string so the caller stays on the page. The event being edited is kept in session under
 * a key built from the id parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.MetaData.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.UO;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using Telerik.WebControls;

namespace mivilio.CRM.Web
{
    /// <summary>
    /// Add/Edit event web page
    /// </summary>
    public class AddEditEventPage : alsaLixPage
    {
        #region Web Controls ...

        protected System.Web.UI.WebControls.Label           _lblEvent;
        protected System.Web.UI.WebControls.Label           _lblEventName;
        protected System.Web.UI.WebControls.Label           lblEventInformation;
        protected System.Web.UI.WebControls.Label           lblAssignedTo;
        protected System.Web.UI.WebControls.TextBox         _txtAssignedTo;
        protected System.Web.UI.HtmlControls.HtmlAnchor     aSelectUser;
        /// <summary>
        /// Holds the unique id of the user the event is assigned to; Page_Load fills it, and Save
        /// builds the AssignedTo user from it.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden _hdnusrID;
        protected System.Web.UI.WebControls.RequiredFieldValidator _vldAssignedTo;
        protected System.Web.UI.WebControls.Label           lblSubject;
        protected Telerik.WebControls.RadTextBox                _txtSubject;
        protected System.Web.UI.WebControls.RequiredFieldValidator _vldSubject;
        /// <summary>
        /// First related-object group: the type chosen here (Contact or Lead) decides which
        /// business object type _boPicker1 works with; the second combo and picker pair below does
        /// the same for Account, Campaign, Case and Opportunity.
        /// </summary>
        protected Telerik.WebControls.RadComboBox              _ddlBOs1;
        protected System.Web.UI.WebControls.Panel              _plBOPicker1;
        protected mivilio.CRM.Web.UI.Controls.BOPicker        _boPicker1;
        protected Telerik.WebControls.RadComboBox              _ddlBOs2;
        protected System.Web.UI.WebControls.Panel              _plBOPicker2;
        protected mivilio.CRM.Web.UI.Controls.BOPicker        _boPicker2;
        protected System.Web.UI.WebControls.Label               lblPrivate;
        protected System.Web.UI.WebControls.CheckBox            chkIsPrivate;
        protected System.Web.UI.WebControls.Label               lblLocation;
        protected Telerik.WebControls.RadTextBox                _txtLocation;
        protected System.Web.UI.WebControls.Label               lblDate;
        protected mivilio.CRM.Web.UI.Controls.DatePicker         _datePicker;
        protected System.Web.UI.WebControls.Label               lblTime;
        /// <summary>
        /// Save reads the time from this control's Text by splitting on dashes, while the date
        /// itself comes from _datePicker.
        /// </summary>
        protected Telerik.WebControls.RadDateInput              _txtTimeDue;
        protected System.Web.UI.WebControls.RequiredFieldValidator _vldTimeDue;
        protected System.Web.UI.WebControls.Label               _lblTimeDueFormat;
        protected System.Web.UI.WebControls.Label               lblDuration;
        protected Telerik.WebControls.RadComboBox              _ddlDurationHours;
        protected System.Web.UI.WebControls.Label               lblHours;
        protected Telerik.WebControls.RadComboBox              _ddlDurationMinutes;
        protected System.Web.UI.WebControls.Label               lblMinutes;
        protected System.Web.UI.WebControls.Label               lblAllDayEvent;
        protected System.Web.UI.WebControls.CheckBox            chkAllDayEvents;
        protected System.Web.UI.WebControls.Label               lblType;
        protected Telerik.WebControls.RadComboBox              _ddlType;
        /// <summary>
        /// Receives the rows built by RenderAdditionalContent for the metadata-defined properties,
        /// or is hidden when there are none.
        /// </summary>
        protected System.Web.UI.WebControls.PlaceHolder    plhAditionalInformation;
        protected System.Web.UI.WebControls.Label          lblDescriptionInformation;
        protected System.Web.UI.WebControls.Label          lblDescription;
        protected System.Web.UI.WebControls.Button         _btnSave;
        protected System.Web.UI.WebControls.Button         _btnSaveNewTask;
        protected System.Web.UI.WebControls.Button         _btnSaveNewEvent;
        protected System.Web.UI.WebControls.Button         _btnCancel;
        protected mivilio.CRM.Web.UI.Controls.Error         errControl;
        protected Telerik.WebControls.RadTextBox           _txtDescription;
        protected Telerik.WebControls.RadAjaxManager        _boPickerAjaxManager;

        #endregion

        #region Members ...

        /// <summary>
        /// The metadata manager and user are filled on first use through the accessors, the
        /// property list in Page_Init; each is reused for the rest of the request.
        /// </summary>
        private CRMMetaDataManager       _mdManager;
        private ICRMUser                 _user;
        private CRMPropertyCollection    _properties;

        #endregion

        #region Events ...

        private void Page_Init(object sender, EventArgs e)
        {
            // Loaded in Init so Page_Load can rebuild the dynamic controls on every request,
            // postbacks included; ASP.NET only restores posted values into controls that exist
            // again.
            _properties = MetaDataManager.FindProperties("Event");
        }

        private void Page_Load(object sender, EventArgs e)
        {
            if (!User.Identity.IsAuthenticated)
                Response.Redirect("./user/logon.aspx");

            // The pickers' client script clears the current selection in the browser when the user
            // switches the object type.
            _ddlBOs1.Attributes.Add("onchange", _boPicker1.ClearPickerScript);
            _ddlBOs2.Attributes.Add("onchange", _boPicker2.ClearPickerScript);

            // The additional section is built on every request, not only the first, so that Save
            // can find the posted controls by id on a postback.
            if (_properties.Count == 0)
                plhAditionalInformation.Visible = false;
            else
                RenderAdditionalContent(plhAditionalInformation, _properties);

            // Everything below fills the form only once; on postbacks the controls keep their
            // posted values.
            if (!IsPostBack)
            {
                // Load LOVs 
                if ( Request["year"] != null && Request["month"] != null && Request["day"] != null )
                {
                    // Transformar year, month, day en DateTime
                    int year = int.Parse(Request["year"]);
                    int month = int.Parse(Request["month"]);
                    int day = int.Parse(Request["day"]);
 
                    // year, month and day come from the query string; int.Parse throws on
                    // non-numeric text and the DateTime constructor throws on an impossible day
                    // such as month 2, day 30.
                    string dd =  ( new  DateTime( year, month , day) ).ToString();

                    _datePicker.SelectedDate = DateTime.Parse( dd );
                }

                // Only team leaders get the link to choose another user; everyone else keeps the
                // default assignee.
                if (!User.IsTeamLeader)
                    aSelectUser.Visible = false;

                // Shows the current time as a sample of the time format the user should type.
                _lblTimeDueFormat.Text = DateTime.Now.ToShortTimeString();
                _lblEventName.Text = Resources.GetString("AddEditEventPage.NewEvent.Text");
                
                // SortedList keeps its keys in order, so the combo lists Contact before Lead; the
                // keys double as class names later appended to "mivilio.CRM.Data.".
                SortedList boList1 = new SortedList();
                boList1.Add("Contact", Resources.GetString("Toolbox._hlkNewContact.Text"));
                boList1.Add("Lead", Resources.GetString("Toolbox._hlkNewLead.Text"));
                UIHelpers.LoadValuesInComboBox(_ddlBOs1, boList1);

                SortedList boList2 = new SortedList();
                boList2.Add("Account", Resources.GetString("Toolbox._hlkNewAccount.Text"));
                boList2.Add("Campaign", Resources.GetString("Toolbox._hlkNewCampaign.Text"));
                boList2.Add("Case", Resources.GetString("Toolbox._hlkNewCase.Text"));
                boList2.Add("Opportunity", Resources.GetString("Toolbox._hlkNewOpportunity.Text"));
                UIHelpers.LoadValuesInComboBox(_ddlBOs2, boList2);

                // Defaults the assignee to the current user while the hidden field is still empty.
                if (_hdnusrID.Value.Length == 0)
                {
                    _hdnusrID.Value = User.UniqueID;
                    _txtAssignedTo.Text = User.Name;
                }

                // The Type combo is filled from the enumeration range in metadata, with the
                // property's default value preselected when it defines one.
                CRMProperty typeProp = MetaDataManager.FindPropertyIncludingStatic("mivilio.CRM.Data.Event","Type");
                if (typeProp != null)
                    UIHelpers.LoadValuesInComboBox( _ddlType, typeProp.EnumerationRange, typeProp.IsMandatory, typeProp.DefaultValue != null ? typeProp.DefaultValue.ToString() : string.Empty);



                // bot and boid are parallel lists split on '$', e.g. bot=Contact$Account with
                // boid=a$b sends the Contact to the first picker and the Account to the second;
                // when the counts differ nothing is preselected.
                if ( Request["bot"] != null && Request["boid"] != null )
                {
                    String[] bo_types = Request["bot"].Split(new char[]{'$'});
                    String[] bo_ids = Request["boid"].Split(new char[]{'$'});
                    if (bo_types.Length == bo_ids.Length)
                    {
                        for(int s=0; s<bo_types.Length; s++)
                        {
                            String bo_type = bo_types[s];
                            String bo_id = bo_ids[s];
                            if (bo_type != null && bo_id != null)
                            {
                                // The two lists share no key, so a type fills at most one picker;
                                // a later pair of the same group overwrites an earlier one.
                                if (boList1.IndexOfKey(bo_type) > -1)
                                {
                                    if (_ddlBOs1.FindItemByValue(bo_type) != null) _ddlBOs1.SelectedValue = bo_type;
                                    // If the object can't be loaded the exception is caught and
                                    // the picker keeps whatever it held before.
                                    try 
                                    {
                                        BusinessObject bo = BusinessObject.GetBusinessObject(User, "mivilio.CRM.Data." + bo_type, bo_id);
                                        _boPicker1.FieldName = bo.DisplayName;
                                        _boPicker1.BOType = bo.GetType();
                                        _boPicker1.BOUniqueID = bo.UniqueID;
                                    }
                                    catch (Exception error)
                                    {
                                        String message = error.Message;
                                    }
                                }
                                if (boList2.IndexOfKey(bo_type) > -1)
                                {
                                    if (_ddlBOs2.FindItemByValue(bo_type) != null) _ddlBOs2.SelectedValue = bo_type;
                                    try 
                                    {
                                        BusinessObject bo = BusinessObject.GetBusinessObject(User, "mivilio.CRM.Data." + bo_type, bo_id);
                                        _boPicker2.FieldName = bo.DisplayName;
                                        _boPicker2.BOType = bo.GetType();
                                        _boPicker2.BOUniqueID = bo.UniqueID;
                                    }
                                    catch (Exception error)
                                    {
                                        String message = error.Message;
                                    }
                                }
                            }
                        }
                    }
                }
                
                // Clears any event left in session under the same key from an earlier visit, so
                // Cancel and Save start from a new event unless an id is given.
                Event = null;
                string eventID = Request["id"];
                if (eventID != null)
                {
                    // Save on ViewState the eventID given on query string in order to use it in the events
                    ViewState["ID"] = eventID;

                    // Loading a deleted event throws, so the page neither shows nor edits it.
                    Event _event = new Event(User, eventID);
                    if (_event.IsDeleted)
                        throw new Exception(Resources.GetString("ErrorMessage.AccessDeletedObject.Text"));
                    // Stored in session so Save and Cancel on later postbacks work on this same
                    // instance.
                    Event = _event;

                    _lblEventName.Text = Server.HtmlEncode( _event.DisplayName );
                    _hdnusrID.Value  = _event.AssignedTo.UniqueID;
                    _txtAssignedTo.Text = _event.AssignedTo.Name;
                    _txtSubject.Text = _event.Subject;
                    // DateTime.MinValue marks an event with no due date; the date and time
                    // controls are then left as set above.
                    if (_event.DateDue != DateTime.MinValue)
                        _datePicker.SelectedDate = _event.DateDue;                	
                    // Parsing the short time string yields today's date with the event's time;
                    // only the time part is meant for this control.
                    if (_event.DateDue != DateTime.MinValue)
                        _txtTimeDue.SelectedDate  = DateTime.Parse( _event.DateDue.ToShortTimeString() );
                    // Duration.Hours and Minutes are the TimeSpan components, so a duration of 1
                    // day 2 hours selects 2 in the hour combo; a value missing from the combo
                    // leaves its current selection.
                    if (_ddlDurationHours.FindItemByValue(_event.Duration.Hours.ToString()) != null)
                        _ddlDurationHours.SelectedValue = _event.Duration.Hours.ToString();
                    if (_ddlDurationMinutes.FindItemByValue(_event.Duration.Minutes.ToString()) != null)
                        _ddlDurationMinutes.SelectedValue = _event.Duration.Minutes.ToString();
                    if (_ddlType.FindItemByValue(_event.Type.ToString()) != null)
                        _ddlType.SelectedValue = _event.Type.ToString();
                    _txtDescription.Text = _event.Description;
                    chkAllDayEvents.Checked = _event.IsAllDayEvent;
                    chkIsPrivate.Checked = _event.IsPrivate;
                    _txtLocation.Text = _event.Location;

                    // Related To
                    if (_event.RelatedTo.Count > 0)
                    {
                        // Each related object goes to the picker whose group contains its class
                        // name; with several objects of one group, the last one wins.
                        foreach(BusinessObject bo in _event.RelatedTo)
                        {
                            string bo_type = bo.GetType().Name;
                            if (boList1.IndexOfKey(bo_type) > -1)
                            {
                                if (_ddlBOs1.FindItemByValue(bo_type) != null) _ddlBOs1.SelectedValue = bo_type;
                                _boPicker1.FieldName = bo.DisplayName;
                                _boPicker1.BOType = bo.GetType();
                                _boPicker1.BOUniqueID = bo.UniqueID;
                            }
                            if (boList2.IndexOfKey(bo_type) > -1)
                            {
                                if (_ddlBOs2.FindItemByValue(bo_type) != null) _ddlBOs2.SelectedValue = bo_type;
                                _boPicker2.FieldName = bo.DisplayName;
                                _boPicker2.BOType = bo.GetType();
                                _boPicker2.BOUniqueID = bo.UniqueID;
                            }
                        }
                    }

                    // fill out controls of the aditional
                    foreach ( CRMProperty property in _properties )
                    {
                        // The dynamic controls carry ids made of _CTRL_PREFIX and the property
                        // key, the same scheme SetEventProperty uses to read them back.
                        Control ctrl = FindControl( _CTRL_PREFIX + property.Key  );
                        if (ctrl != null)
                        {
                            object prop = BusinessObject.InvokeProperty(_event,property);
                            if (prop != null)
                            {
                                // Combo and BOPicker controls get nothing here. A DatePicker or
                                // CheckBox value goes through DateTime.Parse or bool.Parse of the
                                // text, which throw on text those parsers reject.
                                if (ctrl is TextBox)
                                    ((TextBox)ctrl).Text = prop.ToString();
                                else if (ctrl is RadTextBox)
                                    ((RadTextBox)ctrl).Text = prop.ToString();
                                else if (ctrl is RadNumericTextBox)
                                    ((RadNumericTextBox)ctrl).Text = prop.ToString();
                                else if (ctrl is RadComboBox)
                                {
                                
                                }
                                else if (ctrl is mivilio.CRM.Web.UI.Controls.BOPicker)
                                {
                                }
                                else if (ctrl is mivilio.CRM.Web.UI.Controls.DatePicker)
                                    ((mivilio.CRM.Web.UI.Controls.DatePicker)ctrl).SelectedDate = DateTime.Parse( prop.ToString() );
                                else if (ctrl is CheckBox)
                                    ((CheckBox)ctrl).Checked = bool.Parse(prop.ToString());
                                else if (ctrl is HyperLink)
                                {
                                    ((HyperLink)ctrl).Text = prop.ToString();
                                    ((HyperLink)ctrl).NavigateUrl = prop.ToString();
                                }
                                else if (ctrl is Label)
                                    ((Label)ctrl).Text = prop.ToString();
                            }
                        }
                    }
                }
                // Points each picker at the type now selected in its combo; the block below can
                // still replace it.
                _boPicker1.BOType = BusinessObject.GetBOType( _ddlBOs1.SelectedValue );
                _boPicker2.BOType = BusinessObject.GetBOType( _ddlBOs2.SelectedValue );


                // By default
                NameValueCollection queryString = Request.QueryString;
                // Any query-string key that metadata knows as a type is taken as a type name, with
                // the object id as its value; when several keys match, the last one loaded is
                // used.
                String[] passedParams = queryString.AllKeys;
                BusinessObject bo_ = null;
                for(int count = 0; count < passedParams.Length; count++)
                    if (MetaDataManager.FindType(passedParams[count]) != null)
                        bo_ = BusinessObject.GetBusinessObject(User, passedParams[count], queryString[passedParams[count]]);

                // This runs after the bot/boid values and the loaded event, so an object named
                // this way replaces their picker selection.
                if (bo_ != null)
                {
                    if (boList1.IndexOfKey(bo_.GetType().Name) > -1)
                    {
                        if (_ddlBOs1.FindItemByValue(bo_.GetType().Name) != null) _ddlBOs1.SelectedValue = bo_.GetType().Name;
    	                _boPicker1.FieldName = bo_.DisplayName;
                        _boPicker1.BOType = bo_.GetType();
                        _boPicker1.BOUniqueID = bo_.UniqueID;
                    }
                    if (boList2.IndexOfKey(bo_.GetType().Name) > -1)
                    {
                        if (_ddlBOs2.FindItemByValue(bo_.GetType().Name) != null) _ddlBOs2.SelectedValue = bo_.GetType().Name;
    	                _boPicker2.FieldName = bo_.DisplayName;
                        _boPicker2.BOType = bo_.GetType();
                        _boPicker2.BOUniqueID = bo_.UniqueID;
                    }      
                }
                // End By default
            }
        }

        /// <summary>
        /// Changing the type points the picker at the new type and blanks the shown name; the
        /// matching browser-side clearing was attached in Page_Load.
        /// </summary>
        private void _ddlBOs1_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            _boPicker1.BOType = mivilio.CRM.Data.BusinessObject.GetBOType( _ddlBOs1.SelectedValue );
            if (_boPicker1.FieldName != "") _boPicker1.FieldName = "";
        }

        private void _ddlBOs2_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            _boPicker2.BOType = mivilio.CRM.Data.BusinessObject.GetBOType( _ddlBOs2.SelectedValue );
            if (_boPicker2.FieldName != "") _boPicker2.FieldName = "";
        }

        /// <summary>
        /// The three save buttons share Save and differ only in where they go next; an empty id
        /// means validation or saving failed, so the page stays to show the errors.
        /// </summary>
        private void _btnSave_Click(object sender, EventArgs e)
        {
	        string id = Save();
            if (id != "")
                Response.Redirect("viewevent.aspx?id=" + id);
        }

        private void _btnSaveNewTask_Click(object sender, EventArgs e)
        {
	        string id = Save();
            if (id != "")
                Response.Redirect("addedittask.aspx");
        }

        private void _btnSaveNewEvent_Click(object sender, EventArgs e)
        {
            string id = Save();
            if (id != "")
                Response.Redirect("addeditevent.aspx");
        }

        /// <summary>
        /// Passes the event's view page to goToLastPage when editing an existing event, otherwise
        /// the default page.
        /// </summary>
        private void _btnCancel_Click(object sender, EventArgs e)
        {
            if (Event!=null)
                goToLastPage("viewevent.aspx?id=" + Event.UniqueID);
            else
                goToLastPage("default.aspx");
        }

        #endregion

        #region Methods ...

        /// <summary>
        /// Builds the "Additional Information" rows inside the container: a header, a separator,
        /// two properties per row, then a closing separator and a spacer row.
        /// </summary>
        private void RenderAdditionalContent(System.Web.UI.Control ctrlContainer, CRMPropertyCollection crmProperties) 
        {
			
			TableRow headerRow = new TableRow();
			TableCell headerCell = new TableCell();
			headerCell.CssClass = "mainAreaSectionHeader";
			headerCell.VerticalAlign = VerticalAlign.Middle;
			headerCell.Wrap = false;
			headerCell.ColumnSpan = 5;
			headerCell.Controls.Add ( new LiteralControl( "<nobr>&nbsp;&nbsp;") );
			Label headerCellLabel = new Label();
            headerCellLabel.Attributes.Add("Translate", "");
			headerCellLabel.Text = "Additional Information";
			headerCell.Controls.Add(headerCellLabel);
			
			headerRow.Cells.Add(headerCell);
			ctrlContainer.Controls.Add(headerRow);

			
			TableRow separatorRow = new TableRow();
			TableCell separatorCell = new TableCell();
			separatorCell.CssClass="sectionSeparator";
			separatorCell.ColumnSpan = 5;
			separatorRow.Cells.Add(separatorCell);
			ctrlContainer.Controls.Add(separatorRow);

			// Row count is half the properties rounded up, e.g. 5 properties give 3 rows.
			int max_properties_per_row = crmProperties.Count / 2 + crmProperties.Count % 2;
			int max_cols_per_row = 2;
			// i advances inside the innermost loop, once per filled cell. Trace with 3 properties:
			// row one holds properties 0 and 1, row two holds property 2, then the break ends that
			// row, the row loop ends, and the outer increment takes i past the end.
			for (int i=0; i<crmProperties.Count; i++)
			{
				for (int j=0; j<max_properties_per_row; j++)
				{
					TableRow dataRow = new TableRow();
					ctrlContainer.Controls.Add(dataRow);
					for (int k=0; k<max_cols_per_row; k++)
					{
						TableCell fieldCell = new TableCell();
						fieldCell.CssClass = "fieldLabel";
						fieldCell.VerticalAlign = VerticalAlign.Middle;
						fieldCell.Wrap = false;
						fieldCell.Width = Unit.Percentage(25);

						Label fieldLabel = new Label();
                        fieldLabel.Attributes.Add("Translate", "");
                        fieldLabel.Text = (((CRMProperty)crmProperties[i].Value).DisplayName) + ":";
						fieldCell.Controls.Add(fieldLabel);
						
						TableCell contentCell = new TableCell();
						contentCell.Width = Unit.Percentage(25);
						contentCell.ColumnSpan = 2;
						// RenderControl picks the editor from the property's data type and adds it
						// to this cell.
						RenderControl(contentCell, crmProperties[i].Value as CRMProperty , null);
						
						dataRow.Cells.Add(fieldCell);
						dataRow.Cells.Add(contentCell);
						
                        // The last property breaks out instead of incrementing, so i never points
                        // past the collection inside the loop.
                        if (i < crmProperties.Count - 1)
                            i++;
                        else
					        break;
					}
				}
			}

			TableRow subSeparatorRow = new TableRow();
			TableCell subSeparatorCell = new TableCell();
			subSeparatorCell.CssClass="sectionSeparator";
			subSeparatorCell.ColumnSpan = 5;
			subSeparatorRow.Cells.Add(subSeparatorCell);
			ctrlContainer.Controls.Add(subSeparatorRow);

			TableRow endSectionRow = new TableRow();
			TableCell endSectionCell = new TableCell();
			endSectionCell.ColumnSpan = 5;
			endSectionCell.Height = Unit.Pixel(10);
			endSectionRow.Cells.Add(endSectionCell);
			ctrlContainer.Controls.Add(endSectionRow);
		}

        /// <summary>
        /// Builds a fresh Event for each property, loaded from the id in view state when one is
        /// stored, and hands it to the base page's renderer for the property's type; a property
        /// matching none of the type checks gets no control.
        /// </summary>
        private void RenderControl(System.Web.UI.Control ctrlContainer, CRMProperty crmProperty, LayoutProperty layoutProperty) 
        {
            alsaLixPage page = this.Page as alsaLixPage;
            mivilio.CRM.Data.Event _event = new Event(User);
            if (ViewState["ID"] != null)
                _event.Load((string) ViewState["ID"]);

            if (page == null)
                return;

            if (crmProperty.IsReference)
                page.RenderReferenceControl(_event, ctrlContainer, crmProperty, layoutProperty);
            else if (crmProperty.IsNumber || crmProperty.IsDecimal)
                page.RenderNumberControl(_event, ctrlContainer, crmProperty, layoutProperty);
            else if (crmProperty.IsBoolean)
                page.RenderBooleanControl(_event, ctrlContainer, crmProperty, layoutProperty); 
            else if (crmProperty.IsDateTime)
                page.RenderDateControl(_event, ctrlContainer, crmProperty, layoutProperty);
            else if (crmProperty.IsEnumeration)
                page.RenderDropDownControl(_event, ctrlContainer, crmProperty, layoutProperty);
            else if (crmProperty.IsString || crmProperty.IsEmail || crmProperty.IsUrl || crmProperty.IsPhone)
                page.RenderTextBoxControl(_event, ctrlContainer, crmProperty, layoutProperty);
        }

	    /// <summary>
	    /// Returns the saved event's unique id, or an empty string when validation fails or the
	    /// save hits a version conflict.
	    /// </summary>
	    private string Save()
        {
            ValidatePage(errControl);
            if (IsValid)
            {
                // Reuses the event kept in session when editing, so the save goes to the instance
                // that was loaded.
                Event _event = Event;
                if (_event == null)
                    _event = new Event(User);

                _event.AssignedTo = new CRMUser(User, _hdnusrID.Value);
                _event.Subject = _txtSubject.Text.Trim();
                
                // Obtener la fecha con la nueva decla del date picker 
                string[] dateParts = _txtTimeDue.Text.Split('-');

                int date_year = _datePicker.SelectedDate.Year;
                int date_month = _datePicker.SelectedDate.Month;
                int date_day = _datePicker.SelectedDate.Day;

                // Fields 3, 4 and 5 of the dash-separated text are taken as hour, minute and
                // second, e.g. text ending in -14-30-00 gives 14:30:00 on the picked date; text
                // with fewer than six fields throws IndexOutOfRangeException.
                int date_hour = int.Parse(dateParts[3]);
                int date_minute = int.Parse(dateParts[4]);
                int date_second = int.Parse(dateParts[5]);

                DateTime dateTime = new DateTime(date_year, date_month, date_day, date_hour, date_minute, date_second);

                _event.DateDue = dateTime;
                // The hour and minute combos combine into the duration, e.g. 1 and 30 give
                // 1:30:00.
                _event.Duration = new TimeSpan( Convert.ToInt32( _ddlDurationHours.SelectedValue ) , 
                                                Convert.ToInt32( _ddlDurationMinutes.SelectedValue ) , 0 ); 
                _event.Description =  _txtDescription.Text;
                _event.IsPrivate = chkIsPrivate.Checked;
                _event.IsAllDayEvent = chkAllDayEvents.Checked;
                _event.Location = _txtLocation.Text;
                _event.Type = _ddlType.SelectedValue;

                // The related list is rebuilt from scratch, so an emptied picker removes that
                // link; the picker's id together with its combo's type name identifies the object.
                _event.RelatedTo.Clear();
                if (_boPicker1.BOUniqueID.Trim().Length > 0)
                {
                    BusinessObject bo = BusinessObject.GetBusinessObject( User, "mivilio.CRM.Data." + _ddlBOs1.SelectedValue, _boPicker1.BOUniqueID.Trim()  );
                    _event.RelatedTo.Add(bo);
                }
                if (_boPicker2.BOUniqueID.Trim().Length > 0)
                {
                    BusinessObject bo = BusinessObject.GetBusinessObject( User, "mivilio.CRM.Data." + _ddlBOs2.SelectedValue, _boPicker2.BOUniqueID.Trim() );
                    _event.RelatedTo.Add(bo);
                }

                // Custom properties are copied inside the try, just before saving, so an
                // InvalidVersionException from Save is reported through errControl instead of
                // escaping.
                try
                {
                    SetEventProperties( _event );
                    _event.Save();
                }
                catch( Data.Exceptions.InvalidVersionException )
                {
        	        // The message is formatted with the current request URL.
        	        errControl.Errors.Add(new ErrorMessage(string.Format(Resources.GetString("ErrorMessage.VersionAltered.Text"), Request.Url)));
                    return "";
                }
                return _event.UniqueID;
            }
            return "";
	    }

        private void SetEventProperties( mivilio.CRM.Data.Event _event )
        {
            foreach ( CRMProperty property in _properties ) 
                SetEventProperty( _event , property );
        }

        /// <summary>
        /// Reads the value from the dynamic control with the property's id and writes it through
        /// BusinessObject.SetProperty; a missing control leaves the property as it is.
        /// </summary>
        private void SetEventProperty( mivilio.CRM.Data.Event _event, CRMProperty _property )
        {
            Control ctrl = FindControl( _CTRL_PREFIX + _property.Key  );

            if (ctrl == null)
                return;

            if (_property == null)
                return;

            object val = null;
            if (ctrl is CheckBox)
                val = ((CheckBox)ctrl).Checked;
            else if (ctrl is mivilio.CRM.Web.UI.Controls.DatePicker)
            {
                val = ((mivilio.CRM.Web.UI.Controls.DatePicker)ctrl).SelectedDate;
                // An unset date returns early, so the event keeps its stored value instead of
                // getting MinValue.
                if ((DateTime)val == DateTime.MinValue)
                    return;
            }
            else if (ctrl is mivilio.CRM.Web.UI.Controls.BOPicker)
            {
                val = null;
                mivilio.CRM.Web.UI.Controls.BOPicker picker = ctrl as mivilio.CRM.Web.UI.Controls.BOPicker;
                // An empty picker leaves val null, and null is what SetProperty receives.
                if (picker.BOUniqueID.Length > 0)
                    val = mivilio.CRM.Data.BusinessObject.GetBusinessObject( this.User, picker.BOType, picker.BOUniqueID);
            }
            else if (ctrl is RadNumericTextBox)
            {
                RadNumericTextBox rn = ctrl as RadNumericTextBox;
                // An empty number box stores decimal.MinValue or int.MinValue as the empty marker,
                // matching the property's type.
                if (rn.Text.Trim().Length == 0)
                    val = _property.IsDecimal ? (object)decimal.MinValue : (object)int.MinValue;
                else
                    val = (_property.IsDecimal ? (object)Convert.ToDecimal(rn.Value) : (object)Convert.ToInt32(rn.Value));
            }
            else if (ctrl is RadComboBox)
                val =((RadComboBox)ctrl).SelectedValue;
            else if (ctrl is TextBox)
                val =((TextBox)ctrl).Text;
            else if (ctrl is RadTextBox)
                val =((RadTextBox)ctrl).Text;


            // When the control matches none of the types above, val stays null.
            mivilio.CRM.Data.BusinessObject.SetProperty(_event, _property, val);
        }

        #endregion

		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Page_Init handler is attached before
		/// the Init event is raised.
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
            this._ddlBOs1.SelectedIndexChanged  += new RadComboBoxSelectedIndexChangedEventHandler(this._ddlBOs1_SelectedIndexChanged);
            this._ddlBOs2.SelectedIndexChanged  += new RadComboBoxSelectedIndexChangedEventHandler(this._ddlBOs2_SelectedIndexChanged);
            this._btnSave.Click                 += new System.EventHandler(this._btnSave_Click);
            this._btnSaveNewTask.Click          += new System.EventHandler(this._btnSaveNewTask_Click);
            this._btnSaveNewEvent.Click         += new System.EventHandler(this._btnSaveNewEvent_Click);
            this._btnCancel.Click               += new System.EventHandler(this._btnCancel_Click);
            this.Load                           += new System.EventHandler(this.Page_Load);
            this.Init                           += new System.EventHandler(this.Page_Init);
		}

        #region Accessors ...

        /// <summary>
        /// Created on first use for the current user and reused afterwards.
        /// </summary>
        protected CRMMetaDataManager MetaDataManager
        {
            get
            {
                if ( _mdManager == null )
                    _mdManager = new CRMMetaDataManager( User );
                return _mdManager;
            }
        }

        /// <summary>
        /// Taken from the hosting alsaLixPage on first use; this property hides the standard
        /// Page.User, so User in this class means this CRM user.
        /// </summary>
        protected ICRMUser User
        {
            get
            {
                if( _user == null  )
                    _user = ((alsaLixPage)Page).User;
                return _user;
            }
        }

        /// <summary>
        /// This is used to preserve the Event that is being asked to be opened through a delegated 
        /// control. After the delegated control done its job it will use this reference to continue
        /// its usefull live.
        /// </summary>
        private Event Event
        {
            set 
            { 
                // The key is OPENED_EVENT plus the id parameter, so each opened event has its own
                // slot, and a request without an id uses the bare prefix.
                Session["OPENED_EVENT" + Request["id"]] = value;
            }
            get 
            { 
                // Returns null when nothing of type Event is stored under that key.
                return Session["OPENED_EVENT" + Request["id"]] as mivilio.CRM.Data.Event;
            }
        }

        #endregion
    }
}
