/*
 * Shows one list of business objects that belong to a master record: a title, a set of command
 * buttons and a CRMWebGrid paged at five rows. A host calls LoadData to store the related type,
 * the master type and the master ID in ViewState, and to hand over the collection, which is kept
 * only in fields for the current request. In OnInit, InitializeControls creates the grid, attaches
 * row handlers chosen from the collection's runtime type, and has InsertButtons add the buttons
 * and title. NeedDataSource later pairs a column layout from CreateRelatedListView with the
 * collection. The buttons redirect to add or edit pages with the master type name and ID in the
 * query string, and the row handlers rewrite cell text and links from the row object or the master
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Security;
using mivilio.CRM.Web.ServerControls;
using mivilio.CRM.Web.UI;
using Telerik.WebControls;

namespace mivilio.CRM.Web.UserControls
{
    /// <summary>
    /// Across requests it keeps only the ViewState entries written by Title and LoadData. The
    /// collection must be passed through LoadData again on each request before the grid can be
    /// bound.
    /// </summary>
    public class ViewRelatedList : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Label _lblTitle;
        protected System.Web.UI.WebControls.Label _lblNoItems;
        /// <summary>
        /// InitializeControls overwrites this field with a grid built in code, so anything it held
        /// before OnInit is discarded.
        /// </summary>
        protected CRMWebGrid _dgRelatedBOs;
        /// <summary>
        /// InsertButtons fills this with the per-type buttons and the spacers between them.
        /// </summary>
        protected System.Web.UI.WebControls.PlaceHolder _plhButtons;
        /// <summary>
        /// Hosts the grid that InitializeControls creates.
        /// </summary>
        protected System.Web.UI.WebControls.PlaceHolder _plhGrid;

        /// <summary>
        /// Forwarded to the grid's DeleteIDs event in InitializeControls. Only handlers already
        /// attached when OnInit runs are carried over.
        /// </summary>
        public event CRMWebGridDeleteIDs DeleteTypedBOs;

        #region Event Handlers
        #region Page Events
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                
            }
        }

        /// <summary>
        /// Called when the grid asks for rows. If LoadData has not supplied a collection in this
        /// request, the grid is left without a data source.
        /// </summary>
        private void _dgRelatedBOs_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
        {
            if (_list != null)
            {
                // A fresh View is built on every call, so the columns follow RelatedListBOType as
                // ViewState holds it at that moment. The layout is assigned before the data
                // source.
                _dgRelatedBOs.DataView = CreateRelatedListView(RelatedListBOType);
                _dgRelatedBOs.DataSource = _list;
            }
        }

        private void _lblTitle_PreRender(object sender, System.EventArgs e)
        {
        }
        #endregion
        #region Button Events
        /// <summary>
        /// The master type's own name is the query key for the master ID. For a Contact list under
        /// a master type named Account with ID 42, the URL is
        /// ~/aebo.aspx?bot=Contact&amp;Account=42.
        /// </summary>
        private void _btnAddBO_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("~/aebo.aspx?bot=" + Server.UrlEncode(RelatedListBOType.Name) + "&" + MasterBOType.Name + "=" + Server.UrlEncode(MasterBOID));
        }

        private void _btnAddTask_Click(object sender, System.EventArgs e)
        {
            // Sends only the master type name as key and the encoded ID. No related-type parameter
            // is passed.
            Response.Redirect("~/addedittask.aspx?" + MasterBOType.Name + "=" + Server.UrlEncode(MasterBOID));
        }

        private void _btnAddEvent_Click(object sender, System.EventArgs e)
        {
            // Same shape as the task redirect, except that the master type name used as the key is
            // URL-encoded here.
            Response.Redirect("~/addeditevent.aspx?" + Server.UrlEncode(MasterBOType.Name) + "=" + Server.UrlEncode(MasterBOID));
        }

        private void _btnAddDocument_Click(object sender, System.EventArgs e)
        {
            // ResolveUrl turns the ~ prefix into an application path before redirecting. bot
            // carries the master type name and boid carries the master ID.
            Response.Redirect(ResolveUrl("~/doc/documentupload.aspx?bot=" + Server.UrlEncode(MasterBOType.Name) + "&boid=" + Server.UrlEncode(MasterBOID)));
        }

        private void _btnAddNote_Click(object sender, System.EventArgs e)
        {
            // Uses the same bot and boid pair as the document upload, on the note editor page.
            Response.Redirect("~/addeditnote.aspx?bot=" + Server.UrlEncode(MasterBOType.Name) + "&boid=" + Server.UrlEncode(MasterBOID));
        }

        private void _btnLogActivity_Click(object sender, System.EventArgs e)
        {
            // Opens the activity log page for the master record, again through bot and boid.
            Response.Redirect("~/logactivity.aspx?bot=" + Server.UrlEncode(MasterBOType.Name) + "&boid=" + Server.UrlEncode(MasterBOID));
        }

        private void _btnAdd2PriceList_Click(object sender, System.EventArgs e)
        {
            // Treats MasterBOID as a product ID. InsertButtons attaches this handler only for a
            // PriceList list, where the row handler also reads MasterBOID as the product.
            Response.Redirect(ResolveUrl("~/tools/Product2PriceLists.aspx?productID=" + Server.UrlEncode(MasterBOID)), true);
            
        }

        private void _btnAddProduct_Click(object sender, System.EventArgs e)
        {
            // Redirect with true ends the response, so after the Opportunity branch fires the
            // Order check is never reached. A master of any other type gets no redirect, and the
            // postback completes normally.
            if (MasterBOType == typeof(Opportunity))
            {
                Response.Redirect(ResolveUrl("~/tools/pro2opp.aspx?id=" + MasterBOID), true);
            }
            if (MasterBOType == typeof(Order))
            {
                Response.Redirect(ResolveUrl("~/tools/pro2ord.aspx?id=" + MasterBOID), true);
            }
        }

        private void _btnEditAllProducts_Click(object sender, System.EventArgs e)
        {
            // Same dispatch as _btnAddProduct_Click, but to the pages that edit all product lines
            // at once. These pages are keyed by opportunityID or orderID instead of id.
            if (MasterBOType == typeof(Opportunity))
            {
                Response.Redirect(ResolveUrl("~/tools/epros2opp.aspx?opportunityID=" + MasterBOID), true);
            }
            if (MasterBOType == typeof(Order))
            {
                Response.Redirect(ResolveUrl("~/tools/epros2ord.aspx?orderID=" + MasterBOID), true);
            }
        }
        private void _btnSendAnEmail_Click(object sender, System.EventArgs e)
        {
            // Opens the e-mail page for the master record with the usual bot and boid parameters.
            Response.Redirect(ResolveUrl("~/tools/sendanemail.aspx?bot=" + Server.UrlEncode(MasterBOType.Name) + "&boid=" + Server.UrlEncode(MasterBOID)), true);
        }
        #endregion
        #endregion

        #region COnstructor
        /// <summary>
        /// InitializeControls must run first. It creates the grid that InitializeComponent then
        /// hooks NeedDataSource onto, and it runs before base.OnInit raises the Init event.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeControls();
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._lblTitle.PreRender += new System.EventHandler(this._lblTitle_PreRender);
            this._dgRelatedBOs.NeedDataSource += new Telerik.WebControls.GridNeedDataSourceEventHandler(this._dgRelatedBOs_NeedDataSource);
            this.Load += new EventHandler(this.Page_Load);
        }
        /// <summary>
        /// Runs on every request, postbacks included. Because of that, the dynamic buttons exist
        /// again when ASP.NET dispatches their Click events.
        /// </summary>
        private void InitializeControls()
        {
            this._dgRelatedBOs = new CRMWebGrid();
            // Pages hold five rows. Every layout from CreateRelatedListView turns the pager on.
            _dgRelatedBOs.PageSize = 5;
            this._plhGrid.Controls.Add(this._dgRelatedBOs);

            // The row handler is picked from _list as it stands when OnInit runs. If LoadData has
            // not been called yet, _list is null and none of these tests match. The tests are
            // separate ifs, so a collection matching several types would get every matching
            // handler.
            if (_list is ActivitiesCollection)
            {
                _dgRelatedBOs.ItemDataBound += new GridItemEventHandler(_dgRelatedBOs_ItemDataBound);
            }
            if (_list is PriceListCollection)
            {
                _dgRelatedBOs.ItemDataBound += new GridItemEventHandler(_dgRelatedBOs_PriceList_ItemDataBound);
            }
            if (_list is ProductsCollection)
            {
                _dgRelatedBOs.ItemDataBound += new GridItemEventHandler(_dgRelatedBOs_Product_ItemDataBound);
            }
            if (_list is NotesCollection)
            {
                _dgRelatedBOs.ItemDataBound += new GridItemEventHandler(_dgRelatedBOs_Note_ItemDataBound);
            }
            // Adds the delegate stored in DeleteTypedBOs at this moment. Delegates are immutable,
            // so handlers added to DeleteTypedBOs later are not forwarded, and a null value adds
            // nothing.
            _dgRelatedBOs.DeleteIDs += DeleteTypedBOs;

            // RelatedListBOType is read from ViewState at this point of the lifecycle. A null type
            // matches no branch in InsertButtons, so no buttons or title are set.
            this.InsertButtons(RelatedListBOType);
            
        }
        #endregion

        #region Public Members
        public string Title
        {
            get
            {
                // Stored in ViewState so it survives postbacks. Returns an empty string when never
                // set.
                return ViewState["vrlistTitle"] != null ? (string)ViewState["vrlistTitle"] : string.Empty;
            }
            set
            {
                ViewState["vrlistTitle"] = value;
            }
        }
        /// <summary>
        /// Read-only here. Only LoadData writes the vrlistBOType entry, and the value is null until
        /// it has.
        /// </summary>
        protected Type RelatedListBOType
        {
            get
            {
                return ViewState["vrlistBOType"] != null ? (Type)ViewState["vrlistBOType"] : null;
            }
        }
        /// <summary>
        /// Master record type. It selects the redirect targets and, for product rows, whether an
        /// opportunity or an order is loaded.
        /// </summary>
        protected Type MasterBOType
        {
            get
            {
                return ViewState["masterBOType"] != null ? (Type)ViewState["masterBOType"] : null;
            }
            set
            {
                ViewState["masterBOType"] = value;
            }
        }
        /// <summary>
        /// Master record ID. It goes into redirect URLs and is passed to GetBusinessObject and
        /// GetProductPrice.
        /// </summary>
        protected string MasterBOID
        {
            get
            {
                return ViewState["masterBOID"] != null ? (string)ViewState["masterBOID"] : null;
            }
            set
            {
                ViewState["masterBOID"] = value;
            }
        }
        /// <summary>
        /// Rejects null for the four reference arguments; an empty boID string still passes. The
        /// three identifiers go to ViewState and survive postbacks. The collection and the
        /// open-activities flag go to fields and last only for this request.
        /// </summary>
        public void LoadData(Type rlboType, Type boType, string boID, ICollection list, bool areOpenActivities)
        {
            if (rlboType == null)
                throw new ArgumentNullException("rlboType");
            if (boType == null)
                throw new ArgumentNullException("boType");
            if (boID == null)
                throw new ArgumentNullException("boID");
            if (list == null)
                throw new ArgumentNullException("list");

            // Written to ViewState directly because RelatedListBOType has no setter.
            ViewState["vrlistBOType"] = rlboType;
            MasterBOType = boType;
            MasterBOID = boID;
            _list = list;
            _areOpenActivities = areOpenActivities;
        }
        #endregion
        #region private metods
        /// <summary>
        /// Adds the command buttons for the related type to _plhButtons and sets _lblTitle. Account
        /// returns at once with no buttons and no title. Types without a branch here, such as Lead,
        /// Campaign or Event, also leave both untouched. The Contact, Order, Opportunity, Case,
        /// Note and Document branches add their button only when UserActions.CanAdd allows that
        /// type name, but they set the title either way.
        /// </summary>
        private void InsertButtons(Type boType)
        {
            if (typeof(Account) == boType) // no options for account
                return;
            else if (typeof(Contact) == boType)
            {
                if (UserActions.CanAdd(CRMUser, "Contact"))
                {
                    Button add = new Button();
                    add.Text = Resources.GetString("AssignedContacts._btnAddContact.Text");
                    add.CssClass = "button";
                    // _btnAddBO_Click builds its URL from RelatedListBOType, so the same handler
                    // serves the Contact, Order, Opportunity and Case branches.
                    add.Click += new EventHandler(_btnAddBO_Click);
                    _plhButtons.Controls.Add(add);
                }
                _lblTitle.Text = Resources.GetString("AssignedContacts._lblContacts.Text");
            }
            else if (typeof(Order) == boType)
            {
                if (UserActions.CanAdd(CRMUser, "Order"))
                {
                    Button add = new Button();
                    add.Text = Resources.GetString("AssignedOrders._btnAddOrders.Text");
                    add.CssClass = "button";
                    add.Click += new EventHandler(_btnAddBO_Click);
                    _plhButtons.Controls.Add(add);
                }
                _lblTitle.Text = Resources.GetString("AssignedOrders._lblOrders.Text");
            }
            else if (typeof(Opportunity) == boType)
            {
                if (UserActions.CanAdd(CRMUser, "Opportunity"))
                {
                    Button add = new Button();
                    add.Text = Resources.GetString("AssignedOpportunities._btnAddOpportunity.Text");
                    add.CssClass = "button";
                    add.Click += new EventHandler(_btnAddBO_Click);
                    _plhButtons.Controls.Add(add);
                }
                // Reaches the same resource manager as the Resources property, through a direct
                // cast of Page.
                _lblTitle.Text = ((alsaLixPage)Page).Resources.GetString("AssignedOpportunities._lblOpportunities.Text");
            }
            else if (typeof(Case) == boType)
            {
                if (UserActions.CanAdd(CRMUser, "Case"))
                {
                    Button add = new Button();
                    add.Text = Resources.GetString("AssignedCases._btnAddCase.Text");
                    add.CssClass = "button";
                    add.Click += new EventHandler(_btnAddBO_Click);
                    _plhButtons.Controls.Add(add);
                }
                _lblTitle.Text = Resources.GetString("AssignedCases._lblCases.Text");
            }
            else if (typeof(Note) == boType)
            {
                if (UserActions.CanAdd(CRMUser, "Note"))
                {
                    Button add = new Button();
                    add.Text = Resources.GetString("Notes._btnAddNote.Text");
                    add.CssClass = "button";
                    // Notes use their own editor page instead of the generic aebo page that the
                    // branches above use.
                    add.Click += new EventHandler(_btnAddNote_Click);
                    _plhButtons.Controls.Add(add);
                }
                _lblTitle.Text = Resources.GetString("Notes.lblNotes.Text");
            }
            else if (typeof(Document) == boType)
            {
                if (UserActions.CanAdd(CRMUser, "Document"))
                {
                    Button add = new Button();
                    add.Text = Resources.GetString("AssignedDocuments._btnNewAttachment.Text");
                    add.CssClass = "button";
                    // Documents go to the upload page keyed by the master record.
                    add.Click += new EventHandler(_btnAddDocument_Click);
                    _plhButtons.Controls.Add(add);
                }
                _lblTitle.Text = Resources.GetString("AssignedDocuments._lblAttachments.Text");
            }
             else if (typeof(PriceList) == boType)
            {
                // The price-list, product and task branches add their buttons without a CanAdd
                // check.
                Button add = new Button();
                add.Text = ((alsaLixPage)Page).Resources.GetString("PriceListsControl._btnAddPriceList.Text");
                add.CssClass = "button";
                add.Click += new EventHandler(_btnAdd2PriceList_Click);
                _plhButtons.Controls.Add(add);

                _lblTitle.Text = ((alsaLixPage)Page).Resources.GetString("PriceListsControl._lblPriceLists.Text");
            }
            else if (typeof(Product) == boType)
            {
                Button add = new Button();
                add.Text = ((alsaLixPage)Page).Resources.GetString("AssignedProducts._btnAddProduct.Text");
                add.CssClass = "button";
                add.Click += new EventHandler(_btnAddProduct_Click);
                _plhButtons.Controls.Add(add);

                // Non-breaking spaces keep the two buttons apart in the placeholder.
                _plhButtons.Controls.Add(new LiteralControl("&nbsp;&nbsp;"));

                Button editAll = new Button();
                editAll.Text = ((alsaLixPage)Page).Resources.GetString("AssignedProducts._btnEditAll.Text");
                editAll.CssClass = "button";
                editAll.Click += new EventHandler(_btnEditAllProducts_Click);
                _plhButtons.Controls.Add(editAll);

                _lblTitle.Text = Resources.GetString("AssignedProducts._lblProducts.Text");
            }
            else if (typeof(Task) == boType)
            {
                // The flag from LoadData splits one related type into two lists. Open activities
                // get add-task and add-event buttons, the history list gets log-activity and
                // send-email buttons, and each list gets its own title.
                if (_areOpenActivities)
                {
                    Button add = new Button();
                    add.Text = Resources.GetString("ActivityOpen._btnAddTask.Text");
                    add.CssClass = "button";
                    add.Click += new EventHandler(_btnAddTask_Click);
                    _plhButtons.Controls.Add(add);

                    _plhButtons.Controls.Add(new LiteralControl("&nbsp;&nbsp;"));
                    
                    Button add2 = new Button();
                    add2.Text = Resources.GetString("ActivityOpen._btnAddEvent.Text");
                    add2.CssClass = "button";
                    add2.Click += new EventHandler(_btnAddEvent_Click);
                    _plhButtons.Controls.Add(add2);

                    _lblTitle.Text = Resources.GetString("ActivityOpen._lblOpenActivities.Text");
                }
                else
                {
                    Button add = new Button();
                    add.Text = Resources.GetString("ActivityHistory._btnLogActivity.Text");
                    add.CssClass = "button";
                    add.Click += new EventHandler(_btnLogActivity_Click);
                    _plhButtons.Controls.Add(add);

                    _plhButtons.Controls.Add(new LiteralControl("&nbsp;&nbsp;"));

                    Button add2 = new Button();
                    add2.Text = Resources.GetString("ActivityHistory._btnSendAnEmail.Text");
                    add2.CssClass = "button";
                    add2.Click += new EventHandler(_btnSendAnEmail_Click);
                    _plhButtons.Controls.Add(add2);

                    _lblTitle.Text = Resources.GetString("ActivityHistory.lblActivityHistory.Text");
                }
            }
        }
        /// <summary>
        /// The casts throw InvalidCastException if the control is placed on a page that is not an
        /// alsaLixPage, or if that page's User is a non-null object that is not an ICRMUser.
        /// </summary>
        private ICRMUser CRMUser
        {
            get
            {
                return (ICRMUser)((alsaLixPage)Page).User;
            }
        }
        /// <summary>
        /// Uses the same page cast as CRMUser. Every localized string in this control is read
        /// through it or through an equal direct cast.
        /// </summary>
        private CRMWebResourceManager Resources
        {
            get
            {
                return ((alsaLixPage)Page).Resources;
            }
        }
        #endregion

        #region private controls
        /// <summary>
        /// Set only by LoadData. Each request creates a new control instance that starts with null
        /// and false, so neither value survives a postback.
        /// </summary>
        ICollection _list = null;
        bool _areOpenActivities = false;
        #endregion

        #region View Generating
        /// <summary>
        /// Builds the grid column layout for the given related type on a new Report created for the
        /// current user. Every branch turns off the delete menu and turns on the header and pager.
        /// A type without a branch gets back a view with no columns.
        /// </summary>
        private mivilio.CRM.Data.View.View CreateRelatedListView(Type boType)
        {
            mivilio.CRM.Data.View.Report report;
            report = new mivilio.CRM.Data.View.Report(CRMUser);
            // The new Report's grid columns and where clause are emptied first, so the returned
            // view holds only the columns added below.
            report.View.Grid.Clear();
            report.View.Query.Where.Clear();

            if (typeof(Account) == boType)
            {
                // The last argument lists the row actions separated by |. Document replaces Icon
                // with Download, and Campaign, Note and PriceList list only Edit and Delete.
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Action", "Header.Action", mivilio.CRM.Data.View.GridColumnType.Action, "Edit|Delete|Icon"));
                report.View.Grid.ShowDeleteMenu = false;
                report.View.Grid.ShowHeader = true;
                report.View.Grid.ShowPager = true;
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Account.DisplayName"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Account.City"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Account.Address"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Account.WebPage"));
            }
            else if (typeof(Order) == boType)
            {
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Action", "Header.Action", mivilio.CRM.Data.View.GridColumnType.Action, "Edit|Delete|Icon"));
                report.View.Grid.ShowDeleteMenu = false;
                report.View.Grid.ShowHeader = true;
                report.View.Grid.ShowPager = true;
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Order.Name"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Order.CreateDate"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Order.FulfilledDate"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Order.DeliveryDate"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Order.Status"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Order.Description"));
            }
            else if (typeof(Contact) == boType)
            {
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Action", "Header.Action", mivilio.CRM.Data.View.GridColumnType.Action, "Edit|Delete|Icon"));
                report.View.Grid.ShowDeleteMenu = false;
                report.View.Grid.ShowHeader = true;
                report.View.Grid.ShowPager = true;
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Contact.DisplayName"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Contact.Position"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Contact.Email"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Contact.Phone"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Contact.Handy"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Contact.Fax"));
            }
            else if (typeof(Lead) == boType)
            {
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Action", "Header.Action", mivilio.CRM.Data.View.GridColumnType.Action, "Edit|Delete|Icon"));
                report.View.Grid.ShowDeleteMenu = false;
                report.View.Grid.ShowHeader = true;
                report.View.Grid.ShowPager = true;
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Lead.DisplayName"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Lead.CompanyName"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Lead.Email"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Lead.Phone"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Lead.WebPage"));
            }
            else if (typeof(Campaign) == boType)
            {
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Action", "Header.Action", mivilio.CRM.Data.View.GridColumnType.Action, "Edit|Delete"));
                report.View.Grid.ShowDeleteMenu = false;
                report.View.Grid.ShowHeader = true;
                report.View.Grid.ShowPager = true;
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Campaign.DisplayName"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Campaign.Type"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Campaign.Status"));
            }
            else if (typeof(Opportunity) == boType)
            {
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Action", "Header.Action", mivilio.CRM.Data.View.GridColumnType.Action, "Edit|Delete|Icon"));
                report.View.Grid.ShowDeleteMenu = false;
                report.View.Grid.ShowHeader = true;
                report.View.Grid.ShowPager = true;
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Opportunity.Name"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Opportunity.Stage"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Opportunity.Amount"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Opportunity.IsClosed"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Opportunity.IsWon"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Opportunity.CloseDate"));
            }
            else if (typeof(Case) == boType)
            {
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Action", "Header.Action", mivilio.CRM.Data.View.GridColumnType.Action, "Edit|Delete|Icon"));
                report.View.Grid.ShowDeleteMenu = false;
                report.View.Grid.ShowHeader = true;
                report.View.Grid.ShowPager = true;
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Case.Subject"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Case.Status"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Case.Type"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Case.CreateDate"));
            }
            else if (typeof(Product) == boType)
            {
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Action", "Header.Action", mivilio.CRM.Data.View.GridColumnType.Action, "Edit|Delete|Icon"));
                report.View.Grid.ShowDeleteMenu = false;
                report.View.Grid.ShowHeader = true;
                report.View.Grid.ShowPager = true;
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Product.Name"));
                // These plain text columns, named without an object prefix, are filled per row by
                // _dgRelatedBOs_Product_ItemDataBound. That handler looks them up by these exact
                // names, so renaming one here leaves its cells unwritten.
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Quantity", "Quantity", mivilio.CRM.Data.View.GridColumnType.Text, null));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("SalesPrice", "Sales Price", mivilio.CRM.Data.View.GridColumnType.Text, null));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("PriceList", "Price List", mivilio.CRM.Data.View.GridColumnType.Text, null));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Price", "Price", mivilio.CRM.Data.View.GridColumnType.Text, null));
            }
            else if (typeof(Document) == boType)
            {
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Action", "Header.Action", mivilio.CRM.Data.View.GridColumnType.Action, "Edit|Delete|Download"));
                report.View.Grid.ShowDeleteMenu = false;
                report.View.Grid.ShowHeader = true;
                report.View.Grid.ShowPager = true;
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Document.Name"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Document.Category"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Document.Description"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Document.Extension"));
            }
            else if (typeof(Note) == boType)
            {
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Action", "Header.Action", mivilio.CRM.Data.View.GridColumnType.Action, "Edit|Delete"));
                report.View.Grid.ShowDeleteMenu = false;
                report.View.Grid.ShowHeader = true;
                report.View.Grid.ShowPager = true;
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Note.Subject"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Note.UpdateDate"));
            }
            else if (typeof(PriceList) == boType)
            {
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Action", "Header.Action", mivilio.CRM.Data.View.GridColumnType.Action, "Edit|Delete"));
                report.View.Grid.ShowDeleteMenu = false;
                report.View.Grid.ShowHeader = true;
                report.View.Grid.ShowPager = true;
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("PriceList.Name"));
                // _dgRelatedBOs_PriceList_ItemDataBound fills this cell with the master product's
                // price in the row's list.
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Price", "Price", mivilio.CRM.Data.View.GridColumnType.Text, null));
            }
            else if (typeof(Task) == boType || typeof(Event) == boType)
            {
                report.View.Grid.ShowDeleteMenu = false;
                report.View.Grid.ShowHeader = true;
                report.View.Grid.ShowPager = true;
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Action", Resources.GetString("Header.Action"), mivilio.CRM.Data.View.GridColumnType.Action, "Edit|Delete|Icon"));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Subject", Resources.GetString("Header.Activity.Subject"), mivilio.CRM.Data.View.GridColumnType.Text, null));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Status", Resources.GetString("Header.Activity.Status"), mivilio.CRM.Data.View.GridColumnType.Text, null));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Type", Resources.GetString("Header.Activity.Type"), mivilio.CRM.Data.View.GridColumnType.Text, null));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("DateDue", Resources.GetString("Header.Activity.DateDue"), mivilio.CRM.Data.View.GridColumnType.Text, null));
                report.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("AssignedTo", Resources.GetString("Header.Activity.AssignedTo"), mivilio.CRM.Data.View.GridColumnType.Text, null));
            }

            return report.View;
        }
        #endregion

        #region Grid Controls 

        private void _dgRelatedBOs_ItemDataBound(object sender, GridItemEventArgs e)
        {

        }

        /// <summary>
        /// Fills the rows of a price-list list shown under a product. Only Item and AlternatingItem
        /// rows are handled; any other item type is skipped.
        /// </summary>
        private void _dgRelatedBOs_PriceList_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item.ItemType == GridItemType.AlternatingItem || e.Item.ItemType == GridItemType.Item)
            {
                PriceList pricelist = e.Item.DataItem as PriceList;
                if (pricelist != null)
                {
                    GridDataItem item = e.Item as GridDataItem;
                    if (item != null)
                    {
                        // MasterBOID is used as the product ID, so the Price cell shows the master
                        // product's price in this row's list.
                        string salesPrice = pricelist.GetProductPrice(MasterBOID).ToString();
                        // GetColumnSafe guards each lookup, so a layout without the column leaves
                        // that cell alone instead of indexing a missing one.
                        if (item.OwnerTableView.GetColumnSafe("Price") != null)
                            item["Price"].Text = salesPrice;
                        if (item.OwnerTableView.GetColumnSafe("PriceList.Name") != null)
                        {
                            // Only HyperLinks that are direct children of a Label directly inside
                            // the name cell are pointed at the price-list view page.
                            foreach (Control c in item["PriceList.Name"].Controls)
                                if (c is Label)
                                {
                                    foreach (Control c2 in c.Controls)
                                        if (c2 is HyperLink)
                                            (c2 as HyperLink).NavigateUrl = string.Format("~/viewpricelist.aspx?id={0}", Server.UrlEncode(pricelist.UniqueID));
                                }
                        }
                    }
                    // Looked up through FindControl even when the row is not a GridDataItem. The
                    // edit link carries both the price-list ID and the master product ID.
                    HyperLink editBtn = e.Item.FindControl("_hlkEdit") as HyperLink;
                    if (editBtn != null)
                        editBtn.NavigateUrl = string.Format("~/tools/EditProduct2PriceList.aspx?pricelistID={0}&productID={1}", Server.UrlEncode(pricelist.UniqueID), Server.UrlEncode(MasterBOID));
                    HyperLink delBtn = e.Item.FindControl("_ibtnDelete") as HyperLink;
                    if (delBtn != null)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Fills product rows under an opportunity or order master; rows under other master types
        /// are left as bound. GetBusinessObject is called inside the handler, so each data row
        /// loads the master object once.
        /// </summary>
        private void _dgRelatedBOs_Product_ItemDataBound(object sender, GridItemEventArgs e)
        {

            if (e.Item.ItemType == GridItemType.AlternatingItem || e.Item.ItemType == GridItemType.Item)
            {
                Product product = e.Item.DataItem as Product;
                if (product != null)
                {
                    if (MasterBOType == typeof(Opportunity))
                    {
                        Opportunity opportunity = BusinessObject.GetBusinessObject(CRMUser, MasterBOType, MasterBOID) as Opportunity;
                        if (opportunity != null)
                        {
                            // Writing cells needs the GridDataItem cast. The edit and delete links
                            // below are set through FindControl even when that cast fails.
                            GridDataItem item = e.Item as GridDataItem;
                            if (item != null)
                            {
                                // Quantity and sales price come from the opportunity's own line
                                // for this product, while Price comes from the line's price list.
                                string salesQuantity = opportunity.GetProductSalesQuantity(product.UniqueID).ToString();
                                if (item.OwnerTableView.GetColumnSafe("Quantity") != null)
                                    item["Quantity"].Text = salesQuantity;
                                string salesPrice = opportunity.GetProductSalesPrice(product.UniqueID).ToString();
                                if (item.OwnerTableView.GetColumnSafe("SalesPrice") != null)
                                    item["SalesPrice"].Text = salesPrice;
                                PriceList priceList = opportunity.GetProductPriceList(product.UniqueID);
                                // If the opportunity has no price list for this product, the
                                // PriceList and Price cells are not written.
                                if (priceList != null)
                                {
                                    if (item.OwnerTableView.GetColumnSafe("PriceList") != null)
                                        item["PriceList"].Text = priceList.DisplayName;
                                    string price = priceList.GetProductPrice(product.UniqueID).ToString();
                                    if (item.OwnerTableView.GetColumnSafe("Price") != null)
                                        item["Price"].Text = price;
                                }
                            }
                            HyperLink editBtn = e.Item.FindControl("_hlkEdit") as HyperLink;
                            // The edit link carries both the opportunity ID and the product ID.
                            if (editBtn != null)
                                editBtn.NavigateUrl = string.Format("~/tools/EditProduct2Opportunity.aspx?opportunityID={0}&productID={1}", Server.UrlEncode(opportunity.UniqueID), Server.UrlEncode(product.UniqueID));
                            HyperLink delBtn = e.Item.FindControl("_ibtnDelete") as HyperLink;
                            if (delBtn != null)
                            {
                                // Sets or replaces onclick so the row's delete link asks for
                                // confirmation first. The product and master display names pass
                                // through JsStringEncode and fill {0} and {1} of the localized
                                // ConfirmXFromY text. That text is then placed unchanged as the
                                // argument of window.confirm, and the click goes ahead only when
                                // confirm returns true.
                                if (delBtn.Attributes["onclick"] == null)
                                    delBtn.Attributes.Add("onclick", string.Format("javascript:return window.confirm({0});", string.Format(Resources.GetString("DeleteButton.ConfirmXFromY"), JsStringEncode(product.DisplayName), JsStringEncode(opportunity.DisplayName))));
                                else
                                    delBtn.Attributes["onclick"] = string.Format("javascript:return window.confirm({0});", string.Format(Resources.GetString("DeleteButton.ConfirmXFromY"), JsStringEncode(product.DisplayName), JsStringEncode(opportunity.DisplayName)));
                            }
                        }
                    }
                    else if (MasterBOType == typeof(Order))
                    {
                        // Same steps as the opportunity branch, using the order's lines, the order
                        // edit page and the order's display name.
                        Order order = BusinessObject.GetBusinessObject(CRMUser, MasterBOType, MasterBOID)as Order;
                        if (order != null)
                        {
                            GridDataItem item = e.Item as GridDataItem;
                            if (item != null)
                            {
                                string salesQuantity = order.GetProductSalesQuantity(product.UniqueID).ToString();
                                if (item.OwnerTableView.GetColumnSafe("Quantity") != null)
                                    item["Quantity"].Text = salesQuantity;
                                string salesPrice = order.GetProductSalesPrice(product.UniqueID).ToString();
                                if (item.OwnerTableView.GetColumnSafe("SalesPrice") != null)
                                    item["SalesPrice"].Text = salesPrice;
                                // With no price list on the order line, the PriceList and Price
                                // cells are not written.
                                PriceList priceList = order.GetProductPriceList(product.UniqueID);
                                if (priceList != null)
                                {
                                    if (item.OwnerTableView.GetColumnSafe("PriceList") != null)
                                        item["PriceList"].Text = priceList.DisplayName;
                                    string price = priceList.GetProductPrice(product.UniqueID).ToString();
                                    if (item.OwnerTableView.GetColumnSafe("Price") != null)
                                        item["Price"].Text = price;
                                }
                            }
                            HyperLink editBtn = e.Item.FindControl("_hlkEdit") as HyperLink;
                            if (editBtn != null)
                                editBtn.NavigateUrl = string.Format("~/tools/EditProduct2Order.aspx?orderID={0}&productID={1}", Server.UrlEncode(order.UniqueID), Server.UrlEncode(product.UniqueID));
                            HyperLink delBtn = e.Item.FindControl("_ibtnDelete") as HyperLink;
                            if (delBtn != null)
                            {
                                // Same confirmation wiring as the opportunity branch, naming the
                                // order as the container.
                                if (delBtn.Attributes["onclick"] == null)
                                    delBtn.Attributes.Add("onclick", string.Format("javascript:return window.confirm({0});", string.Format(Resources.GetString("DeleteButton.ConfirmXFromY"), JsStringEncode(product.DisplayName), JsStringEncode(order.DisplayName))));
                                else
                                    delBtn.Attributes["onclick"] = string.Format("javascript:return window.confirm({0});", string.Format(Resources.GetString("DeleteButton.ConfirmXFromY"), JsStringEncode(product.DisplayName), JsStringEncode(order.DisplayName)));
                            }
                        }
                    }
                }
            }
        }

        private static string JsStringEncode(string value)
        {
            if (value == null)
                return string.Empty;
            // Capacity starts at the input length. Each escaped character adds five more
            // characters, since one character becomes six.
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                if (ch == '\\' || ch == '\'' || ch == '"' || ch == '<' || ch == '>' || ch == '&' || ch < ' ' || ch == '\u2028' || ch == '\u2029')
                    sb.AppendFormat("\\u{0:x4}", (int)ch);
                else
                    sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Fills note rows. The subject link opens the note view page and the edit link opens the
        /// note editor, both keyed by the note's URL-encoded UniqueID.
        /// </summary>
        private void _dgRelatedBOs_Note_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item.ItemType == GridItemType.AlternatingItem || e.Item.ItemType == GridItemType.Item)
            {
                Note note = e.Item.DataItem as Note;
                if (note != null)
                {
                    GridDataItem item = e.Item as GridDataItem;
                    // The subject cell is indexed only when the row is a GridDataItem and the
                    // layout has a Note.Subject column.
                    if (item != null && item.OwnerTableView.GetColumnSafe("Note.Subject") != null)
                        foreach (Control c in item["Note.Subject"].Controls)
                            if (c is Label)
                            {
                                foreach (Control c2 in c.Controls)
                                    if (c2 is HyperLink)
                                        (c2 as HyperLink).NavigateUrl = string.Format("~/viewnote.aspx?id={0}", Server.UrlEncode(note.UniqueID));
                            }
                    // Found through FindControl even when the subject cell was skipped, so the
                    // edit link is still set.
                    HyperLink editBtn = e.Item.FindControl("_hlkEdit") as HyperLink;
                    if (editBtn != null)
                        editBtn.NavigateUrl = string.Format("~/addeditnote.aspx?id={0}", Server.UrlEncode(note.UniqueID));
                    HyperLink delBtn = e.Item.FindControl("_ibtnDelete") as HyperLink;
                    if (delBtn != null)
                    {
                    }
                }
            }
        }
        #endregion
    }
}
