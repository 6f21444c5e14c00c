/*
 * Adds skin handling to RadControl: it picks a skin name and a skins folder, builds the stylesheet
 * and image URLs from them, and writes either a runtime script that appends the stylesheet or a
 * design-time link tag. Skin and SkinsPath fall back from view state to configuration or to
 * defaults under RadControlsDir, and a skin named None turns the stylesheet off.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Resources;
using Telerik.WebControls;

namespace Telerik.RadWindowUtils
{
	public abstract class RadSkinnableControl : RadControl
	{
		
		private bool _autoFormat;
		internal bool AutoFormat
		{
			get
			{
				return _autoFormat;
			}
			set
			{
				_autoFormat = value;
			}
		}

		#region Properties

		[
		Category("Appearance"),
		Description("The skin used by the control."),
		Bindable(true)
		]
		public virtual string Skin
		{
			get
			{
				// Lookup order is a value stored on the control, then the Telerik.WebControls.Skin
				// app setting, then WebResourceSkin, which is Default here.
				if (ViewState["Skin"] == null)
				{
					string skin = ConfigurationSettings.AppSettings["Telerik.WebControls.Skin"];
					if (skin != null)
						return skin;
					else
						return WebResourceSkin;
				}
				return (string)ViewState["Skin"];
			}
			set
			{
				ViewState["Skin"] = value;
			}
		}

		[
		Bindable(true),
		Category("Appearance"),
		Description("The path to the skin folder.")
		]
		public virtual string SkinsPath
		{
			get
			{
				if(ViewState["SkinsPath"] == null)
				{
					// Default is, for example, ~/RadControls/ + Window + /Skins, with no trailing
					// slash; SkinUrl and GetImageUrl add it.
					return EndWithSlash(RadControlsDir) + ControlHelper.ControlTitle + "/Skins";
				}
				return (string)ViewState["SkinsPath"];
			}
			set
			{
				ViewState["SkinsPath"] = value;
			}
		}

		#endregion // Properties

		#region Resources routines

		internal virtual string WebResourceSkin
		{
			get
			{
				return "Default";
			}
		}

		internal string SkinUrl
		{
			get
			{
				// Trace with SkinsPath ~/RadControls/Window/Skins, skin Default and application
				// path /App/: the result is /App/RadControls/Window/Skins/Default/styles.css.
				return ResolveAbsoluteUrl(EndWithSlash(SkinsPath) + EndWithSlash(Skin)) + CssFileName;
			}
		}
		
		internal string GetImageUrl(string imageName)
		{
			return  ResolveAbsoluteUrl(EndWithSlash(SkinsPath) + EndWithSlash(Skin)) + imageName;
		}
		#endregion // Resources routines

		#region Rendering
		internal virtual string CssFileName
		{
			get
			{
				return "styles.css";
			}
		}
		internal bool EmptySkin()
		{
			return Skin == "None";
		}

		internal void RenderRuntimeSkin(HtmlTextWriter output)
		{
			// An empty hidden span, whose id is the client ID plus StyleSheetHolder, is written
			// even when the skin is None.
			output.AddAttribute("id", this.ClientID + "StyleSheetHolder");
			output.AddStyleAttribute("display", "none");
			output.RenderBeginTag("span");
			output.RenderEndTag();//span

			RenderAdditionalStylesheets(output);

			if(!EmptySkin())
			{
				bool inAjax = RadSkinnableControl.InCallback;
                string skinUrl = SkinUrl;
                // The script is emitted for an empty skin name, a remote URL, or a stylesheet file
                // that exists on the server. It is keyed by the skin URL, so the same stylesheet
                // is appended at most once per request. The arguments go in the order (inAjax,
                // clientId, url), for example AppendStyleSheet(false, 'W1',
                // '/App/.../styles.css').
                if (Skin == String.Empty || IsRemoteUrl(skinUrl) || File.Exists(Context.Server.MapPath(skinUrl)))
                {
                    RenderScriptOnce(output, skinUrl,
                        string.Format("RadControlsNamespace.AppendStyleSheet({2}, '{0}', '{1}');", ClientID, skinUrl, inAjax.ToString().ToLower()));
                }
			}
		}

		internal virtual void RenderAdditionalStylesheets(HtmlTextWriter output)
		{
		}

		internal virtual void RenderAdditionalDesignTimeStylesheets(HtmlTextWriter output)
		{
		}


		internal static bool InCallback
		{
			get
			{
				bool inAjax = false;
                // A request counts as an AJAX callback when its posted form contains a
                // RadAJAXControlID field.
                if (HttpContext.Current != null && HttpContext.Current.Request.Form["RadAJAXControlID"] != null)
				{
					inAjax = true;
				}
				return inAjax;
			}
		}

		internal void RenderDesignTimeStyleSheet(HtmlTextWriter output)
		{
			RenderAdditionalDesignTimeStylesheets(output);
			output.AddAttribute(HtmlTextWriterAttribute.Href, SkinUrl);
			output.AddAttribute("rel", "stylesheet");
			output.RenderBeginTag(HtmlTextWriterTag.Link);
			output.RenderEndTag();
		}

		/// <summary>
		/// Because UseWebResourceSkin returns false, this always yields Skin.
		/// </summary>
		internal string RuntimeSkin
		{
			get
			{
				if(UseWebResourceSkin())
				{
					return WebResourceSkin;
				}
				return Skin;
			}
		}

		internal bool UseWebResourceSkin()
		{
			return false;
		}
		#endregion // Rendering
	}
}
