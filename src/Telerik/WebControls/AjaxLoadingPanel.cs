/*
 * Renders a panel that starts hidden and registers its settings with client script as a
 * `RadAjaxNamespace.AddPanel` call. The settings are stickiness, initial delay, minimum display
 * time and transparency. `CreateChildControls` adds an internal `LoadingPanelRadControl` child,
 * which renders the script file references and returns the same registration string as its
 * `InitScript`. Before the panel writes its contents, that child's working-conditions check can
 * replace the whole output with an error message. All settings are kept in ViewState, so they
 * survive postbacks.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Text;
using System.Configuration;
using System.Drawing.Design;
using Telerik.WebControls.RadAjaxUtils;

namespace Telerik.WebControls
{	
	[ToolboxData("<{0}:AjaxLoadingPanel \r\nRunat=\"server\" width=\"75px\" height=\"75px\">\r\n\t\t<asp:Image runat=\"server\" ImageUrl=\"~/RadControls/Ajax/Skins/Default/Loading.gif\" AlternateText=\"Loading...\" />\r\n\t</{0}:AjaxLoadingPanel>"), 
	Description("Telerik RadAjax"), ToolboxBitmap(typeof(Bitmap))]
		public class AjaxLoadingPanel : System.Web.UI.WebControls.Panel
	{
		/// <summary>
		/// Stays null until `CreateChildControls` runs, so `RenderContents` and the
		/// `RadControlsDir` setter both test for null before using it.
		/// </summary>
		private LoadingPanelRadControl scriptRenderer = null;

		public AjaxLoadingPanel()
		{
		}

		internal string GetObjectCreationScript()
		{
			StringBuilder strbRes = new StringBuilder();
			// Wraps the registration call in a script block, which `RenderContents` writes after
			// the child controls, inside the hidden div.
			strbRes.Append("<script type='text/javascript'>");
			string strCreationString = GetObjectCreationString();
			strbRes.Append(strCreationString);	
			strbRes.Append("</script>");
			return strbRes.ToString();
		}

		internal string GetObjectCreationString()
		{
			// Doubled braces are literal braces for String.Format. For ClientID "Panel1" with all
			// defaults the result is RadAjaxNamespace.AddPanel( { ClientID : 'Panel1', IsSticky :
			// false, InitialDelayTime: 0, MinDisplayTime: 0, Transparency: 0 } );
			string strTemplate = "RadAjaxNamespace.AddPanel( {{ ClientID : '{0}', IsSticky : {1}, InitialDelayTime: {2}, MinDisplayTime: {3}, Transparency: {4} }} );";
			// IsSticky is lower-cased because .NET prints "True"/"False" and the script needs
			// true/false.
			return String.Format(strTemplate, this.ClientID, IsSticky.ToString().ToLower(), InitialDelayTime.ToString(), MinDisplayTime.ToString(), Transparency.ToString());
		}

		protected override void Render (HtmlTextWriter writer) 
		{					
			// Replaces an HTML 3.2 writer with a full HtmlTextWriter over it, so the panel is
			// written by the standard writer, which emits CSS style attributes such as
			// display:none.
			if(writer is Html32TextWriter) 
			{
				writer = new HtmlTextWriter(writer);
			}
			base.Render(writer);
		}

		protected override void CreateChildControls()
		{
			base.CreateChildControls ();
			this.scriptRenderer = new LoadingPanelRadControl();
			// Deriving the ID from ClientID keeps the renderer's ID distinct when several loading
			// panels are on one page.
			this.scriptRenderer.ID = this.ClientID + "_ScriptRenderer";
			this.Controls.Add(this.scriptRenderer);
			// Copies the current directory to the new renderer; later changes reach it through the
			// `RadControlsDir` setter.
			this.scriptRenderer.RadControlsDir = RadControlsDir;
		}
		
		protected override void RenderContents(HtmlTextWriter writer)
		{
			if(this.scriptRenderer!=null)
			{
				string errorMessage=null;
				// On failure only the error text is written; neither the child controls nor the
				// registration script are rendered.
				bool bWorkingConditionsOK = this.scriptRenderer.CheckWorkingConditions(out errorMessage);
				if(!bWorkingConditionsOK)
				{
					writer.Write(errorMessage);
					return;
				}
			}
			base.RenderContents (writer);
			writer.Write(GetObjectCreationScript());		
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			// Every rendered panel begins with display:none; no server-side code here removes it.
			writer.AddStyleAttribute("display", "none");
			base.AddAttributesToRender (writer);
		}

		#region Control Properties

		[
		DefaultValue(0),
		NotifyParentProperty(true),
		Description("Gets or sets transparency in percentage. Default value is 0 percents.")
		]
		public int Transparency
		{
			get
			{
				// An unset value reads as 0 without being written into ViewState, unlike the other
				// numeric getters.
				object val = ViewState["Transparency"];
				if(val == null)
					val = 0;
				return (int)val;
			}
			set
			{
				ViewState["Transparency"] = value;
			}
		}

		[Category("Behavior")]
		    [ NotifyParentProperty(true), DefaultValue("~/RadControls/"), Description("Relative path to RadControls folder.") ]
		 public string RadControlsDir
		    {
			   get 
			   {
				   // Lookup order is ViewState, then the Telerik.WebControls.RadControlsDir app
				   // setting, then "~/RadControls/".
				   string radWebControlsDir = (string)ViewState["RadControlsDir"];
				   if(radWebControlsDir == null)
				    {
					   if(ConfigurationSettings.AppSettings["Telerik.WebControls.RadControlsDir"] != null)
						radWebControlsDir = ConfigurationSettings.AppSettings["Telerik.WebControls.RadControlsDir"];
					   else
						  radWebControlsDir = "~/RadControls/";
				    }
				   // The result always ends in a slash, e.g. "~/Custom" becomes "~/Custom/".
				   return EndWithSlash(radWebControlsDir);
			   }
			   set
			   {
				 // Stores the normalized value and pushes it to the renderer if it has already
				 // been created.
				 ViewState["RadControlsDir"] = EndWithSlash(value);
				 if(this.scriptRenderer != null)
					 this.scriptRenderer.RadControlsDir = RadControlsDir;
			   }
		    }

		protected string EndWithSlash(string path)
		{
			// path must be non-null; a null path throws NullReferenceException at EndsWith.
			if (! path.EndsWith("/"))
				path += "/";
			return path;
		}

		[
		DefaultValue(false),
		Description("Specified whether the loading panel stays sticky.")
		]
		public bool IsSticky
		{
			get
			{
				// The first read stores the default false into ViewState, so the value is then
				// persisted even if never set.
				if(ViewState["IsSticky"] == null)
					ViewState["IsSticky"] = false;
				return (bool)ViewState["IsSticky"];
			}
			set
			{
				ViewState["IsSticky"] = value;
			}
		}

		[
		DefaultValue(0),
		Description("Specifies the intial delay time in milliseconds before the loading panel is shown.")
		]
		public int InitialDelayTime
		{
			get
			{
				if(ViewState["InitialDelayTime"] == null)
					ViewState["InitialDelayTime"] = 0;
				return (int)ViewState["InitialDelayTime"];
			}
			set
			{
				ViewState["InitialDelayTime"] = value;
			}
		}

		[
		DefaultValue(0),
		Description("Specifies the minimum display time in milliseconds before the loading panel is hidden.")
		]
		public int MinDisplayTime
		{
			get
			{
				if(ViewState["MinDisplayTime"] == null)
					ViewState["MinDisplayTime"] = 0;
				return (int)ViewState["MinDisplayTime"];
			}
			set
			{
				ViewState["MinDisplayTime"] = value;
			}
		}

		#endregion
	}

	[
	ToolboxItem(false)
	]
	internal class LoadingPanelRadControl : RadAJAXControl
	{
		/// <summary>
		/// Assigned in `OnInit` by casting Parent, so this control must be added directly to an
		/// `AjaxLoadingPanel`; any other parent throws InvalidCastException.
		/// </summary>
		private AjaxLoadingPanel _owner = null;
        
		internal LoadingPanelRadControl() : base()
		{}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			this._owner = (AjaxLoadingPanel)this.Parent;
		}

		/// <summary>
		/// Writes only the script file references from the base class; this control has no markup
		/// of its own.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			base.RenderScriptFiles(writer);
		}

		
		protected internal override string InitScript
		{
			get
			{
				// Depends on `OnInit` having set _owner; the panel's registration string doubles
				// as this control's init script.
				return this._owner.GetObjectCreationString();
			}
		}

		/// <summary>
		/// Lets the owning `AjaxLoadingPanel` run the base working-conditions check from its
		/// `RenderContents`.
		/// </summary>
		internal bool CheckWorkingConditions(out string errorMessage)
		{
			return base.CheckWorkingConditions (out errorMessage);
		}
		
	}
}
