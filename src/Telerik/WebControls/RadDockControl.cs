/*
 * Base class for docking controls that register with the page's RadDockingManager. During OnInit
 * each control finds the manager and registers with it, throwing if none is found or it is not yet
 * initialized, so the manager has to come first in the page. State travels in a hidden input:
 * RenderStateField writes it, and on postback LoadPostData passes its value to LoadFromString and
 * sets PostDataLoaded. RenderRegisterScript writes InitScript, which calls the manager's
 * client-side object with this control's ToJsString output.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	/// <remarks>
	/// Abstract class that all controls that are registered in DockSelector.Regster 
	/// must inherite.
	/// </remarks>
	public abstract class RadDockControl : 
		System.Web.UI.WebControls.WebControl,
		IPostBackDataHandler
	{
		#region Fields
        
		private const string ManagerOnTopErrorMessage = "{0}: RadDockingManager control must preceed any control of type RadDockingZone or RadDockableObject.";

		private RadDockingManager _manager;

		#endregion
		#region Constructor

		internal RadDockControl()
		{
		}

		internal RadDockControl(HtmlTextWriterTag tag) : base(tag)
		{
		}

		
		internal RadDockControl(string tag) : base(tag)
		{
		}

		#endregion
		#region Abstract and virtual methods

		internal virtual void LoadFromString(string state)
		{
		}

		internal virtual string SaveToString()
		{
			return string.Empty;
		}

		#endregion
		#region Properties

		protected bool DesignMode
		{
			get
			{
				// Unlike RadControl, a control with no site counts as run time here.
				return (Site is ISite)? Site.DesignMode: false;
			}
		}

		protected internal string HiddenInputID
		{
			get
			{
				return ClientID + "_Hidden";
			}
		}

		protected internal string HiddenInputName
		{
			get
			{
				return ClientID + ":Hidden";
			}
		}

		protected internal RadDockingManager Manager
		{
			get
			{
				// In a designer the manager is looked up on every read, instead of using the one
				// kept by Register.
				if(DesignMode)
				{
					return RadDockingManager.GetCurrentRadDockingManager(Page);
				}
				return _manager;
			}
		}
		
	    protected abstract string RegisterFunctionName { get;} 

		private bool _postDataLoaded = false;

		protected internal bool PostDataLoaded
		{
			get {return _postDataLoaded;}
			set {_postDataLoaded = value;}
		}

		#endregion
		#region override methods

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			Register();
			this.EnsureChildControls();
		}

		protected internal virtual void RenderRegisterScript(HtmlTextWriter writer)
		{
			RadDockingManager mngr = Manager;

			// Nothing is written in a designer or when no manager was stored.
			if(!DesignMode && mngr != null)
			{
				writer.Write(Environment.NewLine);
				writer.Write("<script type=\"text/javascript\">");
				writer.Write(Environment.NewLine);
				writer.Write(InitScript);
				writer.Write(Environment.NewLine);
				writer.Write("</script>");
			}
		}

		protected internal virtual string ToJsString()
		{
			return null;
		}

		#endregion
		#region Register

		protected virtual void Register()
		{
			RadDockingManager mngr = RadDockingManager.GetCurrentRadDockingManager(Page);
			// Cleared first, so a failed lookup leaves no earlier manager stored before the
			// exception.
			_manager = null;
			
			if(mngr != null && mngr.IsInitialized)
			{
				mngr.Register(this);
				_manager = mngr;
			}
			else
			{
				throw new InvalidOperationException(
						string.Format(ManagerOnTopErrorMessage, ID)
						);
			}
		}

		#endregion
		#region IPostBackDataHandler Members
		protected internal virtual void RenderStateField(HtmlTextWriter writer)
		{
			writer.Write(Environment.NewLine);

			writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
			writer.AddAttribute(HtmlTextWriterAttribute.Name,HiddenInputName);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, HiddenInputID);
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();

			writer.Write(Environment.NewLine);
		}

		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string val = postCollection[HiddenInputName]; 
			LoadFromString(val);
			PostDataLoaded	= true;
			// Returning false means RaisePostDataChangedEvent is not called. A missing field
			// passes null to LoadFromString.
			return false;
		}
		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
			return ;
		}

		#endregion
		protected virtual string InitScript
		{
			// Example: manager client ID DockMgr, function RegisterZone and ToJsString "{a:1}"
			// give "window['DockMgr'].RegisterZone({a:1});". The default null ToJsString leaves
			// the argument list empty.
			get { return string.Format("window['{0}'].{1}({2});", Manager.ClientID, RegisterFunctionName, ToJsString()); }			
		}
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);
		}
	}
}
