/*
 * Quick-create box that adds an Account from a name, phone and web site. It hides itself on the
 * first request when the user may not add accounts. On Save it validates only its own validators,
 * saves the trimmed values and clears the inputs. It then calls the ReloadList handler, if one is
 * attached, whether or not the input was valid.
 */
namespace mivilio.CRM.Web.UserControls {
   using System;
   using System.Web;
   using System.Web.UI.WebControls;
   using System.Web.UI.HtmlControls;

   using mivilio.CRM.Data;
   using mivilio.CRM.Security;
   using mivilio.CRM.Web.UI;
   using mivilio.CRM.Web.utils;
   using Telerik.WebControls;

   public class AccountQuickCreate : QuickCreate {
      protected RadTextBox txtName;
      protected RadTextBox txtPhone;
      protected RadTextBox txtWebSite;

      protected Button btnSave;
      protected Label _lblQuickCreateInfo;
      protected Label lblAccountName;
      protected Label lblPhone;
      protected Label lblWebsite;
      protected RequiredFieldValidator vldAccountName;

      private void Page_Load(object sender, System.EventArgs e) {
         if (!this.IsPostBack) {
            // The permission check runs only on the first request.
            if (!UserActions.CanAdd((ICRMUser)((alsaLixPage)this.Page).User, "Account")) this.Visible = false;
         }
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
         this.btnSave.Click += new EventHandler(this.btnSave_Click);
         this.Load += new System.EventHandler(this.Page_Load);
      }

      #region Button Events
      private void btnSave_Click(object sender, EventArgs e) {
         // Turns off validators outside this control and validates, so Page.IsValid reflects only
         // this box's fields.
         PrepareValidation();
         if (Page.IsValid) {
            //Save new Account
            Account _newAccount = new Account((ICRMUser)(this.Page as alsaLixPage).User);
            _newAccount.Name = txtName.Text.Trim();
            _newAccount.Phone = txtPhone.Text.Trim();
            _newAccount.WebPage = txtWebSite.Text.Trim();
            _newAccount.Save();

            // Inputs are cleared only after a successful save, so invalid input stays for
            // correction.
            ClearControls();
         }
         if (this.ReloadList != null) this.ReloadList();
      }
      #endregion
      private void ClearControls() {
         txtName.Text = "";
         txtPhone.Text = "";
         txtWebSite.Text = "";
      }
   }
}
