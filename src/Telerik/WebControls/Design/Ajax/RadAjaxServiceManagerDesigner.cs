using System;
using System.Reflection;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Web.UI.Design;
using System.Drawing.Design;
using Telerik.WebControls;

namespace Telerik.WebControls.Design.Ajax
{
	/// <summary>
	/// RadAjaxServiceManagerDesigner class.
	/// </summary>
	internal class RadAjaxServiceManagerDesigner : System.Web.UI.Design.ControlDesigner, IWindowsFormsEditorService
	{
#pragma warning disable 1591

		private DesignerVerbCollection designerVerbs;

		public override string GetDesignTimeHtml()
		{
			try
			{
				StringBuilder imgPath = new StringBuilder();
                

				// Shown on the design surface instead of the runtime output, labelled with the
				// version of the executing assembly.
				imgPath.AppendFormat("<div style=\"border:1px solid black;padding: 5px;font-size:10pt;\">RadAjax RadAjaxServiceManager {0}",
					Assembly.GetExecutingAssembly().GetName().Version.ToString());                
				imgPath.Append("</div>");


				return imgPath.ToString();
			}
			catch (Exception ex)
			{
				return GetErrorDesignTimeHtml(ex);
			}
		}

		protected override string GetErrorDesignTimeHtml(Exception e)
		{
			StringBuilder imgPath = new StringBuilder();

			imgPath.AppendFormat("<div style=\"border:1px solid black;padding: 5px;font-size:10pt;color:red;\">RadAjax RadAjaxServiceManager {0}",
				Assembly.GetExecutingAssembly().GetName().Version.ToString());
			// The full exception text, including the stack trace, is written into the designer
			// markup.
			imgPath.Append(string.Format("<br/><em>{0}!</em>", e.ToString()));
			imgPath.Append("</div>");

			return imgPath.ToString();
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				// The verb collection is built once and reused on later reads.
				if (designerVerbs == null)
				{
					this.designerVerbs = new DesignerVerbCollection();
					designerVerbs.Add(new DesignerVerb("Configure Service Manager", new EventHandler(BuildCollection)));
				}
				return designerVerbs;
			}
		}

		// shows the collection item editor
		public void ShowItemCollectionEditor()
		{
			// Get collection editor
			CollectionEditor itemCollectionEditor = 
				new CollectionEditor(typeof(WebServiceReferenceCollection));

			// Create a new context object
			RadAjaxServiceManagerTypeDescriptorContext context =
				new RadAjaxServiceManagerTypeDescriptorContext(this.Component, this);

			// The whole edit runs in one designer transaction, so it commits as a single change,
			// and any exception cancels it.
			IDesignerHost host = (IDesignerHost) context.GetService(typeof(IDesignerHost));
			DesignerTransaction transaction = host.CreateTransaction("ItemCollectionEditor");
			try 
			{
				// Lock the tag for editing
				IComponentChangeService componentChangeService = (IComponentChangeService)
					context.GetService(typeof(IComponentChangeService));

				// Changing is raised before the editor opens and Changed is raised in finally, so
				// the two notifications stay paired even when the editor throws.
				componentChangeService.OnComponentChanging(context.Instance, null);
				try
				{
					// Bring up a collection editor
					((UITypeEditor)itemCollectionEditor).
						EditValue(context, context, ((RadAjaxServiceManager)this.Component).WebServices);
				}
				finally
				{
					componentChangeService.OnComponentChanged(context.Instance, null, null, null);
				}
				transaction.Commit();
			}
			catch (Exception)
			{
				// The exception is not rethrown; cancelling the transaction is the only reaction.
				transaction.Cancel();
			}
		}
#pragma warning restore 1591

		internal void BuildCollection(object sender, EventArgs e)
		{			
			ShowItemCollectionEditor();
		}

		/// <summary>
		/// Called to close the drop down after the selection has been made. Provides the editor the ability to control when
		/// its drop down UI gets hidden.
		/// </summary>
		void IWindowsFormsEditorService.CloseDropDown()
		{

		}

		/// <summary>
		/// Called to display a designer or editor UI window as a modal dialog. This method provides the caller with
		/// the IWin32Window of the created dialog.
		/// </summary>
		/// <param name="dialog">The dialog to show.</param>
		DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
		{
			// Modal dialogs from the collection editor are shown through the host's IUIService.
			IUIService svc = (IUIService) base.Component.Site.GetService(typeof(IUIService));
			return svc.ShowDialog(dialog);
		}

		/// <summary>
		/// Called to display control as a drop down UI. This method provides the caller with
		/// the IWin32Window of the created window. The window is sized based on the size of the control.
		/// </summary>
		/// <param name="control">The control to show.</param>
		void IWindowsFormsEditorService.DropDownControl(Control control)
		{

		}

    }

	/// <summary>
	/// Context passed to the collection editor. It hands out the designer itself as
	/// IWindowsFormsEditorService, and every other service comes from the component's site, which
	/// must be set.
	/// </summary>
	internal class RadAjaxServiceManagerTypeDescriptorContext : ITypeDescriptorContext
	{
		private IComponent _instance;
		private RadAjaxServiceManagerDesigner _designer;

		public RadAjaxServiceManagerTypeDescriptorContext(IComponent instance, RadAjaxServiceManagerDesigner designer)
		{
			this._instance = instance;
			this._designer = designer;
		}

#pragma warning disable 1591

		public void OnComponentChanged() {}

		public IContainer Container
		{
			get { return _instance.Site.Container; }
		}


		/// <summary>
		/// Always allows the change.
		/// </summary>
		public bool OnComponentChanging()
		{
			return true;
		}

		public object Instance
		{
			get
			{
				return _instance;
			}
		}

		public PropertyDescriptor PropertyDescriptor
		{
			get
			{
				return TypeDescriptor.GetProperties(_instance)["Services"];
			}
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IWindowsFormsEditorService))
				return _designer;

			return _instance.Site.GetService(serviceType);
		}

#pragma warning restore 1591
	}
}
