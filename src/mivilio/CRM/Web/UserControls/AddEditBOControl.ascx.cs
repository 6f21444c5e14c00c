/*
 * Builds an add/edit form for a business object held in session state and writes the posted values
 * back into it. Setting BusinessObject stores the object under a key built from the request's
 * "bot" and "id" values, and InitializeContent returns early until that is done. InitializeContent
 * fills the header, applies any copy-from Parameters, then builds one table per group of the
 * AddEdit page layout, passing each property to the hosting alsaLixPage's Render*Control methods.
 * SaveData runs the page validators, walks the same layout to read each control named "_boCtrl_"
 * plus property name back into the object, and saves it. The three buttons only raise events and
 * never save anything themselves.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Drawing.Imaging;
using Telerik.WebControls;
using log4net;
using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.UO;
using mivilio.CRM.Web.UI.Controls;



namespace mivilio.CRM.Web.UserControls
{
	public partial class AddEditBOControl : System.Web.UI.UserControl
	{
		/// <summary>
		/// The logger is named after the declaring type, so its output can be filtered to this
		/// control.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		#region variables
        /// <summary>
        /// Starts true on each request and is only ever set to false, by ValidatePage.
        /// </summary>
        private bool _isValid = true;
        /// <summary>
        /// Kept in a plain field rather than ViewState, so it must be set again on every request
        /// before InitializeContent runs.
        /// </summary>
        private System.Collections.ArrayList _parameters = null;
		
        protected mivilio.CRM.Web.UI.Controls.Error errControl;
		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.Button _btnSaveAndNew;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected System.Web.UI.WebControls.Image _imgBO;
		protected System.Web.UI.WebControls.Label _lblViewBO;
		protected System.Web.UI.WebControls.Label _lblBOName;
		protected System.Web.UI.WebControls.PlaceHolder _plhBO;

        private CRMMetaDataManager _mdManager;
        private ICRMUser _user;
		#endregion

        #region events

        public event EventHandler CancelAddEdit;
        public event EventHandler SaveBO;
        public event EventHandler SaveAndNewBO;

        #endregion

        #region methods

        /// <summary>
        /// Needs a business object in session, so BusinessObject must be set first. The resource
        /// keys are built from the type name: for a type named Account the heading key is
        /// "AddEditBOPage.Account._lblViewBO.Text".
        /// </summary>
        public void InitializeContent()
        {
            if (this.BusinessObject == null) return;

            this._imgBO.ImageUrl = utils.CommonFunctions.getBOImageBig(this.BusinessObject.GetType());
            this._lblViewBO.Text = Resources.GetString(string.Format("AddEditBOPage.{0}._lblViewBO.Text", this.BusinessObject.GetType().Name));
            // An existing object shows its own display name, HTML-encoded because it is user data.
            // A new object shows a resource text instead.
            if (!this.BusinessObject.IsNew)
                this._lblBOName.Text = HttpUtility.HtmlEncode(this.BusinessObject.DisplayName);
            else
                this._lblBOName.Text = Resources.GetString(string.Format("AddEditBOPage.{0}._lblBOName.Text", this.BusinessObject.GetType().Name));
            #region Copy from BO
            //copy from existing BO type must be sent as parameter
            if (this.Parameters != null)
            {
                // Each entry has the form "property|id". For "Account|17" the Account reference
                // property on the new object is set to the object loaded with id 17. Entries with
                // fewer than two parts, an empty id, an unknown property or a non-reference
                // property are skipped. Parts after the second are ignored.
                foreach (string item in this.Parameters)
                {
                    string[] parts = item.Split('|');
                    if (parts.Length >= 2)
                    {
                        string prop = parts[0];
                        string id = parts[1];
                         // Use FindPropertyIncludingStatic, because you can use copy from values from old bo to new bo.
                        CRMProperty prop1 = MetaDataManager.FindPropertyIncludingStatic(this.BusinessObject.GetType().FullName, prop); ;
                        if (prop1 != null && id != "" && prop1.IsReference)
                        {
                            // The type to create is looked up with the property name itself, so
                            // the property name has to match a type name known to the metadata.
                            BusinessObject bo = BusinessObject.CreateBusinessObject(this.User, MetaDataManager.FindType(prop).Key);
                            bo.Load(id);
                            BusinessObject.SetProperty(this.BusinessObject, prop1, bo);
                        }
                    }
                }
            }
            #endregion
            //load layout
            this.RenderLayout();
           
        }

        /// <summary>
        /// Adds one error message per failing validator to err and highlights the control it
        /// validates. It also clears the highlight on controls that now pass.
        /// </summary>
        private void ValidatePage(mivilio.CRM.Web.UI.Controls.Error err)
        {
            // Holds the IDs of controls already handled in this pass. If a second validator on the
            // same control passes, it must not remove the highlight that an earlier failing
            // validator set.
            StringCollection vGroups = new StringCollection();

            foreach (BaseValidator validator in this.Page.Validators)
            {
                WebControl wcontrol = null;
                HtmlControl hcontrol = null;
                if (validator.ControlToValidate.Length > 0)
                {
                    // The control is looked up inside this user control's naming container. A
                    // validator whose target lives elsewhere leaves both variables null, so only
                    // its message is recorded.
                    wcontrol = this.FindControl(validator.ControlToValidate) as WebControl;

                    if (wcontrol == null)
                        hcontrol = this.FindControl(validator.ControlToValidate) as HtmlControl;
                }

                if (!validator.IsValid)
                {
                    err.Errors.Add(new mivilio.CRM.Web.UI.Controls.ErrorMessage(validator.ErrorMessage));

                    if (wcontrol != null)
                        wcontrol.Attributes.Add("style", "background-color:#fef2e5;border-color:#fbd7af");
                    else
                        if (hcontrol != null) hcontrol.Attributes.Add("style", "background-color:#fef2e5;border-color:#fbd7af");

                    this.IsValid = false;
                }
                else
                {
                    if (wcontrol != null)
                    {
                        if (!vGroups.Contains(wcontrol.ID))
                            wcontrol.Attributes.Remove("style");
                    }
                    else
                        if (hcontrol != null && !vGroups.Contains(hcontrol.ID))
                            hcontrol.Attributes.Remove("style");
                }

                // Recorded after the check, so the first validator on a control may clear its
                // style but later ones may not.
                if (validator.ControlToValidate.Length > 0)
                    vGroups.Add(validator.ControlToValidate);
            }
        }

		/// <summary>
		/// Clearing the placeholder first keeps repeated calls from stacking duplicate tables. A
		/// null layout leaves the form empty.
		/// </summary>
		private void RenderLayout()
		{
			// Render controls
			this._plhBO.Controls.Clear();

            PageLayout layout = PageLayout.GetLayout(this.User, this.BusinessObject.GetType(), PageLayoutType.AddEdit);

			
			if (layout != null)
			{
				foreach(LayoutGroup group in layout.Groups)
				{					
                    RenderGroup(this._plhBO, group);
                    this._plhBO.Controls.Add(new LiteralControl("<br/>"));
                }
			}
		}

        /// <summary>
        /// Each layout column becomes a pair of cells: a 20% label cell and a control cell. With
        /// one column the pair is 20+80; with two it is 20+30+20+30, which fills 100%.
        /// </summary>
        private void RenderGroup(Control ctrl, LayoutGroup group)
        { 
            //Create a group table
            Table table = new Table();
            table.Width = Unit.Percentage(100);
            ctrl.Controls.Add(table);

            int colCount = group.Columns.Count;
            if (colCount > 0)
            {
                int rowCount = group.Columns[0].ColumnItems.Count;
                for (int i = 0; i < rowCount; i++)
                {
                    TableRow row = new TableRow();
                    table.Rows.Add(row);
                    for (int j = 0; j < colCount; j++)
                    {
                        TableCell cell = new TableCell();
                        cell.CssClass = "fieldLabel";
                        cell.VerticalAlign = VerticalAlign.Middle;
                        cell.Wrap = false;
                        cell.Width = Unit.Percentage(20);
                        row.Cells.Add(cell);
                        TableCell cell1 = new TableCell();
                        cell1.Width = Unit.Percentage(colCount == 1 ? 80 : 30);
                        row.Cells.Add(cell1);
                        RenderLayoutCell(cell, cell1, group.Columns[j].ColumnItems[i]);
                    }
                }
            }
            TableCell cellGroup = null;
            //add separators
            TableRow sepRow = new TableRow();
            cellGroup = new TableCell();
            cellGroup.CssClass = "sectionSeparator";
            // Spanning 5 cells covers the widest case of two label/control pairs (4 cells).
            cellGroup.ColumnSpan = 5;
            sepRow.Cells.Add(cellGroup);
            // The separator is inserted at index 0, and the header is later inserted at index 0
            // too. The final order is header, separator, item rows, then the closing separator.
            table.Rows.AddAt(0, sepRow);
            TableRow sepRow1 = new TableRow();
            cellGroup = new TableCell();
            cellGroup.CssClass = "sectionSeparator";
            cellGroup.ColumnSpan = 5;
            sepRow1.Cells.Add(cellGroup);
            table.Rows.Add(sepRow1);
            TableRow row0 = new TableRow();
            row0.CssClass = "mainAreaSectionHeader";
            cellGroup = new TableCell();
            cellGroup.ColumnSpan = 5;
            cellGroup.Controls.Add(new LiteralControl("<nobr>&nbsp;&nbsp;"));
            // The group title is written as raw markup, without encoding.
            cellGroup.Controls.Add(new LiteralControl(group.Title));
            cellGroup.Controls.Add(new LiteralControl("</nobr>"));
            row0.Cells.Add(cellGroup);
            table.Rows.AddAt(0, row0);
           
        }

        /// <summary>
        /// Dispatches on the cell's type. Empty cells get a non-breaking space so the row keeps its
        /// height; any other type leaves both cells blank.
        /// </summary>
        private void RenderLayoutCell(TableCell itemLabelCell, TableCell itemControlCell, LayoutCell layoutCell)
        {
            if (itemLabelCell == null) throw new ArgumentNullException("itemLabelCell");
            if (itemControlCell == null) throw new ArgumentNullException("itemControlCell");
            if (layoutCell == null) throw new ArgumentNullException("layoutCell");

            if (layoutCell is LayoutEmpty)
                itemLabelCell.Text = "&nbsp;";
            
            if (layoutCell is LayoutProperty)
                this.RenderProperty(itemLabelCell, itemControlCell, layoutCell as LayoutProperty);

            if (layoutCell is LayoutItem)
                this.RenderItem(itemLabelCell, itemControlCell, layoutCell as LayoutItem);    
        }

        /// <summary>
        /// If the property is not found on the object's type, the error is logged and both cells
        /// stay empty, so one bad layout entry does not break the form.
        /// </summary>
        private void RenderProperty(TableCell itemLabelCell, TableCell itemControlCell, LayoutProperty layoutProperty)
        {
            if (itemLabelCell == null) throw new ArgumentNullException("itemLabelCell");
            if (itemControlCell == null) throw new ArgumentNullException("itemControlCell");
            if (layoutProperty == null) throw new ArgumentNullException("layoutProperty");

            CRMProperty crmProperty = this.MetaDataManager.FindPropertyIncludingStatic(this.BusinessObject.GetType().FullName, layoutProperty.Name);

            if (crmProperty == null)
                _log.Error(string.Format("The property '{0}' doest not exist on {1}", layoutProperty.Name, this.BusinessObject.GetType().FullName));
            else
            {
                string title = crmProperty.DisplayName;
                if (layoutProperty.Title != null && layoutProperty.Title != string.Empty)
                    title = layoutProperty.Title;
                // The label is prefixed with "*" when either the metadata or the layout marks the
                // property mandatory, giving for example "*&nbsp;Name:&nbsp;".
                itemLabelCell.Text = string.Format("{0}&nbsp;{1}:&nbsp;", (crmProperty.IsMandatory || layoutProperty.IsMandatory) ? "*" : string.Empty, title);
                this.RenderControl(itemControlCell, crmProperty, layoutProperty);
            }
        }

        /// <summary>
        /// Renders several properties into one control cell under a single label. This label never
        /// gets the mandatory asterisk.
        /// </summary>
        private void RenderItem(TableCell itemLabelCell, TableCell itemControlCell, LayoutItem layoutItem)
        {
            if (itemLabelCell == null) throw new ArgumentNullException("itemLabelCell");
            if (itemControlCell == null) throw new ArgumentNullException("itemControlCell");
            if (layoutItem == null) throw new ArgumentNullException("layoutItem");

            string title = string.Empty;
            if (layoutItem.Title != null && layoutItem.Title != string.Empty)
                title = layoutItem.Title;

            itemLabelCell.Text = string.Format("{0}&nbsp;{1}:&nbsp;", string.Empty, title);

            foreach (ColumnItem item in layoutItem.Children)
                if (item is LayoutProperty)
                {
                    LayoutProperty lprop = item as LayoutProperty;
                    CRMProperty crmProperty = this.MetaDataManager.FindPropertyIncludingStatic(this.BusinessObject.GetType().FullName, lprop.Name);
                    if (crmProperty == null)
                        _log.Error(string.Format("The property '{0}' doest not exist on {1}", lprop.Name, this.BusinessObject.GetType().FullName));
                    else
                        this.RenderControl(itemControlCell, crmProperty, lprop);
                }
        }

        /// <summary>
        /// The branches are checked in order, so the first matching kind wins, reference first. A
        /// property of none of these kinds renders nothing.
        /// </summary>
        private void RenderControl(TableCell cell, CRMProperty crmProperty, LayoutProperty layoutProperty)
        {
            // temp. solution until multiple products.
            Opportunity op = this.BusinessObject as Opportunity;
            // Sets the flag on the layout property object itself, so it stays set for anything
            // that reads this layout property afterwards.
            if (op!=null && op.Products.Count > 0 && crmProperty.FieldName.ToLower() == "amount")
                layoutProperty.IsReadOnly = true;
            
            // Rendering needs the alsaLixPage helpers. On any other page the cell is left empty,
            // although the read-only flag above has already been set.
            if (!(this.Page is mivilio.CRM.Web.UI.alsaLixPage))
                return;

            alsaLixPage page = this.Page as alsaLixPage;
            if (crmProperty.IsReference)
                page.RenderReferenceControl(BusinessObject, cell, crmProperty, layoutProperty);
            else if (crmProperty.IsNumber || crmProperty.IsDecimal)
                page.RenderNumberControl(BusinessObject, cell, crmProperty, layoutProperty);
            else if (crmProperty.IsBoolean)
                page.RenderBooleanControl(BusinessObject, cell, crmProperty, layoutProperty);
            else if (crmProperty.IsDateTime)
                page.RenderDateControl(BusinessObject, cell, crmProperty, layoutProperty);
            else if (crmProperty.IsEnumeration)
                page.RenderDropDownControl(BusinessObject, cell, crmProperty, layoutProperty);
            //txt's
            else if (crmProperty.IsString || crmProperty.IsEmail || crmProperty.IsUrl || crmProperty.IsPhone)
                page.RenderTextBoxControl(BusinessObject, cell, crmProperty, layoutProperty);
        }

		#endregion

        #region properties

        /// <summary>
        /// The session key mixes in the request's "bot" and "id" values. With bot=Account and id=42
        /// it is "ADDEDIT_BUSINESSOBJECTAccount42", so forms for different records in one session
        /// do not overwrite each other. The getter returns null until the setter has run for the
        /// same query values.
        /// </summary>
        public mivilio.CRM.Data.BusinessObject BusinessObject
        {
            get
            {
                return this.Session["ADDEDIT_BUSINESSOBJECT" + Request["bot"] + Request["id"]] as mivilio.CRM.Data.BusinessObject;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                mivilio.CRM.Data.BusinessObject bo = value;
                this.Session["ADDEDIT_BUSINESSOBJECT" + Request["bot"] + Request["id"]] = bo;
                this.BOType = bo.GetType().Name;
                // New objects have no UniqueID yet, so BOID keeps its previous value (empty by
                // default).
                if (!bo.IsNew) this.BOID = bo.UniqueID;
               
            }
        }

        private string BOID
        {
            get { return (this.ViewState["boID"] != null) ? (string)this.ViewState["boID"] : string.Empty; }
            set { this.ViewState["boID"] = value; }
        }
        private string BOType
        {
            get { return (this.ViewState["boType"] != null) ? (string)this.ViewState["boType"] : string.Empty; }
            set { this.ViewState["boType"] = value; }
        }

		/// <summary>
		/// Returns the saved object's UniqueID, or an empty string when validation fails or one of
		/// the three known save exceptions is caught. In those cases the reason is added to
		/// errControl. Other exceptions propagate to the caller.
		/// </summary>
		public string SaveData()
		{
            this.ValidatePage(this.errControl);
            if (IsValid)
            {
                try
                {
                    // For a clone, the session object is replaced with a fresh object of the same
                    // type before the controls are read. The save therefore creates a new record
                    // filled only from the posted form values.
                    if(IsClone)
                        this.BusinessObject = BusinessObject.CreateBusinessObject(User, BusinessObject.GetType()); 

                    // The layout is fetched again rather than reused from rendering. It must match
                    // the one used by RenderLayout, or controls go unread.
                    PageLayout pageLayout = PageLayout.GetLayout(this.User, this.BusinessObject.GetType(), PageLayoutType.AddEdit);
				    SetBOProperties(BusinessObject, pageLayout);
				    BusinessObject.Save();
                }
                catch (mivilio.CRM.Data.Exceptions.InvalidAccountNameException)
                {
                    this.errControl.Errors.Add(new mivilio.CRM.Web.UI.Controls.ErrorMessage(string.Format(Resources.GetString("ErrorMessage.DuplicateAccountName.Text"),BusinessObject.DisplayName)));
                    return string.Empty;
                }
                catch (mivilio.CRM.Data.Exceptions.InvalidVersionException)
                {
                    this.errControl.Errors.Add(new mivilio.CRM.Web.UI.Controls.ErrorMessage(string.Format(Resources.GetString("ErrorMessage.VersionAltered.Text"), BusinessObject.DisplayName, Request.Url)));
                    return string.Empty;
                }
                catch (mivilio.CRM.Data.Exceptions.BusinessObjectsLimitReachedException)
                {
                    this.errControl.Errors.Add(new mivilio.CRM.Web.UI.Controls.ErrorMessage(Resources.GetString("ErrorMessage.LicenseLimitReached.Text")));
                    return string.Empty;
                }
                ((alsaLixPage)this.Page).AddRecentVisitedBO(BusinessObject.UniqueID, (BusinessObject.GetType()), BusinessObject.DisplayName);
                return BusinessObject.UniqueID;
            }
            else
                return string.Empty;
		}
		
        /// <summary>
        /// Walks the same group, column and item structure that RenderGroup and RenderItem render.
        /// Children of a LayoutItem are read one level deep only.
        /// </summary>
        private void SetBOProperties(BusinessObject bo, PageLayout pageLayout)
		{
            foreach (LayoutGroup group in pageLayout.Groups)
            {
                foreach (LayoutColumn lcol in group.Columns)
                {
                    //iterate thru column items
                    foreach (ColumnItem cItem in lcol.ColumnItems)
                        if (cItem is LayoutProperty)
                        {
                            LayoutProperty layoutProperty = cItem as LayoutProperty;
                            SetBOProperty(bo, layoutProperty);
                        }
                        else
                            if (cItem is LayoutItem)
                            {
                                LayoutItem layoutItem = cItem as LayoutItem;
                                foreach (ColumnItem childItem in layoutItem.Children)
                                    if (childItem is LayoutProperty)
                                    {
                                        LayoutProperty layoutProperty = childItem as LayoutProperty;
                                        SetBOProperty(bo, layoutProperty);
                                    }
                            }
                }
            }
        
        }

        /// <summary>
        /// Controls are matched by the ID "_boCtrl_" plus the property name inside this naming
        /// container. If no control is found, or the property is unknown, the property is left
        /// unchanged.
        /// </summary>
        private void SetBOProperty(BusinessObject bo, LayoutProperty layoutProperty)
        {
            Control ctrl = this.FindControl("_boCtrl_" + layoutProperty.Name);
            if (ctrl == null)
                return;
            CRMProperty crmProperty = this.MetaDataManager.FindPropertyIncludingStatic(this.BusinessObject.GetType().FullName, layoutProperty.Name);
            if (crmProperty == null)
                return;

            // A control of a type not handled below sets the property to null.
            object value = null;
            if (ctrl is CheckBox) 
                value = (ctrl as CheckBox).Checked;
            else if (ctrl is DatePicker)
                value = (ctrl as DatePicker).SelectedDate;
            else if (ctrl is BOPicker)
                {
                    value = null;
                    BOPicker pick = ctrl as BOPicker;
                    // An empty picker sets the reference to null instead of loading an object.
                    if (pick.BOUniqueID.Length > 0)
                        value = BusinessObject.GetBusinessObject(this.User, pick.BOType, pick.BOUniqueID);
                }
            else if (ctrl is RadNumericTextBox)
                {
                    RadNumericTextBox bt = ctrl as RadNumericTextBox;
                    // A blank numeric box is stored as Decimal.MinValue or Int32.MinValue,
                    // depending on whether the property is decimal. A filled box is converted to
                    // that type.
                    if (bt.Text.Trim().Length == 0)
                        if (crmProperty.IsDecimal)
                            value = Decimal.MinValue;
                        else
                            value = Int32.MinValue;
                    else
                        if (crmProperty.IsDecimal)
                            value = Convert.ToDecimal(bt.Value);
                        else
                            value = Convert.ToInt32(bt.Value);

                }
            else if (ctrl is RadComboBox)
                value = (ctrl as RadComboBox).SelectedValue;
            else if (ctrl is TextBox)
                value = (ctrl as TextBox).Text;
            else if (ctrl is RadTextBox)
                value = (ctrl as RadTextBox).Text;

            // Writes to bo, while the property lookup above uses the session object's type. In
            // SaveData both are the same object.
            BusinessObject.SetProperty(bo, layoutProperty.Name, value);
        }

		#endregion

        #region eventHandlers

		private void Control_Init(object sender, System.EventArgs e)
		{
		}

		private void Control_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// The button only raises SaveBO. Validation and saving happen in SaveData, which this
		/// control never calls itself.
		/// </summary>
		private void _btnSave_Click(object sender, System.EventArgs e)
		{
		    this.OnSave(sender, e);
		}

        protected virtual void OnSave(object sender, System.EventArgs e)
        {
            if (this.SaveBO != null)
                this.SaveBO(sender, e);
        }

        /// <summary>
        /// Raises SaveAndNewBO without saving. Whatever handles the event decides what follows.
        /// </summary>
        private void _btnSaveAndNew_Click(object sender, System.EventArgs e)
        {
            this.OnSaveAndNew(sender, e);
        }

        protected virtual void OnSaveAndNew(object sender, System.EventArgs e)
        {
            if (this.SaveAndNewBO != null)
                this.SaveAndNewBO(sender, e);
        }

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
            this.OnCancel(sender, e);
		}

        protected virtual void OnCancel(object sender, System.EventArgs e)
        {
            if (this.CancelAddEdit != null)
                this.CancelAddEdit(sender, e);
        }

        #endregion

        #region ASP.NET Generated

        /// <summary>
        /// Handlers are wired before base.OnInit raises the Init event, so Control_Init is attached
        /// in time to receive it.
        /// </summary>
        override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			this.InitializeComponent(); 
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._btnSave.Click +=new System.EventHandler(this._btnSave_Click);
            this._btnSaveAndNew.Click += new System.EventHandler(this._btnSaveAndNew_Click);
			this._btnCancel.Click +=new System.EventHandler(this._btnCancel_Click);
			this.Init +=new System.EventHandler(this.Control_Init);
			this.Load +=new System.EventHandler(this.Control_Load);			
		}

        #endregion

        /// <summary>
        /// Cached for the control's lifetime. The first use requires the page to be an alsaLixPage
        /// whose User implements ICRMUser.
        /// </summary>
        protected ICRMUser User
        {
            get
            {
                if (this._user == null)
                    this._user = (ICRMUser)((alsaLixPage)this.Page).User;

                return _user;
            }
        }

        /// <summary>
        /// Created lazily from User, so it also requires an alsaLixPage host. One instance is
        /// shared by all property lookups in this request.
        /// </summary>
        protected CRMMetaDataManager MetaDataManager
        {
            get
            {
                if (this._mdManager == null)
                    this._mdManager = new CRMMetaDataManager(this.User);

                return this._mdManager;
            }
        }

        /// <summary>
        /// Reflects only the latest ValidatePage call within this request.
        /// </summary>
        protected bool IsValid
        {
            get { return this._isValid; }
            set { this._isValid = value; }
        }

        /// <summary>
        /// Read from application state on every access. If the "ResourceManager" entry is missing
        /// or of another type, this returns null.
        /// </summary>
        CRMWebResourceManager Resources
        {
            get { return Application["ResourceManager"] as CRMWebResourceManager; }
        }
        public ArrayList Parameters
        {
            set { _parameters = value; }
            get { return _parameters; }
        }

        /// <summary>
        /// Kept in ViewState, so the flag survives postbacks until SaveData runs. Defaults to false
        /// when never set.
        /// </summary>
        public bool IsClone
        {
            set { this.ViewState["isClone"] = value; }
            get { return this.ViewState["isClone"] != null ? (bool)this.ViewState["isClone"] : false; }
        }
    }

}
