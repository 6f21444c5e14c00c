namespace Telerik.WebControls
{
	using System;
	using System.Drawing;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Security;
	using System.Security.Permissions;
	using System.Web;
	using System.Web.Caching;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Text;
	using Telerik.WebControls.RadAjaxUtils;
	using Telerik.WebControls.Design;

	/// <summary>
	/// Renders as a hidden div that carries only script. The client timer posts back to this
	/// control, and the postback either raises Tick or stops the timer.
	/// </summary>
	[Designer(typeof(RadAjaxTimerDesigner)), Description("Telerik RadAjax"), ToolboxBitmap(typeof(Bitmap)), DefaultEvent("Tick")]
	public class RadAjaxTimer : RadControl, IPostBackDataHandler, IPostBackEventHandler
	{
		// Events 
		public event TickDelegate Tick;
		
		//Delegates
		public delegate void TickDelegate( object sender, TickEventArgs e );

		/// <summary>
		/// Returns the name of all JavaScript files that should be included in the HTML document.
		/// </summary>
		protected internal override string[] JavaScriptFiles	
		{
			// Builds a new array on every read, so callers cannot change the list for later reads.
			get
			{ 
				string[] javaScriptFiles = new string[]
					{
						"RadAjaxNamespace.js",
						"RadAjax.js" //file that contains the subclass-specific JavaScript functionality.
					};
				return javaScriptFiles;
			}
		}

		protected override HtmlTextWriterTag TagKey
		{
			get
			{
				return HtmlTextWriterTag.Div;
			}
		}

		/// <summary>
		/// Builds a JavaScript object literal. With default settings it yields
		/// {ClientID:"Timer1",PostBackString:"...",AutoStart:true,Interval:2000,InitialDelayTime:0,OnClientTickHandler:""}.
		/// </summary>
		private string ClientObjectString
		{
			get
			{
				StringBuilder clientObjectStringBuilder = new StringBuilder();

				clientObjectStringBuilder.Append("{");
				clientObjectStringBuilder.AppendFormat( "ClientID:\"{0}\"", this.ClientID ); clientObjectStringBuilder.Append( "," );
				// The @@argument@@ marker holds the place of the postback argument.
				// RaisePostBackEvent reads "false" as stop and any other value as a tick.
				clientObjectStringBuilder.AppendFormat( "PostBackString:\"{0}\"", Page.GetPostBackEventReference( this, "@@argument@@" ) ); clientObjectStringBuilder.Append( "," );
				// bool.ToString gives "True" or "False", so it is lowercased to form a JavaScript
				// literal.
				clientObjectStringBuilder.AppendFormat( "AutoStart:{0}", AutoStart.ToString().ToLower() ); clientObjectStringBuilder.Append( "," );
				clientObjectStringBuilder.AppendFormat( "Interval:{0}", Interval ); clientObjectStringBuilder.Append( "," );
				clientObjectStringBuilder.AppendFormat( "InitialDelayTime:{0}", InitialDelayTime ); clientObjectStringBuilder.Append( "," );
				clientObjectStringBuilder.AppendFormat( "OnClientTickHandler:\"{0}\"", OnClientTick ); 
				clientObjectStringBuilder.Append( "}" );

				return clientObjectStringBuilder.ToString();
			}
		}

		private string ClientObjectCreationString
		{
			get
			{
				// Calls the client SetUp function, keyed by ClientID, with the settings object.
				return string.Format( "RadAjaxTimer.SetUp(\"{0}\",{1});", ClientID, ClientObjectString );
			}
		}

		private string ClientObjectCreationScriptHtml
		{
			get
			{
				return string.Format( "<script type=\"text/javascript\">{0}</script>", ClientObjectCreationString );
			}
		}

		/// <summary>
		/// Gets the tabbing order of the control. The TabIndex property is not supported by this control.
		/// </summary>
		[Browsable( false ), Bindable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public override short TabIndex
		{
			// Only the getter is overridden, so a value assigned through the base setter is kept
			// but never returned here.
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the RadAjax control is enabled. The Enabled property is not supported by this control.
		/// </summary>
		[Browsable( false ), Bindable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the access key that allows you to quickly navigate to the RadAjax control. 
		/// The AccessKey property is not supported by this control.
		/// </summary>
		[Browsable( false ), Bindable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public override string AccessKey
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets background color of the RadAjax control. The BackColor property is not supported by this control. 
		/// </summary>
		[Browsable(false), Bindable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public override Color BackColor
		{
			get
			{
				return new Color();
			}
		}

		/// <summary>
		/// Gets border color of the RadAjax control. The BorderColor property is not supported by this control. 
		/// </summary>
		[Browsable(false), Bindable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public override Color BorderColor
		{
			get
			{
				return new Color();
			}
		}

		/// <summary>
		/// Gets the CSS class rendered by the RadAjax control on the client. 
		/// The CssClass property is not supported by this control.
		/// </summary>
		[Browsable( false ), Bindable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public override string CssClass
		{
			get
			{
				return String.Empty;
			}
		}

		/// <summary>
		/// Gets border style of the RadAjax control. The BorderStyle property is not supported by this control. 
		/// </summary>
		[Browsable(false), Bindable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public override BorderStyle BorderStyle
		{
			get
			{
				return BorderStyle.NotSet;
			}
		}

		/// <summary>
		/// Gets border width of the RadAjax control. The BorderWidth property is not supported by this control. 
		/// </summary>
		[Browsable(false), Bindable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public override Unit BorderWidth
		{
			get
			{
				return new Unit();
			}
		}

		/// <summary>
		/// Gets the font of the RadAjax control. The Font property is not supported by this control. 
		/// </summary>
		[Browsable(false), Bindable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public override FontInfo Font
		{
			get
			{
				// Unlike the other unsupported style properties, the font is passed through from
				// the base unchanged.
				return base.Font;
			}
		}

		/// <summary>
		/// Gets the foreground color (typically the color of the text) of the RadAjax control. 
		/// The ForeColor property is not supported by this control.
		/// </summary>
		[Browsable(false), Bindable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public override Color ForeColor
		{
			get
			{
				return new Color();
			}
		}

		/// <summary>
		/// Gets the tooltip of the RadAjax control. 
		/// The ToolTip property is not supported by this control.
		/// </summary>
		[Browsable(false), Bindable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public override string ToolTip
		{
			get
			{
				return String.Empty;
			}
		}


		/// <summary>
		/// Gets the width of the RadAjax control. 
		/// The Width property is not supported by this control.
		/// </summary>
		[Browsable(false), Bindable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public override Unit Width
		{
			get
			{
				return new Unit();
			}
		}

		/// <summary>
		/// Gets the height of the RadAjax control. 
		/// The Height property is not supported by this control.
		/// </summary>
		[Browsable(false), Bindable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public override Unit Height
		{
			get
			{
				return new Unit();
			}
		}


		/// <summary>
		/// Specifies the name of a client-side script function that will be called when the timer is ticking.
		/// </summary>
		[DefaultValue("")]
		public string OnClientTick
		{
			get
			{
				object result = this.ViewState[ "OnClientTick" ];
				if ( result == null )
					return string.Empty;
				return ( string ) result;
			}
			set
			{
				this.ViewState[ "OnClientTick" ] = value;
			}
		}

		/// <summary>
		/// Gets the running state of the timer. Can be changed by Start or Stop methods.
		/// </summary>
		public bool IsStarted
		{
			get
			{
				// Mirrors AutoStart, because Start and Stop only flip that flag.
				return AutoStart;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the timer is actually started or not.
		/// </summary>
		[DefaultValue(true)]
		public bool AutoStart
		{
			get
			{
				// Missing from view state means the default of true.
				object result = this.ViewState[ "AutoStart" ];
				if ( result == null )
					return true;
				return ( bool ) result;
			}
			set
			{
				this.ViewState[ "AutoStart" ] = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the amount of time in milliseconds between the call to Timer.Start() and the start of the Timer.Interval countdown.
		/// </summary>
		[DefaultValue(0)]
		public int InitialDelayTime
		{
			get
			{
				object result = this.ViewState[ "InitialDelayTime" ];
				if ( result == null )
					return 0;
				return ( int ) result;
			}
			set
			{
				this.ViewState[ "InitialDelayTime" ] = value;
			}
		}

		/// <summary>
		/// Gets or sets the interval between Timer.Tick events.
		/// </summary>
		[DefaultValue(2000)]
		public int Interval
		{
			get
			{
				object result = this.ViewState[ "Interval" ];
				if ( result == null )
					return 2000;
				return ( int ) result;
			}
			set
			{
				this.ViewState[ "Interval" ] = value;
			}
		}


		/// <summary>
		/// Starts the AjaxTimer.
		/// </summary>
		public void Start()
		{
			// Takes effect on the client only when the control renders again and AutoStart goes
			// out in the settings object.
			AutoStart = true;
		}


		/// <summary>
		/// Stops the AjaxTimer.
		/// </summary>
		public void Stop()
		{
			AutoStart = false;
		}

		protected override void AddAttributesToRender( HtmlTextWriter writer )
		{
			// Keeps the div invisible whatever the base adds.
			writer.AddStyleAttribute( "display", "none" );
			base.AddAttributesToRender( writer );
		}

		protected override void RenderContents( HtmlTextWriter writer )
		{
			string errorMessage;
			// If the conditions fail, only the error text is written, and no client timer is
			// created.
			bool workingConditions = CheckWorkingConditions( out errorMessage );
			if ( workingConditions == false )
			{
				writer.Write( errorMessage );
				return;
			}

			// The creation script comes after the script includes, so RadAjaxTimer.SetUp exists
			// when the inline script runs.
			RenderVersionStamp( writer );
			RenderScriptFiles( writer );
			writer.Write( ClientObjectCreationScriptHtml );
		}

		private void RaiseTickEvent()
		{
			TickEventArgs args = new TickEventArgs();
			if ( Tick != null )
				Tick( this, args );
		}

		public void RaisePostDataChangedEvent()
		{
			//used with IPostBackDataHandler. No implementation required in this case.
		}

		/// <summary>
		/// Returning false means the page never calls RaisePostDataChangedEvent.
		/// </summary>
		public bool LoadPostData( string postDataKey, NameValueCollection postCollection )
		{
			//used with IPostBackDataHandler. No implementation required in this case. 
			return false;
		}

		public void RaisePostBackEvent( string eventArgument )
		{
			// "false" stops the timer without raising Tick.
			if ( eventArgument == "false" )
			{
				Stop();
				return;
			}

			// Any other argument, including null or empty, restarts the timer. Starting before
			// Tick lets a handler that calls Stop have the last word.
			Start();

			RaiseTickEvent();
		}
	}

	public class TickEventArgs : EventArgs
	{
	}
}
