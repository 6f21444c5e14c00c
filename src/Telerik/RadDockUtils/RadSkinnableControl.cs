/*
 * Adds skins to RadControl. Skin and SkinsPath pick a folder whose stylesheet (styles.css by
 * default) and images are resolved through ResolveAbsoluteUrl. At run time, RenderRuntimeSkin
 * writes a hidden placeholder span and a script that appends the stylesheet on the client, once
 * per stylesheet URL per request. In a designer, RenderDesignTimeStyleSheet writes a plain link
 * tag instead.
 */
using System;
using System.IO;

using System.ComponentModel;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Xml.Serialization;

using Telerik.RadDockUtils;

namespace Telerik.RadDockUtils
{
	/// <summary>
	/// Helper class for RadStepControl, Zone and DockableObject
	/// </summary>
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

		/// <summary>
		/// The skin used by the control.
		/// </summary>
		[Category("Appearance"), 
		Description("The skin used by the control."),
		Bindable(true)]
		public virtual string Skin
		{
			get
			{
				// Lookup order is the value set on this control, then the Telerik.WebControls.Skin
				// app setting, then WebResourceSkin.
				if( ViewState["Skin"] == null )
				{
					string skinFromConfig = ConfigurationSettings.AppSettings["Telerik.WebControls.Skin"];
					if( skinFromConfig != null )
					{
						return skinFromConfig;
					}

					return this.WebResourceSkin;
				}
				else
				{
					return (string)ViewState["Skin"];
				}
			}
			set
			{
				ViewState["Skin"] = value;
			}
		}
		
		/// <summary>
		/// The path to the skin folder.
		/// </summary>
		[Category("Appearance"), 
		Description("The path to the skin folder."),
		Bindable(true)]
		public virtual string SkinsPath
		{
			get
			{
				if( ViewState["SkinsPath"] == null )
				{
					// Example: RadControlsDir "~/RadControls/" gives "~/RadControls/Dock/Skins".
					return EndWithSlash(RadControlsDir) + ControlHelper.ControlTitle + "/Skins";
				}
				else
				{
					return (string)ViewState["SkinsPath"];
				}
			}
			set
			{
				ViewState["SkinsPath"] = value;
			}
		}
		
		/// <summary>
		/// Gets a value indicating the skin for the control, taking into account web resources.
		/// </summary>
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
				// Example: that SkinsPath with skin Default and application path "/app/" gives
				// "/app/RadControls/Dock/Skins/Default/styles.css".
				return ResolveAbsoluteUrl(EndWithSlash( SkinsPath ) + EndWithSlash( Skin ) ) + CssFileName;
			}
		}

		internal string GetImageUrl(string imageName)
		{
			return ResolveAbsoluteUrl(EndWithSlash( SkinsPath ) + EndWithSlash( Skin ) ) + imageName;
		}

		internal virtual string CssFileName
		{
			get
			{
				return "styles.css";
			}
		}

		internal bool EmptySkin()
		{
			// The skin name None turns off the skin stylesheet in RenderRuntimeSkin.
			return Skin == "None";
		}

		internal void RenderRuntimeSkin(HtmlTextWriter output)
		{
			output.AddAttribute("id", ClientID + "StyleSheetHolder");
			output.AddStyleAttribute("display", "none");
			output.RenderBeginTag("span");
			output.RenderEndTag();
			
			RenderAdditionalStylesheets(output);

			if( !EmptySkin() )
			{
				bool currentCallback = InCallback;
				string url = SkinUrl;
				// A local stylesheet missing on disk is skipped with no output; remote URLs and an
				// empty skin name are not checked. The URL serves as the once-only key, so
				// controls sharing a skin emit a single script.
				if( Skin == string.Empty || IsRemoteUrl(url) || File.Exists(Context.Server.MapPath(url)) )
				{
					RenderScriptOnce(output, url, string.Format("RadControlsNamespace.AppendStyleSheet({2}, '{0}', '{1}');", ClientID, url, currentCallback.ToString().ToLower() ) );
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
				bool currentCallback = false;

				// A posted RadAJAXControlID field marks the request as a callback. The flag
				// reaches the client script as the literal true or false.
				if( HttpContext.Current != null && HttpContext.Current.Request.Form["RadAJAXControlID"] != null )
				{
					currentCallback = true;
				}
				return currentCallback;
			}
		}

		internal void RenderDesignTimeStyleSheet(HtmlTextWriter output)
		{
			this.RenderAdditionalDesignTimeStylesheets(output);
			output.AddAttribute(HtmlTextWriterAttribute.Href, SkinUrl);
			output.AddAttribute("rel", "stylesheet");
			output.RenderBeginTag(HtmlTextWriterTag.Link);
			output.RenderEndTag();
		}

		internal string RuntimeSkin
		{
			get
			{
				if( UseWebResourceSkin() )
				{
					return WebResourceSkin;
				}
				else
				{
					return Skin;
				}
			}
		}

		internal bool UseWebResourceSkin()
		{
			return false;
		}
	}
}
