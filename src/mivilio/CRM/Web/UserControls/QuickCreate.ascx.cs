namespace mivilio.CRM.Web.UserControls {
   using System;
   using System.Web;
   using System.Web.UI;
   using System.Web.UI.WebControls;
   using System.Web.UI.HtmlControls;

   /// <summary>
   ///		This will be the based class of all quick create controls
   /// </summary>
   public class QuickCreate : System.Web.UI.UserControl {

      public delegate void ReloadListHandler();
      public ReloadListHandler ReloadList;

      private void Page_Load(object sender, System.EventArgs e) {
      }

      /// <summary>
      /// Disables every page validator outside this control, then validates. This way only this
      /// box's fields decide Page.IsValid. Those validators stay disabled for the rest of the
      /// request.
      /// </summary>
      protected void PrepareValidation() {
         foreach (BaseValidator _v in Page.Validators) {
            if (this.IsValidatorInside(this, _v)) continue;
            _v.Enabled = false;
         }
         Page.Validate();
      }
      protected override void OnPreRender(EventArgs e) {
         // the box's validators (its pickers' too) go with its Save button (ValidationGroup="QuickCreate"), not with the page's other postbacks
         foreach (BaseValidator _v in Page.Validators)
            if (this.IsValidatorInside(this, _v)) _v.ValidationGroup = "QuickCreate";
         base.OnPreRender(e);
      }
      /// <summary>
      /// A validator counts as inside when it is a direct child of control or is found inside a
      /// nested UserControl. Other containers such as panels are not searched.
      /// </summary>
      protected bool IsValidatorInside(UserControl control, BaseValidator validator) {
         bool _isInside = false;

         // Validators inside child user controls also belong to the control
         foreach (Control c in control.Controls) {
            UserControl _uc = c as UserControl;
            if (_uc != null)
               _isInside = _isInside || IsValidatorInside(_uc, validator);
            // Stops at the first nested match.
            if (_isInside) return _isInside;
         }
         _isInside = _isInside || !(control.Controls.IndexOf(validator) < 0);
         return _isInside;
      }

      override protected void OnInit(EventArgs e) {
         //
         // CODEGEN: This call is required by the ASP.NET Web Form Designer.
         //
         InitializeComponent();
         base.OnInit(e);
      }
      
      /// <summary>
      ///		Required method for Designer support - do not modify
      ///		the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
         this.Load += new System.EventHandler(this.Page_Load);
      }
   }
}
