/*
 * A server control that hosts a set of RadWindow children and emits the client markup and start-up
 * script that drive them. Most settings are kept in ViewState, while the templates, the window
 * collection and the keyboard shortcuts are kept in fields. At render time it writes a zero-size,
 * absolutely positioned wrapper div. It then fills a Label, placed first among its child controls,
 * with hidden inputs carrying encoded popup templates, an embedded markup resource, and an init
 * script built by formatting a second embedded resource with the current settings. Template HTML
 * comes from the ITemplate properties or, when one is unset, from CoreTemplates.xml in the skin
 * folder.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Drawing;
using System.Text;
using System.IO;
using System.Reflection;
using System.Xml;
using Telerik.RadWindowUtils;

namespace Telerik.WebControls
{
    
	#region RadWindowManager
	/// <summary>
	/// This class is responsible for manipulating a collection of RadWindows
	/// </summary>
	[ToolboxData("<{0}:RadWindowManager runat=\"server\"></{0}:RadWindowManager>")]
	[ToolboxBitmap(typeof(RadWindowManager), "Resources.RadWindow.bmp")]
	[ParseChildren(true)]
	[PersistChildren(false)] 
	[Designer(typeof(Telerik.WebControls.Design.WindowManagerDesigner))]
	[Description("RadWindowManager")]
	public class RadWindowManager : RadWindowBase, INamingContainer
	{
		/// <summary>
		/// The three default shortcuts are added on every instance; the _Shortcuts field
		/// initializer has already run, so the collection exists here. The shortcuts reach the
		/// client through Shortcuts.ToString() in InitScript.
		/// </summary>
		public RadWindowManager()
		{
			Shortcuts.Add(new WindowShortcut("FocusNextWindow", "CTRL+TAB"));
			Shortcuts.Add(new WindowShortcut("MinimizeAll", "CTRL+F2"));
			Shortcuts.Add(new WindowShortcut("EscapeActiveWindow", "ESC"));
		}

        private ITemplate _AlertTemplate;
        /// <summary>
        /// The alert template of RadWindow.
        /// </summary>
        [Browsable(false)]
        [Description("The alert template of RadWindow.")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        public ITemplate AlertTemplate
        {
            get { return _AlertTemplate; }
            set { _AlertTemplate = value; }
        }

        private ITemplate  _ConfirmTemplate;
        /// <summary>
        /// The confirm template of RadWindow.
        /// </summary>
        [Browsable(false)]
        [Description("The footer template of RadWindow.")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        public ITemplate ConfirmTemplate
        {
            get { return _ConfirmTemplate; }
            set { _ConfirmTemplate = value; }
        }

        private ITemplate _PromptTemplate;
        /// <summary>
        /// The prompt template of RadWindow.
        /// </summary>
        [Browsable(false)]
        [Description("The prompt template of RadWindow.")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        public ITemplate PromptTemplate
        {
            get { return _PromptTemplate; }
            set { _PromptTemplate = value; }
        }

        private ITemplate _MinimizeTemplate;
        /// <summary>
        /// The minimize template of RadWindow.
        /// </summary>
        [Browsable(false)]
        [Description("The minimize template of RadWindow.")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        public ITemplate MinimizeTemplate
        {
            get { return _MinimizeTemplate; }
            set { _MinimizeTemplate = value; }
        }

        private ITemplate _SplashTemplate;
        /// <summary>
        /// The splash template of RadWindow.
        /// </summary>
        [Browsable(false)]
        [Description("The minimize template of RadWindow.")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        public ITemplate SplashTemplate
        {
            get { return _SplashTemplate; }
            set { _SplashTemplate = value; }
        }

        [Browsable(true)]
		[DefaultValue(false)]
		[Bindable(true)]
		[Category("Behavior")]
		[Description("Gets or sets a value indicating whether window  objects' state (size, location, behavior) will be persisted in a client cookie to restore state over page postbacks.")]
		public bool PreserveClientState
		{
			get
			{
				// The fallback passed here matches the DefaultValue attribute, and the other
				// ViewState-backed properties follow the same pattern.
				return (bool)GetValueFromViewState("PreserveClientState", false);
			}
			set { this.ViewState["PreserveClientState"] = value; }
		}
		
		[Browsable(true)]
		[DefaultValue(true)]
		[Bindable(true)]
		[Category("Behavior")]
		[Description("Gets or sets a value indicating whether RadWindow versions of the standard the browser popups (alert, prompt and confirm) will be sent to the client (optimizes rendering size if they will not be used).")]
		public bool EnableStandardPopups
		{
			get
			{
				return (bool)GetValueFromViewState("EnableStandardPopups", true);
			}
			set { this.ViewState["EnableStandardPopups"] = value; }
		}

		private WindowCollection _Windows;

		/// <summary>
		/// Property is used to access the Window collection.
		/// </summary>
		[Category("Data")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DefaultValue((string)null)]
		[Description("Property is used to access the Window collection.")]
		public virtual WindowCollection Windows
		{
			get
			{
				// The collection is created on first access and bound to this manager, so windows
				// added through it are also added to this control's Controls.
				if(_Windows == null)
				{
					_Windows = new WindowCollection(this);
				}				
				return _Windows;
			}
		}

		[Category("Appearance")]
		[Description("Gets or sets a value indicating whether on IE a transparent IFrame will be set behind each client window, so as to avoid dropdowns and list elements on the page to 'show through' the window's titlebar.")]
		[Bindable(true)]
		[DefaultValue(true)]
		[Browsable(true)]
		public bool Overlay
		{
			get
			{
				return (bool)GetValueFromViewState("Overlay", true);
			}
			set { this.ViewState["Overlay"] = value; }
		}

        private WindowShortcutCollection _Shortcuts = new WindowShortcutCollection();
		/// <summary>
		/// Property is used to allow associating keyboard shortcuts with RadWindowManager client commands.
		/// </summary>
		[DefaultValue((string)null),
		Category("Behavior"),
		Bindable(false),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Property is used to allow associating keyboard shortcuts with RadWindowManager client commands.")]
        public WindowShortcutCollection Shortcuts
		{
			get { return _Shortcuts; }
		}

		[Browsable(true), DefaultValue(false), Bindable(true), Category("Appearance"),
		Description("Specifies whether default browser windows should be used, instead of the RadWindow object on the client")]
		public bool UseClassicWindows
		{
			get
			{
				return (bool)GetValueFromViewState("UseClassicWindows", false);
			}
			set { this.ViewState["UseClassicWindows"] = value; }
		}

		[Browsable(true), DefaultValue("en-US"), Bindable(true), Category("Appearance"),
		Description("Specifies the localization (language) to be used for a RadWindow")]
		public string Language
		{
			get
			{
				return (string)GetValueFromViewState("Language", "en-US");
			}
			set { this.ViewState["Language"] = value; }
		}

		[DefaultValue("Default"), Category("Appearance"), Description ("Gets or sets the name of the skin used.")]
		public override string Skin
		{
			get
			{
				// An empty skin name falls back to "Default", in line with the DefaultValue
				// attribute.
				return base.Skin.Length == 0 ? "Default" : base.Skin;
			}
			set { base.Skin = value; }
		}

		[DefaultValue(false), Category("Behavior"), Bindable(false), 
		Description("If true, the window manager will allow only a single active non-minimized window. All other windows are automatically minimized.")]
		public bool SingleNonMinimizedWindow
		{
			get
			{
				return (bool)GetValueFromViewState("SingleNonMinimizedWindow", false);
			}
			set { this.ViewState["SingleNonMinimizedWindow"] = value; }
		}

		private HtmlTextWriter CreateRenderContext(StringBuilder tempStream)
		{
			// create a temporary context to be used in rendering templates
			StringWriter sw = new StringWriter(tempStream);
			// The writer writes into tempStream, so the caller reads the rendered HTML back from
			// that builder.
			HtmlTextWriter renderContext = new HtmlTextWriter(sw);
			return renderContext;
		}

		protected internal string GetBaseSkin()
		{
			// The skin folder URL is built from SkinsPath and Skin, each passed through
			// RadControl.EndWithSlash, and then made absolute. CoreTemplates.xml, Window.css and
			// the init script all locate skin files relative to it.
			return ResolveAbsoluteUrl(RadControl.EndWithSlash(SkinsPath) + RadControl.EndWithSlash(Skin));
		}

		/// <summary>
		/// This method is used to encode/decode highly special chars
		/// </summary>
		private string FormatContent(string content, bool Encode)
		{
			// Encoding replaces each listed character with '%' followed by its lowercase ASCII hex
			// code, so "<b>" becomes "%3cb%3e". Because '"', '<', '>' and '&' are all replaced,
			// the result can sit inside a double-quoted attribute.
			char[] circums = new char[] {'%', '<', '>', '!', '"', '#', '$', '&', '\'', '(', ')', ',', ':', ';', '=', '?', 
											'[', '\\', ']', '^', '`', '{', '|', '}', '~', '+'};

			byte[] circumsBinaryRepresentation = System.Text.ASCIIEncoding.ASCII.GetBytes(circums);

			if (Encode)
			{
				// '%' is first in the table and is replaced first, so the '%' signs inserted for
				// later characters are not encoded again.
				for (int i = 0; i < circumsBinaryRepresentation.Length; i ++)
				{
					content = content.Replace(circums[i].ToString(), "%" + circumsBinaryRepresentation[i].ToString("x"));
				}
			}
			else
			{
				// Decoding walks the table backwards so that "%25" turns back into '%' last.
				// Otherwise an encoded literal "%3c", stored as "%253c", would first become "%3c"
				// and then '<' instead of staying "%3c".
				for (int i = circumsBinaryRepresentation.Length - 1; i >= 0; i --)
				{
					content = content.Replace("%" + circumsBinaryRepresentation[i].ToString("x"), circums[i].ToString());
				}
			}
			return content;
		}

		private string BuildTemplates()
		{
			// The splash slot is used only if some window has Splash set; otherwise both its
			// template and its ID entries are null.
			bool HasSplashWindow = false;
			foreach (RadWindow window in this.Windows)
			{
				if (window.Splash)
				{
					HasSplashWindow = true;
					break;
				}
			}

			// templates and templateIDs are parallel arrays, so entry i of one must describe entry
			// i of the other; the ID also becomes part of the hidden input's id.
			ITemplate[] templates = new ITemplate[] { HasSplashWindow ? SplashTemplate : null, MinimizeTemplate, AlertTemplate, ConfirmTemplate, PromptTemplate };
			
			string[] templateIDs = new string[] { HasSplashWindow ? "SplashTemplate" : null, "MinimizeTemplate", "AlertTemplate", "ConfirmTemplate", "PromptTemplate" };

			StringBuilder templateScripts = new StringBuilder();			

			XmlDocument coreTemplates = null;

			for (int i = 0; i < templates.Length; i ++)
			{
				string templateContent = "";

				if (templates[i] != null)
				{
					// A throwaway RepeaterItem acts as the container, so the template is
					// instantiated and rendered without joining the page's control tree.
					Control templateContainer = new System.Web.UI.WebControls.RepeaterItem(0, System.Web.UI.WebControls.ListItemType.Header);
					templates[i].InstantiateIn(templateContainer);

					StringBuilder tempStreamString = new StringBuilder(String.Empty);
					templateContainer.RenderControl(CreateRenderContext(tempStreamString));

					if (tempStreamString.Length > 0)
					{
						templateContent = tempStreamString.ToString();
					}
				}
				else if (EnableStandardPopups || templateIDs[i] == "MinimizeTemplate" || templateIDs[i] == "SplashTemplate")
				{
					// Without a user template, built-in HTML is used when standard popups are
					// enabled, and always for the minimize and splash slots; a null ID marks an
					// unused splash slot.
					if (templateIDs[i] != null)
					{
						// The XML file is loaded at most once per call, on the first slot that
						// needs it, and is reused for the remaining slots.
						if (coreTemplates == null)
						{
							try
							{
								string coreTemplatesPath = System.Web.HttpContext.Current.Request.MapPath(GetBaseSkin() + "CoreTemplates.xml");
								coreTemplates = new XmlDocument();
								coreTemplates.Load(coreTemplatesPath);
							}
							catch (Exception)
							{
								// Any load failure, such as a missing file or malformed XML,
								// surfaces as this single exception naming the expected path.
								throw new Exception("Cannot find file " + GetBaseSkin() + "CoreTemplates.xml." +
									"Please make sure it is there, or provide HTML code for the window templates using the MinimizeTemplate, AlertTemplate, ConfirmTemplate, PromptTemplate properties of RadWindowManager");
							}
						}

						foreach (XmlNode node in coreTemplates.DocumentElement.ChildNodes)
						{
							// Element names are compared case-insensitively; if several elements
							// match, the text of the last one wins.
							if (node.Name.ToLower() == templateIDs[i].ToLower())
							{
								templateContent = node.InnerText;
							}
						}
					}
				}
				
				// Empty content, from a template that rendered nothing or a slot with no matching
				// element, produces no input. Example: the alert slot yields id
				// "RadWindowManagerAlertTemplate" with the encoded HTML as its value.
				if (templateContent != "")
				{
					templateScripts.AppendFormat("<input type=\"hidden\" id=\"RadWindowManager{0}\" value=\"{1}\" />",
						templateIDs[i], FormatContent(templateContent, true));
				}
			}			

			return templateScripts.ToString();
		}

		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{			
			string errorMessage = string.Empty;
			// Any message returned by the check is written even when it passes; when the check
			// fails, that message is all that gets rendered.
			bool validLicense = CheckWorkingConditions(out errorMessage);
			if (errorMessage != string.Empty)
			{
				writer.Write(errorMessage);
			}
			
			if (!validLicense)
			{
				return;
			}

			// Everything below is written inside this wrapper div, which RenderEndTag closes at
			// the end.
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_wrapper");
			writer.AddAttribute(HtmlTextWriterAttribute.Style, "position:absolute");

			writer.RenderBeginTag(HtmlTextWriterTag.Div);

			RenderVersionStamp(writer);

			RenderScriptFiles(writer);
			
			System.Web.UI.WebControls.Label templateMarkupBuilder = new System.Web.UI.WebControls.Label();
			// The Label is inserted at index 0 so it comes before the RadWindow children that
			// WindowCollection adds to Controls; its Text is filled after insertion.
			this.Controls.AddAt(0, templateMarkupBuilder);
			
			templateMarkupBuilder.Text = BuildTemplates();
            
            // This writes straight to writer, so its output comes ahead of anything base.Render
            // produces below.
            RenderRuntimeSkin(writer);
			
			string resource = GetResourcePath(WINDOW_MANAGER_RESOURCE_NAME);
			StreamReader streamReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(resource));
			// The Label text is built in a fixed order: the template inputs, then the embedded
			// manager markup, then the init script inside a CDATA-guarded script block.
			templateMarkupBuilder.Text += streamReader.ReadToEnd();
			streamReader.Close();
			
			templateMarkupBuilder.Text += "<script type='text/javascript'>/*<![CDATA[*/\r\n" + InitScript + "\r\n/*]]>*/</script>";
			
			foreach (RadWindow window in this.Windows)
			{
				// Each window is given the manager's RadControlsDir before rendering.
				window.RadControlsDir = this.RadControlsDir;
			}
			
			// The control's own style is forced to zero width and height.
			this.Style["width"] = "0px";
			this.Style["height"] = "0px";
			base.Render(writer);
			writer.RenderEndTag();
		}

        protected internal override string InitScript
        {
            get
            {
                // Localization is looked up under RadControlsDir plus "Window", with a "~/" prefix
                // rewritten to the application path; its script text comes first in the result.
                LocalizationBuilder lb = new LocalizationBuilder(Language, Utility.FixPath(Utility.VerifyTrailingSlash(RadControlsDir)) + "Window");
                string script = lb.ToString();

				StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(GetResourcePath(WINDOW_MANAGER_INITIALIZE_RESOURCE_NAME)));
                // The resource text is a String.Format pattern, and the arguments below fill {0}
                // through {33} in this exact order, with ClientID as {0} and ShowContentDuringLoad
                // as {33}. Adding or moving an argument therefore needs the same change in the
                // resource, and literal braces in the resource must be doubled. Booleans are
                // lowercased into JavaScript literals, enums are passed as ints, and "en-US"
                // becomes "en_US".
                script += string.Format(sr.ReadToEnd(),
                    this.ClientID,
					ApplicationPath,
                    GetBaseSkin(),
                    this.Language.Replace("-", "_"),
                    this.UseClassicWindows.ToString().ToLower(),
                    this.ClientCallBackFunction,
                    this.SingleNonMinimizedWindow.ToString().ToLower(),
                    this.PreserveClientState.ToString().ToLower(),
                    this.Shortcuts.ToString(),
                    this.OnClientShow,
					this.OnClientClose,
                    this.OnClientPageLoad,
                    this.GetIconUrl(),
                    this.GetMinimizeIconUrl(),
                    this.Width.ToString(),
                    this.Height.ToString(),
                    this.Left.ToString(),
                    this.Top.ToString(),
                    this.Title,
                    this.MinimizeZoneId,
                    (int)this.InitialBehavior,
                    (int)this.Behavior,
                    (int)this.MinimizeMode,
                    this.Modal.ToString().ToLower(),
                    this.VisibleStatusbar.ToString().ToLower(),
                    this.VisibleTitlebar.ToString().ToLower(),
                    this.VisibleOnPageLoad.ToString().ToLower(),
                    this.OffsetElementId,
                    this.OpenerElementId,
					this.DestroyOnClose.ToString().ToLower(),
					this.Overlay.ToString().ToLower(),
					this.EnableStandardPopups.ToString().ToLower(),
					this.ReloadOnShow.ToString().ToLower(),
					this.ShowContentDuringLoad.ToString().ToLower()
                );
                sr.Close();
                return script;
            }
        }

		protected internal override string [] JavaScriptFiles
		{
			get { return new string[] {"RadWindowClient.js"}; }
		}

		internal override string CssFileName
		{
			get { return "Window.css"; }
		}
		
		protected override string[] ControlCssFiles
		{
			get
			{
				// This is Window.css inside the skin folder resolved by GetBaseSkin.
				return new string[] {GetBaseSkin() + "Window.css"};
			}
		}
	}
	#endregion
}
