/*
 * Server control that renders the RadAjax client scripts and, outside design mode, a generated
 * script of client proxies for each service listed in WebServices. The collection is created
 * lazily and declared as an inner property, so entries come from page markup. Its state travels
 * with the control's view state as a two-element array, with the base state first and the
 * collection's second, and load, save and tracking all pass through to it. Rendering writes only
 * an error message when working conditions fail. The styling and accessibility properties are
 * hidden and read back fixed values.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Web.Services;

using Telerik.WebControls.RadAjaxUtils;
using Telerik.WebControls.Design.Ajax;


namespace Telerik.WebControls
{
	/// <summary>
	/// Summary description for RadAjaxServiceManager.
	/// </summary>
	[
		Designer(typeof(RadAjaxServiceManagerDesigner)),
		ToolboxBitmap(typeof (Bitmap)),
		Description("Telerik RadAjax")
	]
	public class RadAjaxServiceManager :  global::Telerik.WebControls.RadAjaxUtils.RadControl
	{
        private string ClientProxyScript
		{
			get
			{
				// Regenerated on every read, so each access reopens and parses every referenced
				// .asmx file; a missing file, Class entry or type throws from here during
				// rendering.
				return ClientProxyScriptGenerator.GenerateClientProxyScript(WebServices);
			}
		}
        private WebServiceReferenceCollection _services;
		[PersistenceMode(PersistenceMode.InnerProperty),
             DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
             NotifyParentProperty(true)
             ]
		public WebServiceReferenceCollection WebServices
		{
			get
			{
				// Lazy creation means the getter never returns null, so the view state code can
				// cast it directly.
				if (_services == null)
				{
					_services = new WebServiceReferenceCollection();
				}
				return _services;
			}
		}

       

        protected internal override string[] JavaScriptFiles
		{
			get
			{
				return new string[]{"RadAjaxNamespace.js","RadAjax.js"};
			}
		}

		protected override System.Web.UI.HtmlTextWriterTag TagKey
		{
			get
			{
				return System.Web.UI.HtmlTextWriterTag.Div;
			}
		}

		protected override void LoadViewState(object state)
		{
			// Index 0 holds the base state and index 1 the collection state, matching
			// SaveViewState; a null state skips loading entirely.
			object[] array = (object[])state;
			if(array!=null) 
			{
				base.LoadViewState(array[0]);
				((IStateManager)WebServices).LoadViewState(array[1]);
				this.EnsureChildControls();
			}
		}

		protected override object SaveViewState()
		{
			ArrayList array = new ArrayList();
			array.Add(base.SaveViewState());
			// LoadViewState depends on the order of these two entries.
			array.Add(((IStateManager)WebServices).SaveViewState());
			return array.ToArray();
		}	

		protected override void TrackViewState()
		{
			// Tracking is passed on so that services added later are marked dirty and saved.
			base.TrackViewState();
			((IStateManager)WebServices).TrackViewState();
		}



		protected override void RenderContents(HtmlTextWriter writer)
		{
			string errorMessage;
			// When conditions fail, errorMessage is written in place of all other output.
			bool controlCanRender = CheckWorkingConditions(out errorMessage);
			if(!controlCanRender) 
			{
				writer.Write(errorMessage);
				return;
			}

			RenderScriptFiles(writer);
			
			// In the designer only the script files are rendered, so no .asmx file is read there.
			if(!DesignMode)
				writer.Write(ClientProxyScript);
		}

		#region Hidden Properties/Methods
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override short TabIndex
		{
			// Only the getter is overridden, so the base setter still runs but reads always return
			// this fixed value; the same holds for the hidden properties below.
			get { return 0; }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override bool Enabled
		{
			get { return true; }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override string AccessKey
		{
			get { return string.Empty; }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override Color BackColor
		{
			get { return new Color(); }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override Color BorderColor
		{
			get { return new Color(); }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override string CssClass
		{
			get { return string.Empty; }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override BorderStyle BorderStyle
		{
			get { return BorderStyle.NotSet; }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override Unit BorderWidth
		{
			get { return new Unit(); }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override FontInfo Font
		{
			// Unlike the others, Font still returns the base value and is only hidden.
			get { return base.Font; }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override Color ForeColor
		{
			get { return new Color(); }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override string ToolTip
		{
			get { return string.Empty; }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override Unit Width
		{
			get { return new Unit(); }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override Unit Height
		{
			get { return new Unit(); }
		}

		#endregion
	}
}
