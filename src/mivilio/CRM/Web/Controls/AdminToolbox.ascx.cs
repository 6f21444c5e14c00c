/*
 * Builds the administration navigation tree once per session and then replays it. PopulateTreeView
 * adds communication and personal user links for everyone. It adds user-administration links and a
 * customization branch per business type only for administrators, and an import branch only when
 * UserActions.CanImport allows it. Page_Load builds the tree on a session's first fresh request
 * and stores its XML in session state; later fresh requests restore that XML instead of
 * rebuilding. The expand and collapse handlers rewrite the stored XML, so the open and closed
 * state follows the user between pages.
 */
namespace mivilio.CRM.Web.Controls
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using mivilio.CRM.Data;
	using mivilio.CRM.Data.MetaData;
	using mivilio.CRM.Data.MetaData.Collections;
	using mivilio.CRM.Web.utils;
	using mivilio.CRM.Web.UI;
	using Telerik.WebControls;

	/// <summary>
	///		Summary description for AdminToolbox.
	/// </summary>
	public class AdminToolbox : System.Web.UI.UserControl
	{
		protected Telerik.WebControls.RadAjaxPanel _pnlAdminToolbox;
		protected Telerik.WebControls.RadTreeView _radTree;
		protected System.Web.UI.WebControls.Label _lblOptions;

		/// <summary>
		/// Resource lookup taken from application state in Page_Load; PopulateTreeView reads it, so
		/// it must not run before Page_Load has set this field.
		/// </summary>
		private mivilio.CRM.Web.UI.CRMWebResourceManager Res;

		private void PopulateTreeView()
		{
			RadTreeNode rootCommunicationtNode = new RadTreeNode(Res.GetString("AdminToolbox._lblComunicationMng.Text"));
			// Server-side expand mode routes expansions through the NodeExpand handler, which
			// keeps the stored XML in step with the tree.
			rootCommunicationtNode.ExpandMode = ExpandMode.ServerSide;
			_radTree.Nodes.Add(rootCommunicationtNode);

			RadTreeNode node = new RadTreeNode(Res.GetString("AdminToolbox._hlkViewEmailTemplate.Text"));
			node.NavigateUrl = Page.ResolveUrl("~/admin/email/emailtemplates.aspx");
			rootCommunicationtNode.Nodes.Add(node);

			node = new RadTreeNode(Res.GetString("AdminToolbox._hlkNewEmailTemplate.Text"));
			node.NavigateUrl = Page.ResolveUrl("~/admin/email/aeemailt.aspx");
			rootCommunicationtNode.Nodes.Add(node);

			RadTreeNode rootNode = new RadTreeNode(Res.GetString("AdminToolbox._lblUsersMng.Text"));
			rootNode.ExpandMode = ExpandMode.ServerSide;
			_radTree.Nodes.Add(rootNode);

			node = new RadTreeNode(Res.GetString("AdminToolbox._hlkViewMyInfo.Text"));
			node.NavigateUrl = Page.ResolveUrl("~/user/viewuser.aspx");
			rootNode.Nodes.Add(node);

			node = new RadTreeNode(Res.GetString("AdminToolbox._hlkChangePassword.Text"));
			node.NavigateUrl = Page.ResolveUrl("~/user/changepassword.aspx");
			rootNode.Nodes.Add(node);

			// Shown only to administrators; because the tree is cached in session, a role change
			// shows only once the session's stored tree is gone.
			if (((mivilio.CRM.Security.ICRMUser)((mivilio.CRM.Web.UI.alsaLixPage)Page).User).IsAdministrator)
			{
				node = new RadTreeNode(Res.GetString("AdminToolbox._hlkUsers.Text"));
				node.NavigateUrl = Page.ResolveUrl("~/user/users.aspx");
				rootNode.Nodes.Add(node);

				node = new RadTreeNode(Res.GetString("AdminToolbox._hlkRoles.Text"));
				node.NavigateUrl = Page.ResolveUrl("~/user/roles.aspx");
				rootNode.Nodes.Add(node);
			}

			if (UserActions.CanImport((mivilio.CRM.Security.ICRMUser)((mivilio.CRM.Web.UI.alsaLixPage)Page).User))
			{
				RadTreeNode rootDataNode = new RadTreeNode(Res.GetString("AdminToolbox._lblDataMng.Text"));
				rootDataNode.ExpandMode = ExpandMode.ServerSide;
				_radTree.Nodes.Add(rootDataNode);

				node = new RadTreeNode(Res.GetString("AdminToolbox._hlkImportData.Text"));
				node.NavigateUrl = Page.ResolveUrl("~/admin/data/import.aspx");
				rootDataNode.Nodes.Add(node);
			}		
			if (((mivilio.CRM.Security.ICRMUser)((mivilio.CRM.Web.UI.alsaLixPage)Page).User).IsAdministrator)
			{
				RadTreeNode rootCustomizeNode = new RadTreeNode(Res.GetString("AdminToolbox.Customize"));
				rootCustomizeNode.ExpandMode = ExpandMode.ServerSide;
				_radTree.Nodes.Add(rootCustomizeNode);

				CRMMetaDataManager mng = new CRMMetaDataManager((mivilio.CRM.Security.ICRMUser)((mivilio.CRM.Web.UI.alsaLixPage)Page).User);
				CRMTypeCollection col = mng.FindTypes();
				// A null collection leaves the Customize branch with no children.
				if (col != null)
				{
					foreach (CRMType ct in col)
					{
						string boName = Res.GetString("BusinessObject." + ct.Key);
                        // Falls back to the raw type key when the resource lookup is null or
                        // empty, e.g. key Account with no BusinessObject.Account entry is labelled
                        // Account.
                        RadTreeNode boNode = new RadTreeNode(boName != null && boName != string.Empty ? boName : ct.Key);
						boNode.ExpandMode = ExpandMode.ServerSide;
						rootCustomizeNode.Nodes.Add(boNode);

						node = new RadTreeNode(Res.GetString("MetaData.Fields.Text"));
						node.NavigateUrl = "~/admin/metadata.aspx?bot=" + ct.Key;
						boNode.Nodes.Add(node);

						// Case-insensitive match: a key such as Task or event gets only the Fields
						// link, while every other type also gets Layouts.
						if (ct.Key.ToUpper() != "TASK" && ct.Key.ToUpper() != "EVENT") 
						{
							node = new RadTreeNode(Res.GetString("MetaData.Layouts.Text"));
							node.NavigateUrl = "~/admin/layout/layouts.aspx?bot=" + ct.Key;
							boNode.Nodes.Add(node);
						}

					}
				}
			}

		}

		

		private void Page_Load(object sender, System.EventArgs e)
		{
			Res = Application["ResourceManager"] as CRMWebResourceManager;
			// Postbacks and the tree's own callbacks neither rebuild nor restore anything; only a
			// fresh request fills the tree.
			if (!Page.IsPostBack && !_radTree.IsCallBack)
			{
				// Null or empty stored XML means this session has no tree yet, so it is built and
				// its XML saved; otherwise the saved XML, expansion state included, is loaded
				// without querying metadata.
				if (TreeViewState == null || TreeViewState == String.Empty)
				{
					PopulateTreeView();
					TreeViewState = _radTree.GetXml();
				}
				else
				{
					string state = TreeViewState;
					_radTree.LoadXmlString(state);
				}
				
			}
		}

		/// <summary>
		/// Serialized tree XML kept under one session key, so every page hosting this control in
		/// the same session shares one tree state.
		/// </summary>
		public string TreeViewState
		{
			get
			{
				return Session["TreeViewStateObject"] as string;
			}
			set
			{
				Session["TreeViewStateObject"] = value;
			}
		}

		protected void _radTree_NodeExpand(object o, RadTreeNodeEventArgs e)
		{
			TreeViewState = _radTree.GetXml();
		}

		private void _radTree_NodeCollapse(object o, RadTreeNodeEventArgs e)
		{
			TreeViewState = _radTree.GetXml();
		}
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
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
		private void InitializeComponent()
		{    
			this._radTree.NodeExpand += new RadTreeView.RadTreeViewEventHandler(this._radTree_NodeExpand);
			this._radTree.NodeCollapse += new RadTreeView.RadTreeViewEventHandler(this._radTree_NodeCollapse);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
