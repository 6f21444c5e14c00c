/*
 * Shows an admin the properties of the business object type named by the "bot" request value,
 * split into a grid of static properties and a grid of user-defined ones. Page_Load checks the
 * user and the type, fills the header labels and calls LoadData, which asks CRMMetaDataManager for
 * all properties and sorts them into the two grids. Each grid's ItemDataBound handler fills one
 * row's edit link, delete button, name and type text, and relabels the header. The delete button's
 * CommandArgument carries the property key to DeleteItem_Command, which deletes the property and
 * rebinds both grids.
 */
namespace mivilio.CRM.Web {
   using System;
   using System.Collections;
   using System.Reflection;
   using System.Text;
   using System.Web;
   using System.Web.UI.WebControls;

   using mivilio.CRM.Data;
   using mivilio.CRM.Data.MetaData;
   using mivilio.CRM.Web.UI;
   using mivilio.CRM.Web.utils;
   using mivilio.CRM.Security;

   public class MetaDataPage : alsaLixPage {
      protected Label _lblNoDynamicItems;
      protected DataGrid _dgStaticProperties;
      protected DataGrid _dgDynamicProperties;
      protected Label _lblStaticProperties;
      protected Label _lblDynamicProperties;
      protected Image _imgBO;
      protected Label _lblBOType;
      protected Label _lblBOFields;
      protected Button _btnNew;
      /// <summary>
      /// Cache for EnumManagers, mapping a static property's field name to its enumeration manager
      /// name; it is built on first read and lives only as long as this page instance.
      /// </summary>
      private Hashtable _managers;
      #region Page/Control Initialization

      private void Page_Load(object sender, EventArgs e) {
         // Response.Redirect(string) ends the response, so nothing below runs for an anonymous
         // user.
         if (!User.Identity.IsAuthenticated) Response.Redirect("~/user/logon.aspx");

         ((ICRMUser)User).CheckIsAdministrator();

         // Type lookup, labels and binding happen only on the first request; on postbacks the
         // grids are rebound only by DeleteItem_Command.
         if (!IsPostBack) {
            // Check the BOT is it valid or not?
            string _strBOT = Request["bot"];
            // A missing or empty "bot" value throws ArgumentNullException, and a name that
            // GetBOType resolves to null throws below, so BOType is set only for a known type.
            if (_strBOT == null || _strBOT == String.Empty)
               throw new ArgumentNullException("bot", "You must specify a business object type!");

            Type _type = BusinessObject.GetBOType(_strBOT);
            if (_type == null)
               throw new Exception("Please specify a valid business object type!");
            else
               BOType = _type;

            // Initial the controls
            this._imgBO.ImageUrl = CommonFunctions.getBOImageBig(this.BOType);
            this._lblBOType.Text = Resources.GetString("BusinessObject." + this.BOType.Name);
            this._lblNoDynamicItems.Text = "&nbsp;&nbsp;" + Resources.GetString("_lblNoItems.Text");
            // The information resource is a format string whose {0} receives the same localized
            // type name shown in _lblBOType.
            this._lblBOFields.Text = string.Format(Resources.GetString("MetaDataPage._lblInformation.Text"), Resources.GetString("BusinessObject." + this.BOType.Name));

            /// Binding the Data to the DataGrid.
            LoadData();

         }

      }

      override protected void OnInit(EventArgs e) {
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
      private void InitializeComponent() {

         this._dgStaticProperties.ItemDataBound += new DataGridItemEventHandler(this._dgStaticProperties_ItemDataBound);
         this._btnNew.Click += new EventHandler(this._btnNew_Click);
         this._dgDynamicProperties.ItemDataBound += new DataGridItemEventHandler(this._dgDynamicProperties_ItemDataBound);
         this.Load += new System.EventHandler(this.Page_Load);

      }
      #endregion

      #region Data Loading & Related Events
      private void LoadData() {
         CRMMetaDataManager _metaDataMng = new CRMMetaDataManager(User);

         SortedList _staticList = new SortedList();
         SortedList _dynamicList = new SortedList();

         // _i counts every property returned, including skipped ones, and is appended to each sort
         // key so that two properties with the same display name get distinct keys; SortedList.Add
         // throws on a duplicate key.
         int _i = 0;
         foreach (CRMProperty _prop in _metaDataMng.FindPropertiesIncludingStatic(this.BOType.Name, this.BOType.FullName)) {
            _i++;
            if (_prop.Scope == CRMPropertyScope.Static) {
               // Ignore collections of references
               if (_prop.IsReference && _prop.IsCollection) continue;
               // Keys sort as strings, so "Name10" comes before "Name3"; the order is mainly by
               // display name.
               _staticList.Add(_prop.DisplayName + _i.ToString(), _prop);
            } else if (_prop.Scope == CRMPropertyScope.UserDefined)
               _dynamicList.Add(_prop.DisplayName + _i.ToString(), _prop);
         }

         this._dgStaticProperties.DataSource = _staticList;
         // The static grid is bound even when empty, while an empty user-defined list hides its
         // grid and shows the "no items" label instead.
         this._dgStaticProperties.DataBind();

         if (_dynamicList.Count > 0) {
            this._dgDynamicProperties.DataSource = _dynamicList;
            this._dgDynamicProperties.DataBind();
         } else {
            this._dgDynamicProperties.Visible = false;
            this._lblNoDynamicItems.Visible = true;
         }

      }

      /// <summary>
      /// Reached with CommandArgument set to the property key by the ItemDataBound handlers.
      /// </summary>
      public void DeleteItem_Command(object sender, CommandEventArgs e) {
         try {
            CRMMetaDataManager _metaDataMng = new CRMMetaDataManager(User);
            _metaDataMng.DeleteProperty(e.CommandArgument.ToString(), true);
         } catch (Exception ex) {
            throw ex;
         }
         // ReLoad the Properties
         LoadData();
      }

      /// <summary>
      /// Each DataItem is a DictionaryEntry from the SortedList built in LoadData, whose Value is
      /// the CRMProperty.
      /// </summary>
      private void _dgStaticProperties_ItemDataBound(object sender, DataGridItemEventArgs e) {
         if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {
            DictionaryEntry _entry = (DictionaryEntry)e.Item.DataItem;
            CRMProperty _prop = (_entry.Value as CRMProperty);
            if (_prop == null) return;

            // Check the Edit Hyperlink
            HyperLink _hlkEdit = (HyperLink)e.Item.FindControl("_hlkEdit");
            if (_hlkEdit != null) {
               // Only enumeration properties get an edit link; it points to the values page for
               // the manager name that EnumManagers maps from the property's FieldName.
               _hlkEdit.Visible = _prop.IsEnumeration;
               if (_prop.IsEnumeration)
                  _hlkEdit.NavigateUrl = string.Format("ev.aspx?mngr=" + Server.UrlEncode((string)this.EnumManagers[_prop.FieldName]));
            }

            // Check the Delete button
            ImageButton _imbDel = (ImageButton)e.Item.FindControl("_ibtDel");
            if (_imbDel != null) {
               // The display name is escaped by JsStringEncode before going into the confirm
               // resource, because the formatted text becomes the argument to window.confirm in
               // the onclick script.
               string _txtConfirm = string.Format(Resources.GetString("DeleteButton.Confirm"), JsStringEncode(_prop.DisplayName));
               _imbDel.Attributes.Add("onclick", "return window.confirm(" + _txtConfirm + ")");
               _imbDel.Visible = _prop.IsDeleteable;
               // The property key travels as the command argument to DeleteItem_Command.
               _imbDel.CommandArgument = _prop.Key;
            }

            Label _lblName = (Label)e.Item.FindControl("_lblName");
            // HtmlEncode is needed because Label.Text is written to the page as markup.
            if (_lblName != null) _lblName.Text = Server.HtmlEncode(_prop.DisplayName);

            Label _lblType = (Label)e.Item.FindControl("_lblType");
            if (_lblType != null) {
               // Picklist takes the place of the string branch, and strings show their maxLength
               // facet in brackets, e.g. "String(50)", or empty brackets when there is no such
               // facet.
               if (_prop.IsEnumeration) _lblType.Text = Resources.GetString("UDF.Type.Picklist.Text");
               else if (_prop.IsString) {
                  string _tmp = string.Empty;
                  CRMAppliedFacet _facet = _prop.AppliedFacets["maxLength"];
                  if (_facet != null) _tmp = _facet.AppliedValue.GetValue().ToString();
                  if (_prop.IsPhone)
                     _lblType.Text = string.Format("{0}({1})", Resources.GetString("UDF.Type.Phone.Text"), _tmp);
                  else if (_prop.IsUrl)
                     _lblType.Text = string.Format("{0}({1})", Resources.GetString("UDF.Type.URL.Text"), _tmp);
                  else if (_prop.IsEmail)
                     _lblType.Text = string.Format("{0}({1})", Resources.GetString("UDF.Type.Email.Text"), _tmp);
                  else
                     _lblType.Text = string.Format("{0}({1})", Resources.GetString("UDF.Type.String.Text"), _tmp);
               }
               // These checks are not chained with else, so the last one that matches wins, even
               // over Picklist or a string type.
               if (_prop.IsPercent) _lblType.Text = Resources.GetString("UDF.Type.Percent.Text");
               if (_prop.IsCurrency) _lblType.Text = Resources.GetString("UDF.Type.Currency.Text");
               if (_prop.IsReference) _lblType.Text = Resources.GetString("UDF.Type.Relationship.Text");
               if (_prop.IsDateTime) _lblType.Text = Resources.GetString("UDF.Type.DateTime.Text");
               if (_prop.IsBoolean) _lblType.Text = Resources.GetString("UDF.Type.Boolean.Text");
            }

            // Change the text of the column header
         } else if (e.Item.ItemType == ListItemType.Header) {
            // The header row's first three cells become the Action, Label and Type column titles.
            TableCell _cell = null;
            _cell = e.Item.Cells[0];
            if (_cell != null) _cell.Text = "&nbsp;" + Resources.GetString("Header.Action");
            _cell = e.Item.Cells[1];
            if (_cell != null) _cell.Text = "&nbsp;" + Resources.GetString("Property.Label");
            _cell = e.Item.Cells[2];
            if (_cell != null) _cell.Text = "&nbsp;" + Resources.GetString("Property.Type");
         }
      }

      /// <summary>
      /// Same row filling as the static grid, but with its own control IDs, and every row gets an
      /// edit link to addeditudf.aspx.
      /// </summary>
      private void _dgDynamicProperties_ItemDataBound(object sender, DataGridItemEventArgs e) {

         if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {
            DictionaryEntry _entry = (DictionaryEntry)e.Item.DataItem;
            CRMProperty _prop = (_entry.Value as CRMProperty);
            if (_prop == null) return;

            // Check the Edit Hyperlink
            HyperLink _hlkEdit = (HyperLink)e.Item.FindControl("_hlkDynamicEdit");
            // The edit link passes the raw "bot" request value, URL-encoded, together with the
            // property key.
            if (_hlkEdit != null) _hlkEdit.NavigateUrl = string.Format("addeditudf.aspx?bot={0}&key={1}", Server.UrlEncode(Request["bot"]), Server.UrlEncode(_prop.Key));

            // Check the Delete button
            ImageButton _imbDel = (ImageButton)e.Item.FindControl("_ibtDynamicDel");
            if (_imbDel != null) {
               string _txtConfirm = string.Format(Resources.GetString("DeleteButton.Confirm"), JsStringEncode(_prop.DisplayName));
               _imbDel.Attributes.Add("onclick", "return window.confirm(" + _txtConfirm + ")");
               _imbDel.Visible = _prop.IsDeleteable;
               _imbDel.CommandArgument = _prop.Key;
            }

            Label _lblName = (Label)e.Item.FindControl("_lblDynamicName");
            if (_lblName != null) _lblName.Text = Server.HtmlEncode(_prop.DisplayName);

            Label _lblType = (Label)e.Item.FindControl("_lblDynamicType");
            if (_lblType != null) {
               if (_prop.IsEnumeration) _lblType.Text = Resources.GetString("UDF.Type.Picklist.Text");
               else if (_prop.IsString) {
                  string _tmp = string.Empty;
                  CRMAppliedFacet _facet = _prop.AppliedFacets["maxLength"];
                  if (_facet != null) _tmp = _facet.AppliedValue.GetValue().ToString();
                  if (_prop.IsPhone)
                     _lblType.Text = string.Format("{0}({1})", Resources.GetString("UDF.Type.Phone.Text"), _tmp);
                  else if (_prop.IsUrl)
                     _lblType.Text = string.Format("{0}({1})", Resources.GetString("UDF.Type.URL.Text"), _tmp);
                  else if (_prop.IsEmail)
                     _lblType.Text = string.Format("{0}({1})", Resources.GetString("UDF.Type.Email.Text"), _tmp);
                  else
                     _lblType.Text = string.Format("{0}({1})", Resources.GetString("UDF.Type.String.Text"), _tmp);
               }
               if (_prop.IsPercent) _lblType.Text = Resources.GetString("UDF.Type.Percent.Text");
               if (_prop.IsCurrency) _lblType.Text = Resources.GetString("UDF.Type.Currency.Text");
               if (_prop.IsReference) _lblType.Text = Resources.GetString("UDF.Type.Relationship.Text");
               if (_prop.IsDateTime) _lblType.Text = Resources.GetString("UDF.Type.DateTime.Text");
               if (_prop.IsBoolean) _lblType.Text = Resources.GetString("UDF.Type.Boolean.Text");
            }

            // Change the text of the column header
         } else if (e.Item.ItemType == ListItemType.Header) {
            TableCell _cell = null;
            _cell = e.Item.Cells[0];
            if (_cell != null) _cell.Text = "&nbsp;" + Resources.GetString("Header.Action");
            _cell = e.Item.Cells[1];
            if (_cell != null) _cell.Text = "&nbsp;" + Resources.GetString("Property.Label");
            _cell = e.Item.Cells[2];
            if (_cell != null) _cell.Text = "&nbsp;" + Resources.GetString("Property.Type");
         }
      }
      #endregion

      /// <summary>
      /// Escapes a value for use inside a JavaScript string literal in an HTML attribute, e.g.
      /// O'Hara becomes O\'Hara. Null gives an empty string.
      /// </summary>
      private static string JsStringEncode(string value) {
         if (value == null) return string.Empty;
         StringBuilder _sb = new StringBuilder(value.Length);
         foreach (char _c in value) {
            switch (_c) {
               case '\\': _sb.Append("\\\\"); break;
               case '\'': _sb.Append("\\'"); break;
               case '"': _sb.Append("\\\""); break;
               case '\r': _sb.Append("\\r"); break;
               case '\n': _sb.Append("\\n"); break;
               // <, > and & become hex escapes so the HTML parser can't read them as markup or
               // entities inside the onclick attribute.
               case '<': _sb.Append("\\x3c"); break;
               case '>': _sb.Append("\\x3e"); break;
               case '&': _sb.Append("\\x26"); break;
               default:
                  if (_c < ' ' || _c == '\u2028' || _c == '\u2029')
                     _sb.Append("\\u").Append(((int)_c).ToString("x4"));
                  else
                     _sb.Append(_c);
                  break;
            }
         }
         return _sb.ToString();
      }

      #region Button Related Events
      private void _btnNew_Click(object sender, EventArgs e) {
         // Redirect to open new Property page
         Response.Redirect("~/admin/addeditudf.aspx?bot=" + this.BOType.Name);
      }
      #endregion

      /// <summary>
      /// Built from the public properties of BOType. Each property carrying both a field-name
      /// attribute and an enumeration attribute adds one entry, e.g. a manager type named
      /// FooValuesManager is stored as Foo.
      /// </summary>
      private Hashtable EnumManagers {
         get {
            if (_managers == null) {
               PropertyInfo[] _infos = BOType.GetProperties();
               _managers = new Hashtable(_infos.Length);
               for (int i = 0; i < _infos.Length; i++) {
                  // Passing false leaves out inherited attributes; if a property has several
                  // attributes of one kind, the last one read wins.
                  object[] _atts = _infos[i].GetCustomAttributes(false);
                  Type _type = null;
                  string _fieldName = null;
                  for (int j = 0; j < _atts.Length; j++) {
                     if (_atts[j] is mivilio.CRM.Data.MetaData.StaticPropertyFieldNameAttribute)
                        _fieldName = ((mivilio.CRM.Data.MetaData.StaticPropertyFieldNameAttribute)_atts[j]).FieldName;
                     else if (_atts[j] is StaticPropertyIsEnumerationAttribute)
                        _type = ((StaticPropertyIsEnumerationAttribute)_atts[j]).ManagerType;
                  }

                  // Hashtable.Add throws if two properties declare the same field name.
                  if (_fieldName != null && _type != null)
                     _managers.Add(_fieldName,
                        _type.Name.Replace("ValuesManager", string.Empty));
               }
            }

            return _managers;
         }
      }
   }
}
