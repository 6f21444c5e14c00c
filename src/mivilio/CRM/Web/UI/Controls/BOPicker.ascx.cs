/*
 * Lets a user pick a business object: a text box shows the chosen object's display name and a
 * hidden field holds its unique id. On load, the first picker on a page registers a shared
 * clearPicker script and adds a modal popup window. On pre-render the search link is set to open
 * the picker page in that window, passing the type name and the client ids of both fields, and the
 * cancel link is set to clear them. When postback on change is set, closing the window or clearing
 * posts back as the text box, which raises TextChanged. Setting BOUniqueID looks up the display
 * name using BOType, so BOType must be set first.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Data;
using mivilio.CRM.Security;
using Telerik.WebControls;


namespace mivilio.CRM.Web.UI.Controls
{
	public class BOPicker : System.Web.UI.UserControl
	{
        protected System.Web.UI.WebControls.TextBox _txtName;
        protected System.Web.UI.WebControls.HyperLink _search;
        protected System.Web.UI.WebControls.HyperLink _cancel;
        /// <summary>
        /// When not empty, this replaces BOType's name as the bot query value in the search link's
        /// script.
        /// </summary>
        private string _searchScriptTypeOverride = string.Empty;
        protected System.Web.UI.HtmlControls.HtmlInputHidden _ID;
        protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredBO;
        protected Type _boType;
        /// <summary>
        /// Page_Load reads this flag, so it must be set before Load to affect the window's close
        /// script and the TextChanged wiring.
        /// </summary>
        private bool _doPostBack = false; 

        protected Telerik.WebControls.RadWindowManager _radWindowManager;
                
        public string SearchScriptTypeOverride
        {
            get { return _searchScriptTypeOverride; }
            set { this._searchScriptTypeOverride = value; }
        }

        /// <summary>
        /// Calls the clearPicker script that Page_Load registers, so it only works on a page where
        /// that block was emitted.
        /// </summary>
        public string ClearPickerScript
        {
            get
            {
                return String.Format("clearPicker('{0}','{1}');", _ID.ClientID, _txtName.ClientID);
            }
        }

        public bool DoPostbackWhenTextChanged
        {
            get
            {
                return _doPostBack;
            }
            set
            {
                _doPostBack = value;
            }
        }

        public event EventHandler TextChanged;
        
        // Methods
        private void Page_Load(object sender, System.EventArgs e)
		{
            // The script key is shared by the whole page, so only the first picker registers the
            // script and builds the window manager. Later pickers open the same "boPickerWindow"
            // by name, and their own postback flag does not change that window's OnClientClose.
            if (!Page.IsClientScriptBlockRegistered("BOPICKER_CLIENT_SCRIPT"))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("<script>\n\t");
                sb.Append("function clearPicker(idCtrl, nameCtrl)\n\t");
                sb.Append("{\n\t\t");
                sb.Append("var textbox = document.getElementById(nameCtrl);\n\t\t");
                sb.Append("var hidden = document.getElementById(idCtrl);\n\t\t");
                sb.Append("textbox.value = '';\n\t\t");
                sb.Append("hidden.value = '';\n\t");
                sb.Append("}\n\t");
                sb.Append("</script>");

                Page.RegisterClientScriptBlock("BOPICKER_CLIENT_SCRIPT", sb.ToString());

                RadWindowManager bopicker = new RadWindowManager();
                bopicker.ID = "_radWindowManager";
                bopicker.VisibleOnPageLoad = false;
                bopicker.EnableStandardPopups = false;

                RadWindow w = new RadWindow();
                w.ID = "boPickerWindow";
                w.InitialBehavior = RadWindowBehaviorFlags.Pin;
                w.Behavior = RadWindowBehaviorFlags.Close;
                w.Modal = true;
                w.Skin = "Default";
                w.VisibleStatusbar = false;
                w.Title = "Business Object Picker";
                w.Height = Unit.Pixel(330);
                w.Width = Unit.Pixel(450);

                // link event when textbox changed to trigger onclientclose window
                if (_doPostBack)
                    w.OnClientClose = String.Format("javascript:__doPostBack('{0}', '');", _txtName.ClientID);

                bopicker.Controls.Add(w);

                this.Controls.Add(bopicker);
            }

            // The delegate is combined at this moment, so handlers attached to TextChanged after
            // this control's Load are not called.
            if (this.DoPostbackWhenTextChanged)
                this._txtName.TextChanged += this.TextChanged;
        }


        private void BOPicker_PreRender(object sender, System.EventArgs e)
		{
			// Without a BOType, the search link gets no onclick unless the override below supplies
			// one.
			if (_boType != null)
                this._search.Attributes.Add("onclick",
                    string.Format("window.radopen('{0}?bot={1}&idCtrl={2}&nameCtrl={3}','boPickerWindow');return false;",
                    base.ResolveUrl("~/tools/bopicker.aspx"), _boType.Name, this._ID.ClientID, this._txtName.ClientID));
          
            _cancel.Attributes.Add("onclick",
                String.Format("clearPicker('{0}','{1}');", _ID.ClientID, _txtName.ClientID));

            // Chains the clear call before the postback, giving for example
            // javascript:clearPicker('a','b');__doPostBack('b', '').
            if (this._doPostBack)
                _cancel.Attributes["onclick"] = String.Format("javascript:{0}__doPostBack('{1}', '');", _cancel.Attributes["onclick"], _txtName.ClientID);

            // A set override always wins, replacing any onclick already built from BOType.
            if (_searchScriptTypeOverride != null && _searchScriptTypeOverride != string.Empty)
			{
			    if (_search.Attributes["onclick"] == null)
                {
                    this._search.Attributes.Add("onclick",
                        string.Format("window.radopen('{0}?bot={1}&idCtrl={2}&nameCtrl={3}','boPickerWindow');return false;",
                        base.ResolveUrl("~/tools/bopicker.aspx"), _searchScriptTypeOverride, this._ID.ClientID, this._txtName.ClientID));                        
                }
                else
                {
                    this._search.Attributes["onclick"] = string.Format("window.radopen('{0}?bot={1}&idCtrl={2}&nameCtrl={3}','boPickerWindow');return false;",
                        base.ResolveUrl("~/tools/bopicker.aspx"), _searchScriptTypeOverride, this._ID.ClientID, this._txtName.ClientID);
                }
			}

			// The required validator is enabled only when IsRequired is true.
			if (IsRequired && _vldRequiredBO != null)
				_vldRequiredBO.Enabled = true; 
			else
				_vldRequiredBO.Enabled = false; 
            
			_txtName.CssClass = "radEnabledCss_Default";
			// IsValid reflects validation already run in this request, so a failed required check
			// switches the text box to the invalid style.
			if (!_vldRequiredBO.IsValid)
				_txtName.CssClass = "radInvalidCss_Default";
		}
        
        #region Web Form Designer generated code
        /// <summary>
        /// The Load and PreRender handlers are attached before base.OnInit runs.
        /// </summary>
        override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
            this.PreRender += new System.EventHandler(this.BOPicker_PreRender);
		}
		#endregion

        public string FieldName
        {
            get { return _txtName.Text; }
            set { _txtName.Text = value; }
        }

        
        public Type BOType
		{
			get { return _boType; }
			set { _boType = value; }
		}
        
        [System.ComponentModel.Browsable(true) ]
        public bool IsRequired
		{
			// Kept in view state so it survives postbacks, and it reads as false until it is set.
			get { return ViewState["BOPicker_IsRequired"] != null ? (bool) ViewState["BOPicker_IsRequired"] : false; }
			set { ViewState["BOPicker_IsRequired"] = value; }
		}

        public string BOUniqueID
		{
			get { return _ID.Value; }
			set 
            {
                // The hidden id is stored even when the name lookup below fails, and a null or
                // empty value leaves the displayed name as it was.
                _ID.Value = value;

                // update txtName.FieldName
                if (value != null && value != string.Empty)
                {
                    try
                    {
                        // Any lookup failure is swallowed, which leaves the text box showing its
                        // previous name.
                        BusinessObject bo = BusinessObject.GetBusinessObject((ICRMUser) ((alsaLixPage) Page).User, _boType, value);
                        _txtName.Text = bo.DisplayName;
                    }
                    catch (Exception)
                    {
                       //do nothing 
                    }
                }
            }
		}
	}
}
