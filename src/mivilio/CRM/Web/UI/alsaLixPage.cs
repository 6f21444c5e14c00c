/*
 * A base Web Forms page whose helpers derive-page code calls, keeping most state in session. It
 * records the referrer on first load and walks the control tree on every load to replace texts
 * from the application's resource manager. Session-backed helpers cover the current user and
 * logon, a per-user report view, going back through a URL history, saving and restoring control
 * values per page class, and a list of recently visited objects. The Render* methods build an
 * editor or a read-only label for one property of a business object, with IDs built from the
 * property key so posted values can be found again. ValidatePage then reports and highlights the
 * validators that failed.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Web;

using mivilio.CRM.Web.UI.Controls;

using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.UO;
using System.Reflection;
using System.Globalization;
namespace mivilio.CRM.Web.UI
{
	/// <summary>
	/// Summary description for alsaLixPage.
	/// </summary>
	public class alsaLixPage : System.Web.UI.Page
	{
		/// <summary>
		/// Prefix for the IDs of controls built by the Render* methods: the ID is this prefix
		/// followed by the property key, so a key Name gives _boCtrl_Name.
		/// </summary>
		internal const string _CTRL_PREFIX		= "_boCtrl_";


        // Constantes para lista de None
        public const string NONE = "--- None --- ";

		public string LastPage;

		#region UI Events
		/// <summary>
		/// Runs on every load, postbacks included. Translation runs each time, while the referrer
		/// is stored only on the first request.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
            if (!Page.IsPostBack)
            {
                // Request.UrlReferrer is null when the browser sent no referrer; the empty catch
                // swallows the resulting exception and leaves any earlier LastPage value in
                // session.
                try
                {
                    Session["LastPage"] = Request.UrlReferrer.PathAndQuery;

                }
                catch
                {
                }
            }
			TranslatePageControls(this);
		}


        /// <summary>
        /// Pops the newest URL from the session's UrlHistory and redirects there. It falls back to
        /// defaultUrl when there is no history or the pop returns null. Each call uses up one
        /// history entry.
        /// </summary>
        public void goToLastPage(string defaultUrl)
        {

            mivilio.CRM.Web.utils.UrlHistory stackUrl = Session["UrlHistory"] as mivilio.CRM.Web.utils.UrlHistory;
            string lastPage = defaultUrl;

            if (stackUrl != null)
            {
                string s = stackUrl.popLastPage();
                if (s != null) lastPage = s;
               
            }
            Response.Redirect(lastPage);
      
        }


        /// <summary>
        /// Same lookup as the other overload, but the redirect is issued through the given AJAX
        /// control instead of Response, for use during AJAX requests.
        /// </summary>
        public void goToLastPage(Telerik.WebControls.RadAjaxUtils.RadAJAXControl ctrl, string defaultUrl)
        {
            mivilio.CRM.Web.utils.UrlHistory stackUrl = Session["UrlHistory"] as mivilio.CRM.Web.utils.UrlHistory;
            string lastPage = defaultUrl;

            if (stackUrl != null)
            {
                string s = stackUrl.popLastPage();
                if (s != null) lastPage = s;

            }
            ctrl.Redirect(lastPage);
        }


		/// <summary>
		/// The Load handler is wired in InitializeComponent before base.OnInit runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
            // Clears the attachments flag on every page except one whose last URL segment is
            // sendanemail.aspx in any case. For example, /crm/SendAnEmail.aspx lowers to
            // sendanemail.aspx and keeps the flag, so the flag only survives while staying on that
            // page.
            if (Request.Url.Segments[Request.Url.Segments.Length - 1].ToLower() != "sendanemail.aspx")
                Session[Global.ValidAttachments] = false;
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}

		/// <summary>
		/// Writes the page without indentation: Mono's TextBox writes the pending indentation into the text of a
		/// multi-line box, which the browser would post back as part of the text.
		/// </summary>
		protected override HtmlTextWriter CreateHtmlTextWriter(System.IO.TextWriter tw)
		{
			return new HtmlTextWriter(tw, string.Empty);
		}
		#endregion

		#region Security
		/// <summary>
		/// This property hides Page.User: code typed as this class gets the CRM user, while code
		/// using Page gets the HTTP principal. The getter creates and stores a new CRMUser on first
		/// access, so it does not return null.
		/// </summary>
		public ICRMUser User
		{
			get	
			{
				if(	Session["ALSALIX_USER"] == null) Session["ALSALIX_USER"] = new CRMUser();
				return (ICRMUser) Session["ALSALIX_USER"];
			}
			set { Session["ALSALIX_USER"] = value; }
		}

		/// <summary>
		/// After the session is cleared, the next read of User creates a fresh CRMUser.
		/// </summary>
		public void Logout()
		{
			User = null;
			Session.Clear();
		}

		/// <summary>
		/// Returns false, leaving the session user unchanged, when no user matches or the returned
		/// object, read as an IIdentity, is not authenticated. Otherwise that user becomes the
		/// session user.
		/// </summary>
		public bool Logon(string userID, string password)
		{
			ICRMUser pPrincipal = CRMUser.GetCRMUser(userID, password);
			if(pPrincipal == null || !((System.Security.Principal.IIdentity)pPrincipal).IsAuthenticated) return(false);
			User = pPrincipal;
			return(true);
		}
		#endregion

		#region Report Management
		/// <summary>
		/// One Report per session, built for the current user on first access. Reading it can
		/// therefore also create the session user.
		/// </summary>
		protected virtual mivilio.CRM.Data.View.Report CurrentView
		{
			get	
			{
				if(	Session["USER_VIEW"] == null) Session["USER_VIEW"] = new mivilio.CRM.Data.View.Report((ICRMUser)User);
				return (mivilio.CRM.Data.View.Report) Session["USER_VIEW"];
			}
			set { Session["USER_VIEW"] = value; }
		}
		#endregion

		#region Reflection Helpers
		/// <summary>
		/// The resolved type is cached for the request, while its assembly-qualified name lives in
		/// ViewState so it survives postbacks. GetType is called with throwOnError false and
		/// ignoreCase true, so an unknown or absent name yields null rather than an exception.
		/// </summary>
		protected virtual Type BOType
		{
			get 
			{
				if(this._boType == null) _boType = System.Type.GetType((string)(ViewState["qualifiedName"]), false, true);
				return _boType;
			}
			set
			{
				this._boType = value; 
				// The field is already assigned when a null value throws here. ViewState keeps the
				// name it had before.
				if(value == null) throw new ArgumentNullException("BOType");
				ViewState["qualifiedName"] = _boType.AssemblyQualifiedName;
			}
		}
		/// <summary>
		/// Per-request cache of the type resolved from ViewState.
		/// </summary>
		Type _boType;
		#endregion

		#region Common Resources Methods
		public string UrlEncrypt(string input)
		{
			return UIHelpers.UrlEncrypt(input);
		}

		public string UrlDecrypt(string input)
		{
			return UIHelpers.UrlDecrypt(input);
		}

		/// <summary>
		/// Removes the first occurrence of param and its value from the query string. Tracing
		/// "/p.aspx?a=1&amp;b=2&amp;c=3" with param b: the "&amp;b=" match moves past the '&amp;',
		/// the end is the next '&amp;', and the result is "/p.aspx?a=1&amp;c=3". Removing the only
		/// parameter, as in "/p.aspx?a=1", leaves "/p.aspx?" with the '?' kept.
		/// </summary>
		public string RemoveParameterFromQuery(string pathquery, string param)
		{
			int inicio = pathquery.IndexOf("?");

			// Não tem nenhum parâmtro no query da URL
			if (inicio == -1) return pathquery;

			// Encontrar a posição para início da substituição
			int posIni = pathquery.IndexOf("?" + param + "=", inicio);
			if (posIni == -1) posIni = pathquery.IndexOf("&" + param + "=", inicio);
			// Steps past the '?' or '&', so the delimiter before the parameter stays in the kept
			// prefix.
			if (posIni != -1) posIni++;
			// When the parameter is absent, the prefix becomes the whole string and nothing is
			// cut.
			if (posIni == -1) posIni = pathquery.Length;

			// Encontrar a posição para final da substituição
			int posFim = -1;
			if (posIni != pathquery.Length)
				posFim = pathquery.IndexOf("&", posIni);

			string comeco = pathquery.Substring(0, posIni);
			string final = "";
			if (posFim != -1) final = pathquery.Substring(posFim + 1);

			string retorno = comeco + final;
			// Removing the last parameter leaves its leading '&' at the end. For "c" in the
			// example above, "/p.aspx?a=1&b=2&" is trimmed to "/p.aspx?a=1&b=2".
			if (retorno.LastIndexOf("&") == retorno.Length - 1) retorno = retorno.Substring(0, retorno.Length - 1);
			return retorno;
		}

		// salva o estado de alguns controles
		public void SavePageParams(params object[] controls)	// array de strings?
		{
			System.Collections.Specialized.NameValueCollection nameValue;
			// GetType().BaseType is the code-behind class when the page is compiled from markup
			// over it. All pages built on the same class therefore share one saved set.
			string sessionKey = this.GetType().BaseType.FullName;

            // Merges into any collection already saved, so repeated calls add or overwrite values
            // by UniqueID.
            if (Session[sessionKey] == null)
                nameValue = new System.Collections.Specialized.NameValueCollection();
            else
                nameValue = (System.Collections.Specialized.NameValueCollection)Session[sessionKey];

			foreach(object ctrl in controls)
			{
				// Matches the exact runtime type name, so controls of any other type, subclasses
				// included, are skipped without error.
				switch (ctrl.GetType().ToString())
				{
					case "System.Web.UI.HtmlControls.HtmlInputHidden":
                        System.Web.UI.HtmlControls.HtmlInputHidden inputHidden = (System.Web.UI.HtmlControls.HtmlInputHidden)ctrl;
						nameValue[inputHidden.UniqueID] = inputHidden.Value;
						break;
					case "System.Web.UI.WebControls.TextBox":
                        System.Web.UI.WebControls.TextBox txtBox = (System.Web.UI.WebControls.TextBox)ctrl;
						nameValue[txtBox.UniqueID] = txtBox.Text;
						break;
					case "Telerik.WebControls.RadEditor":
                        Telerik.WebControls.RadEditor txtEditor = (Telerik.WebControls.RadEditor)ctrl;
						nameValue[txtEditor.UniqueID] = txtEditor.Html;
						break;
					case "System.Web.UI.WebControls.DropDownList":
                        System.Web.UI.WebControls.DropDownList drpDown = (System.Web.UI.WebControls.DropDownList)ctrl;
						// The list's index is stored, not its value. It only restores correctly if
						// the items are in the same order when loaded.
						nameValue[drpDown.UniqueID] = drpDown.SelectedIndex.ToString();
						break;
					case "System.Web.UI.WebControls.CheckBox":
                        System.Web.UI.WebControls.CheckBox chk = (System.Web.UI.WebControls.CheckBox)ctrl;
						nameValue[chk.UniqueID] = chk.Checked.ToString();
						break;
				}
			}

			Session[sessionKey] = nameValue;	
		}

		// volta o estado de alguns controles
		public void LoadPageParams(params object[] controls)	// array de strings?
		{
			string sessionKey = this.GetType().BaseType.FullName;
			System.Collections.Specialized.NameValueCollection nameValue = 
				(System.Collections.Specialized.NameValueCollection)Session[sessionKey];

			if(nameValue == null) throw new Exception("Page parameters not set");

			foreach(object ctrl in controls)
			{
				switch (ctrl.GetType().ToString())
				{
					case "System.Web.UI.HtmlControls.HtmlInputHidden":
                        System.Web.UI.HtmlControls.HtmlInputHidden inputHidden = (System.Web.UI.HtmlControls.HtmlInputHidden)ctrl;
						inputHidden.Value = nameValue[inputHidden.UniqueID].ToString();
						break;
					case "System.Web.UI.WebControls.TextBox":
                        System.Web.UI.WebControls.TextBox txtBox = (System.Web.UI.WebControls.TextBox)ctrl;
						txtBox.Text = nameValue[txtBox.UniqueID].ToString();
						break;
					case "Telerik.WebControls.RadEditor":
                        Telerik.WebControls.RadEditor txtEditor = (Telerik.WebControls.RadEditor)ctrl;
						txtEditor.Html = nameValue[txtEditor.UniqueID].ToString();
						break;
					case "System.Web.UI.WebControls.DropDownList":
						System.Web.UI.WebControls.DropDownList drpDown = (System.Web.UI.WebControls.DropDownList)ctrl;
						try	// ITEM NOT FOUND
						{
							// An index that no longer fits the list throws, and the empty catch
							// leaves the current selection.
							drpDown.SelectedIndex = int.Parse(nameValue[drpDown.UniqueID].ToString());
						}catch{}
						break;
					case "System.Web.UI.WebControls.CheckBox":
						System.Web.UI.WebControls.CheckBox chk = (System.Web.UI.WebControls.CheckBox)ctrl;
						try	// PARSE EXCEPTIONS
						{
							// bool.Parse accepts the "True" and "False" written by
							// Boolean.ToString. A missing value is ignored and the box keeps its
							// state.
							chk.Checked = bool.Parse(nameValue[chk.UniqueID].ToString());
						}catch{}
						break;
				}
			}
		}

		// Indica se a página possui parâmetros salvos na sessão 
		public bool PageHasSavedParams()
		{
		    if (Session[this.GetType().BaseType.FullName] == null)
                return false;
            else
                return true;
		}

		// limpa os parâmetros salvos na sessão pela página
		public void ClearPageSavedParams()
		{
			if(Session[this.GetType().BaseType.FullName] != null)
				Session.Remove(this.GetType().BaseType.FullName);
		}

        // Quando a tela NewFilter estiver participando da operação, enviará o valor setFilters
        // Qq tela que for utilizar a janela NewFilter, deve ter um botão para cancelar filtragem, que chame esta função
		public bool PageBackEvent()
		{
			if (Request["setFilters"] == null)
				return false;
			else
				return true;
		}
		#endregion

		#region recent visited BOs
		/// <summary>
		/// Does nothing unless the session already holds the list. The list is ordered newest
		/// first. Contains and Remove use RecentVisitedBO's Equals, and a matching entry is
		/// replaced by the new one at the front, which updates its display name.
		/// </summary>
		public void AddRecentVisitedBO(string id, Type boType, string displayName)
		{
			ArrayList arr = Session["RecentVisitedBOsKey"] as ArrayList;
			if(arr != null)
			{
				mivilio.CRM.Web.utils.RecentVisitedBO recBO = new mivilio.CRM.Web.utils.RecentVisitedBO();
				recBO.BoID = id;
				recBO.BoType = boType;
				recBO.DisplayName = displayName;
				
				if(arr.Contains(recBO))
				{
					arr.Remove(recBO);
					arr.Insert(0, recBO);
				}
				else if (arr.Count < Global.MaxRecentVisitedBOs)
				{
					arr.Insert(0, recBO);
				}
				else
				{
					while (arr.Count >= Global.MaxRecentVisitedBOs) arr.RemoveAt(arr.Count-1);
					arr.Insert(0, recBO);
				};
			}
		}

		/// <summary>
		/// Does nothing when the list is absent or no entry equals the one built from the id and
		/// type.
		/// </summary>
		public void RemoveRecentVisitedBO(string id, Type boType)
		{
			ArrayList arr = Session["RecentVisitedBOsKey"] as ArrayList;
			if(arr != null)
			{
				mivilio.CRM.Web.utils.RecentVisitedBO recBO = new mivilio.CRM.Web.utils.RecentVisitedBO();
				recBO.BoID = id;
				recBO.BoType = boType;
				if(arr.Contains(recBO)) arr.Remove(recBO);
			}
		}
		#endregion

		#region Translation Methods

		/// <summary>
		/// Recursive walk from the page. Web controls carrying a Translate attribute are translated
		/// under the page class name. A user control is not translated itself; its children are
		/// walked under its own class name instead. Other controls are only walked for their
		/// children, so HTML controls are never translated.
		/// </summary>
		internal void TranslatePageControls(Control parent)
		{
			foreach(Control ctrl in parent.Controls)
			{
				if (ctrl is System.Web.UI.UserControl)
				{
					TranslatePageControls(ctrl, ctrl.GetType().BaseType.Name);
					continue;
				}
				WebControl webControl = ctrl as WebControl;
				if (webControl != null)
				{
					if (webControl.Attributes["Translate"] != null)
						TranslateControl(webControl, (this.GetType().BaseType).Name);		//UI.alsaLixPage
					if (webControl.Controls.Count > 0)
						TranslatePageControls(webControl);
				}
				else if (ctrl.Controls.Count > 0) TranslatePageControls(ctrl);
			}
		}
		/// <summary>
		/// Same walk as the page-level overload, but it carries baseName down to descendants. A
		/// nested user control switches the prefix to its own class name.
		/// </summary>
		internal void TranslatePageControls(Control parent, string baseName)
		{
			foreach(Control ctrl in parent.Controls)
			{
				if (ctrl is System.Web.UI.UserControl)
				{
					TranslatePageControls(ctrl, ctrl.GetType().BaseType.Name);
					continue;
				}
				WebControl webControl = ctrl as WebControl;
				if (webControl != null)
				{
					if (webControl.Attributes["Translate"] != null) TranslateControl(webControl, baseName);				
					if (webControl.Controls.Count > 0) TranslatePageControls(webControl, baseName);
				}
				else if (ctrl.Controls.Count > 0) TranslatePageControls(ctrl, baseName);
			}
		}
		/// <summary>
		/// Tries resource keys from most to least specific. For a Label with ID lblName on class
		/// MyPage, the keys are "MyPage.lblName", "Label.lblName" and "Label". Nothing happens when
		/// the application has no resource manager.
		/// </summary>
		private void TranslateControl(WebControl webControl, string baseName)
		{
			string specificBoKey = baseName + "." + webControl.ID;		//MyPage.txtName
			string specificBoCtrlKey = webControl.GetType().Name + "." + webControl.ID;	//Label.Label1
			string specificCtrlKey = webControl.GetType().Name;				//Label
			CRMWebResourceManager resManager = this.Resources;
			string ctrlType = webControl.GetType().FullName;
			string[] stringKeys = new string[3] 
			{	specificBoKey,
				specificBoCtrlKey,
				specificCtrlKey };
	
			if (resManager != null)				
			{				
				// Grids are translated per column header and skip the property-based path below.
				switch(ctrlType)
				{
					case "System.Web.UI.WebControls.DataGrid":
					case "mivilio.CRM.Web.ServerControls.DataGrid":
						TranslateDatagridControl(webControl as DataGrid, resManager, stringKeys);
						return;
				}
				Hashtable properties = resManager.GetStrings(stringKeys);
				TranslateSimpleControl(webControl, properties);
			}
		}
		/// <summary>
		/// Each key found is used as the name of a public property and set to the string value
		/// through reflection. For example, an entry Text sets webControl.Text. Names that do not
		/// exist or do not take a string throw, and the empty catch skips them.
		/// </summary>
		private void TranslateSimpleControl(WebControl webControl, Hashtable properties)
		{

			foreach(string prop in properties.Keys)
			{
				try
				{
					webControl.GetType().InvokeMember(prop, BindingFlags.Instance|BindingFlags.Public|BindingFlags.SetProperty, null, webControl, new object[]{properties[prop].ToString()});
				}
				catch{}
			}
		}
		/// <summary>
		/// For each column, the current header text is first looked up as a resource key itself.
		/// Failing that, each key plus ".ColumnN" is tried in order and the first match wins. For
		/// column 2 of grid gridItems on MyPage, the tries are "MyPage.gridItems.Column2",
		/// "DataGrid.gridItems.Column2" and "DataGrid.Column2".
		/// </summary>
		private void TranslateDatagridControl(DataGrid control, CRMWebResourceManager manager, params string[] keys)
		{
			string ret = "";
			for(int i = 0; i < control.Columns.Count; i++)
			{
				ret = manager.GetString(control.Columns[i].HeaderText);
				if (ret != null) 
				{
					control.Columns[i].HeaderText = ret;
					continue;
				}
				for(int k=0; k < keys.Length; k ++)
				{
					ret = manager.GetString(keys[k] + ".Column" + i);
					if (ret != null) 
					{
						control.Columns[i].HeaderText = ret;
						break;
					}
				}
			}
		}
		/// <summary>
		/// Read from application state, so it is shared by all sessions. It is null when nothing
		/// was stored there.
		/// </summary>
		public CRMWebResourceManager Resources
		{
			get{ return Application["ResourceManager"] as CRMWebResourceManager;  } 
		}

		#endregion	
		#region common look&feel

		// para fazer o eventual destaque em todos os controles com error do validator
		protected virtual void ValidatePage(Error err)
		{
			System.Collections.Specialized.StringCollection ctrlAlreadyProcessed = new System.Collections.Specialized.StringCollection();
			foreach(System.Web.UI.WebControls.BaseValidator validator in Page.Validators)
			{
				WebControl wCtrl = null;
				HtmlControl hCtrl = null;
				if (validator.ControlToValidate.Length > 0)
				{
					// Page.FindControl looks only in the page's own naming container, so targets
					// inside other containers are not found and are not styled.
					wCtrl = FindControl(validator.ControlToValidate) as WebControl;
					if (wCtrl == null) hCtrl = FindControl(validator.ControlToValidate) as HtmlControl; 
				}
				if (!validator.IsValid) 
				{
					err.Errors.Add(new ErrorMessage(validator.ErrorMessage));
					if (wCtrl != null) wCtrl.Attributes.Add("style", "background-color:#fef2e5;border-color:#fbd7af");
					else if (hCtrl != null) hCtrl.Attributes.Add("style", "background-color:#fef2e5;border-color:#fbd7af");
				}
				else if (wCtrl != null) 
				{
					if (!ctrlAlreadyProcessed.Contains(wCtrl.ID))
						wCtrl.Attributes.Remove("style"); 
				}
				else if (hCtrl != null && !ctrlAlreadyProcessed.Contains(hCtrl.ID))
					hCtrl.Attributes.Remove("style");
				if (validator.ControlToValidate.Length > 0) ctrlAlreadyProcessed.Add(validator.ControlToValidate);
			}
		}
		#endregion

		#region Render Input Controls
		/// <summary>
		/// Unlike the other Render methods, this one reads the value even for new objects.
		/// Read-only and mandatory start from the property and become true if the layout also sets
		/// them. A read-only field shows an HTML-encoded label with the object's display name or
		/// the user's name. Otherwise a picker user control is loaded, typed by the "typeOf" facet
		/// and preselected from the value or the default.
		/// </summary>
		internal void RenderReferenceControl(BusinessObject bo, Control parent, CRMProperty crmProperty, LayoutProperty layoutProperty)
		{
			if(parent == null) throw new ArgumentNullException("parent");
			if(crmProperty == null) throw new ArgumentNullException("crmProperty");

			object v = null;
            v = BusinessObject.InvokeProperty(bo, crmProperty);
			bool readonlyField = crmProperty.IsReadOnly;
			bool mandatoryField = crmProperty.IsMandatory;
			if (layoutProperty != null)
			{
				if (crmProperty.IsReadOnly || layoutProperty.IsReadOnly) readonlyField = true;
				else readonlyField = false;
				if (crmProperty.IsMandatory || layoutProperty.IsMandatory) mandatoryField = true;
				else mandatoryField = false;
			}

			if(readonlyField)
			{
				Label lbl = new Label();
				lbl.CssClass = "dataField";
				if(v != null && v is BusinessObject) lbl.Text = HttpUtility.HtmlEncode(((BusinessObject)v).DisplayName);
				if(v != null && v is CRMUser) lbl.Text = HttpUtility.HtmlEncode(((CRMUser)v).Name);
				parent.Controls.Add(lbl);
			}
			else
			{
                mivilio.CRM.Web.UI.Controls.BOPicker bop = (BOPicker)this.LoadControl("~/controls/bopicker.ascx");
				bop.ID = _CTRL_PREFIX + crmProperty.Key;
				CRMAppliedFacet facetTypeOf = crmProperty.AppliedFacets["typeOf"];
				if (facetTypeOf != null) bop.BOType = BusinessObject.GetBOType(facetTypeOf.AppliedValue.ToString());
				if(v != null) bop.BOUniqueID = ((BusinessObject)v).UniqueID;
				else if(crmProperty.DefaultValue != mivilio.CRM.Data.MetaData.CRMValue.Empty) bop.BOUniqueID = Convert.ToString(crmProperty.DefaultValue);
				if (mandatoryField) bop.IsRequired = true;
				parent.Controls.Add(bop);
			}
		}

		/// <summary>
		/// The value is read only for existing objects, so a new object shows the default. An
		/// editable field gets a numeric box whose culture is a clone of the UI culture, so
		/// changing the decimal digits does not touch the shared culture object. Digits are 0
		/// unless the property is decimal with a scale facet; scale 2 gives 2.
		/// </summary>
		internal void RenderNumberControl(BusinessObject bo, Control parent, CRMProperty crmProperty, LayoutProperty layoutProperty)
		{
			if(parent == null) throw new ArgumentNullException("parent");
			if(crmProperty == null) throw new ArgumentNullException("crmProperty");

			object v = null;
			if(!bo.IsNew) v = BusinessObject.InvokeProperty(bo, crmProperty);
			bool readonlyField = false;
			bool mandatoryField = false;
			if (layoutProperty != null)
			{
				if (crmProperty.IsReadOnly || layoutProperty.IsReadOnly) readonlyField = true;
				else readonlyField = false;
				if (crmProperty.IsMandatory || layoutProperty.IsMandatory) mandatoryField = true;
				else mandatoryField = false;
			}
			else
			{
				if (crmProperty.IsReadOnly) readonlyField = true;
				else readonlyField = false;
				if (crmProperty.IsMandatory) mandatoryField = true;
				else mandatoryField = false;
			}

			if(readonlyField)
			{
				Label lbl = new Label();
				if(v != null) lbl.Text = HttpUtility.HtmlEncode(Convert.ToString(v));
				parent.Controls.Add(lbl);
			}
			else
			{
				Telerik.WebControls.RadNumericTextBox txt = new Telerik.WebControls.RadNumericTextBox();
				txt.ID = _CTRL_PREFIX  + crmProperty.Key;
				CultureInfo ci = (CultureInfo) Global.GetCurrentUICulture().Clone(); 
				// The box holds a reference to this culture object, so the digit change made after
				// this assignment still applies.
				txt.Culture = ci;
				ci.NumberFormat.NumberDecimalDigits = 0;
				if (crmProperty.IsDecimal)
				{
					CRMAppliedFacet facetScale = crmProperty.AppliedFacets["scale"];
					if (facetScale != null) ci.NumberFormat.NumberDecimalDigits = facetScale.AppliedValue.ToInt32();
				}
				if(v != null) 
				{
					if (crmProperty.IsDecimal) 
					{
						// decimal.MinValue, and int.MinValue below, count as no value and leave
						// the box empty. The unboxing casts need v to be exactly a boxed decimal
						// or int.
						if ((decimal)v != decimal.MinValue)
							txt.Value = Convert.ToDouble(v);
					}
					else
					{
						if ((int)v != int.MinValue)
							txt.Value = Convert.ToDouble(v);
					}
				}
				else if(crmProperty.DefaultValue != mivilio.CRM.Data.MetaData.CRMValue.Empty) 
					txt.Value = Convert.ToDouble(crmProperty.DefaultValue);
				parent.Controls.Add(txt);
				// The validator is added beside the box in the same parent, so its
				// ControlToValidate ID resolves. The message is the localized required-field text
				// with the property's display name inserted.
				if (mandatoryField) parent.Controls.Add(InsertRequiredFieldValidator(txt.ID, string.Format(Resources.GetString("RequiredFieldValidator.vldRequiredField.ErrorMessage"), crmProperty.DisplayName)));
			}
		}

		/// <summary>
		/// Always renders a check box, disabled when read-only. Mandatory is not used, since a
		/// check box always posts a value.
		/// </summary>
		internal void RenderBooleanControl(BusinessObject bo, Control parent, CRMProperty crmProperty, LayoutProperty layoutProperty)
		{
			if(parent == null) throw new ArgumentNullException("parent");
			if(crmProperty == null) throw new ArgumentNullException("crmProperty");

			object v = null;
			if(!bo.IsNew) v = BusinessObject.InvokeProperty(bo, crmProperty);
			CheckBox chk = new CheckBox();
			chk.ID = _CTRL_PREFIX + crmProperty.Key;

			if (layoutProperty != null) chk.Enabled = !crmProperty.IsReadOnly && !layoutProperty.IsReadOnly;
			else chk.Enabled = !crmProperty.IsReadOnly;

			if(v != null) chk.Checked = Convert.ToBoolean(v);
			else if(crmProperty.DefaultValue != mivilio.CRM.Data.MetaData.CRMValue.Empty) chk.Checked = crmProperty.DefaultValue.ToBoolean();
			
			parent.Controls.Add(chk);
		}

		/// <summary>
		/// Renders a label for read-only fields. Otherwise it renders a date picker that is
		/// required when mandatory, starts on the value or the default, and shows a link for today.
		/// </summary>
		internal void RenderDateControl(BusinessObject bo, Control parent, CRMProperty crmProperty, LayoutProperty layoutProperty)
		{
			if(parent == null) throw new ArgumentNullException("parent");
			if(crmProperty == null) throw new ArgumentNullException("crmProperty");

			object v = null;
			if(!bo.IsNew) v = BusinessObject.InvokeProperty(bo, crmProperty);
			bool readonlyField = false;
			bool mandatoryField = false;
			if (layoutProperty != null)
			{
				if (crmProperty.IsReadOnly || layoutProperty.IsReadOnly) readonlyField = true;
				else readonlyField = false;
				if (crmProperty.IsMandatory || layoutProperty.IsMandatory) mandatoryField = true;
				else mandatoryField = false;
			}
			else
			{
				if (crmProperty.IsReadOnly) readonlyField = true;
				else readonlyField = false;
				if (crmProperty.IsMandatory) mandatoryField = true;	
				else mandatoryField = false;
			}

			if(readonlyField)	
			{
				Label lbl = new Label();
				if(v != null) lbl.Text = HttpUtility.HtmlEncode(Convert.ToString(v));
				parent.Controls.Add(lbl);
			}
			else
			{
                mivilio.CRM.Web.UI.Controls.DatePicker datePicker = (DatePicker)this.LoadControl("~/controls/datepicker.ascx");
				datePicker.ID = _CTRL_PREFIX + crmProperty.Key;
				datePicker.IsRequired = mandatoryField;
				if(v != null) datePicker.SelectedDate = Convert.ToDateTime(v);
				else if(crmProperty.DefaultValue != mivilio.CRM.Data.MetaData.CRMValue.Empty) datePicker.SelectedDate = crmProperty.DefaultValue.ToDateTime();
                datePicker.HyperlinkTodayVisible = true;
				parent.Controls.Add(datePicker);
			}
		}

		/// <summary>
		/// Here the flags start false and are only raised, with the same result as the other
		/// methods. The combo box is filled from the property's enumeration range, preselected from
		/// the value or the default.
		/// </summary>
		internal void RenderDropDownControl(BusinessObject bo, Control parent, CRMProperty crmProperty, LayoutProperty layoutProperty)
		{
			if(parent == null) throw new ArgumentNullException("parent");
			if(crmProperty == null) throw new ArgumentNullException("crmProperty");

			object v = null;
			if(!bo.IsNew) v = BusinessObject.InvokeProperty(bo, crmProperty);
			bool readonlyField = false;
			bool mandatoryField = false;
			if (layoutProperty != null)
			{
				if (crmProperty.IsReadOnly || layoutProperty.IsReadOnly) readonlyField = true;
				if (crmProperty.IsMandatory || layoutProperty.IsMandatory) mandatoryField = true;
			}
			else 
			{
				if (crmProperty.IsReadOnly) readonlyField = true;	
				if (crmProperty.IsMandatory) mandatoryField = true;
			}

			if(readonlyField)
			{
				Label lbl = new Label();
				if(v != null) lbl.Text = HttpUtility.HtmlEncode(Convert.ToString(v));
				parent.Controls.Add(lbl);
			}
			else
			{
				Telerik.WebControls.RadComboBox drop = new Telerik.WebControls.RadComboBox();
                drop.ID = _CTRL_PREFIX + crmProperty.Key;
				
                string sValue = null;
				if(v != null)sValue =  Convert.ToString(v);
				else if(crmProperty.DefaultValue != mivilio.CRM.Data.MetaData.CRMValue.Empty) sValue = crmProperty.DefaultValue.ToString();							
				UIHelpers.LoadValuesInComboBox(drop, crmProperty.EnumerationRange, mandatoryField, sValue); //If it's mandatory, don't add an empty string

				// More than 10 items fixes the height at 150 so the list scrolls.
				if(drop.Items.Count > 10)drop.Height =  150; 
				parent.Controls.Add(drop);
			}
		}

		/// <summary>
		/// An editable field gets a text box 27 columns wide, resized by the maxLength facet. A
		/// maximum of 25 or less gives 20 columns. Over 200, for example 500, gives a 4-row
		/// multi-line box, and values from 26 to 200 keep 27 columns.
		/// </summary>
		internal void RenderTextBoxControl(BusinessObject bo, Control parent, CRMProperty crmProperty, LayoutProperty layoutProperty)
		{
			if(parent == null) throw new ArgumentNullException("parent");
			if(crmProperty == null) throw new ArgumentNullException("crmProperty");

			object v = null;
			if(!bo.IsNew) v = BusinessObject.InvokeProperty(bo, crmProperty);
			bool readonlyField = false;
			bool mandatoryField = false;
			if (layoutProperty != null)
			{
				if (crmProperty.IsReadOnly || layoutProperty.IsReadOnly) readonlyField = true;
				else readonlyField = false;
				if (crmProperty.IsMandatory || layoutProperty.IsMandatory) mandatoryField = true;
				else mandatoryField = false;
			}
			else
			{
				if (crmProperty.IsReadOnly) readonlyField = true;
				else readonlyField = false;
				if (crmProperty.IsMandatory) mandatoryField = true;
				else mandatoryField = false;
			}

			if(readonlyField)
			{
				Label lbl = new Label();
				if(v != null) lbl.Text = HttpUtility.HtmlEncode(Convert.ToString(v));
				parent.Controls.Add(lbl);
			}
			else
			{
				Telerik.WebControls.RadTextBox txt = new Telerik.WebControls.RadTextBox();
				txt.Columns = 27;
				txt.ID = _CTRL_PREFIX + crmProperty.Key;
				CRMAppliedFacet facetMaxLength = crmProperty.AppliedFacets["maxLength"];
				if (facetMaxLength != null) 
				{
					txt.MaxLength = facetMaxLength.AppliedValue.ToInt32();
					if (txt.MaxLength <= 25) txt.Columns = 20;
					else if (txt.MaxLength > 200)
					{
						txt.TextMode = Telerik.WebControls.InputMode.MultiLine;
						txt.Rows = 4;
						// The casts here need parent to be a TableCell whose row lies in a Table,
						// or they throw. The row's first cell gets colspan 1 and this cell gets
						// colspan 4, 60px high, with the table set to fixed layout.
						System.Collections.IEnumerator enum1 = parent.Parent.Controls.GetEnumerator();
						enum1.MoveNext();
						((TableCell)enum1.Current).Attributes.Add("colspan", "1");
						((TableCell)parent).Attributes.Add("colspan", "4");
						((TableCell)parent).Attributes.Add("style", "height: 60px");
						((Table)parent.Parent.Parent).Attributes.Add("style", "TABLE-LAYOUT: fixed");
					}
				}
                if (v != null)
                    txt.Text = Convert.ToString(v);
                else if (crmProperty.DefaultValue != mivilio.CRM.Data.MetaData.CRMValue.Empty)
                    txt.Text = crmProperty.DefaultValue.ToString();

				parent.Controls.Add(txt);
				if (crmProperty.IsEmail) parent.Controls.Add(InsertRegularExpressionValidator(txt.ID, @".+@.+\.[a-z]+", string.Format(Resources.GetString("RequiredFieldValidator.vldRequiredField.ErrorMessage"), crmProperty.DisplayName)));
				if (mandatoryField) parent.Controls.Add(InsertRequiredFieldValidator(txt.ID, string.Format(Resources.GetString("RequiredFieldValidator.vldRequiredField.ErrorMessage"), crmProperty.DisplayName)));
			}
		}

		/// <summary>
		/// Returns the validator for the caller to add next to its target, as ControlToValidate is
		/// a plain ID. It checks only on the server after postback, and Static display reserves its
		/// space.
		/// </summary>
		internal RequiredFieldValidator InsertRequiredFieldValidator(string ctrl2Validate, string errorMessage)
		{
			RequiredFieldValidator vld = new RequiredFieldValidator();
			vld.Display = ValidatorDisplay.Static;
			vld.EnableClientScript = false;
			vld.ErrorMessage = errorMessage;
			vld.ControlToValidate = ctrl2Validate;
			vld.CssClass = "dataField";
			return vld;
		}
		/// <summary>
		/// Built like the required-field validator, so it also checks only on the server, and the
		/// caller adds it beside its target.
		/// </summary>
		internal RegularExpressionValidator InsertRegularExpressionValidator(string ctrl2Validate, string regex, string errorMessage)
		{
			RegularExpressionValidator vld = new RegularExpressionValidator();
			vld.ValidationExpression = regex;
			vld.Display = ValidatorDisplay.Static;
			vld.EnableClientScript = false;
			vld.ErrorMessage = errorMessage;
			vld.ControlToValidate = ctrl2Validate;
			vld.CssClass = "dataField"; 
			return vld;
		}
		#endregion

	}
}
