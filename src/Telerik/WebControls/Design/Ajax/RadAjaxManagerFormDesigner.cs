/*
 * Edits a RadAjaxManager's AjaxSettings at design time through a modal dialog with two checkbox
 * trees and a property grid. EditProperties stores the control, builds the initiator tree from the
 * controls under its NamingContainer, shows the dialog and, only on OK, rebuilds AjaxSettings from
 * the checked nodes. Each initiator node lazily gets its own off-screen TreeView in its Tag that
 * holds its choice of updated controls. tvUpdated shows clones of that tree, and UpdateTagTreeview
 * copies edits back into it. A checked updated node carries an AjaxUpdatedControl in its Tag,
 * which the property grid edits.
 */
namespace Telerik.WebControls.Design.Ajax
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Web.UI;

	public class RadAjaxManagerFormDesigner : ControlBuilderForm
	{
		private System.Windows.Forms.PropertyGrid propertyGrid1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TreeView tvUpdated;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label4;
		private System.Web.UI.Control editedControl;
		private System.Windows.Forms.TreeView tvInitiators;
		private System.Windows.Forms.Label label2;
		private RadAjaxManager ajaxManager;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		Hashtable controlsToUpdateHash = new Hashtable();

		public RadAjaxManagerFormDesigner()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Walks up the parents until it reaches a Page or UserControl, or returns null. A
		/// UserControl is tested only after stepping to a parent, so the starting control itself is
		/// returned only when it is a Page.
		/// </summary>
		private System.Web.UI.Control GetHtmlForm(System.Web.UI.Control control)
		{
			while (control != null)
			{
				if (control is System.Web.UI.Page)
					break;
				
				control = control.Parent;
                
				if (control is System.Web.UI.UserControl)
					break;
			}

			if ((control is System.Web.UI.Page) || (control is System.Web.UI.UserControl))
				return control;

			return null;
		}

		/// <summary>
		/// The cast throws if the control is not a RadAjaxManager, and AjaxSettings is rebuilt only
		/// when the dialog returns OK.
		/// </summary>
		public void EditProperties(System.Web.UI.Control control)
		{
			editedControl = control;
			ajaxManager = (RadAjaxManager)control;
			FormInit();

			DialogResult result = ShowDialog();

			if (result == DialogResult.OK)
				GetControls();
		}

		
		/// <summary>
		/// Descent stops at the first checked node tagged with an AjaxUpdatedControl, so its
		/// descendants are not collected. Unchecked or untagged nodes are searched through.
		/// </summary>
		private void GetUpdatedControlsRecursive(TreeNode node, AjaxUpdatedControlsCollection updatedControls)
		{
			if (node.Checked && node.Tag is AjaxUpdatedControl)
			{
				updatedControls.Add((node.Tag as AjaxUpdatedControl));
				return;
			}
			
			foreach (TreeNode child in node.Nodes)
				GetUpdatedControlsRecursive(child, updatedControls);
		}
		
		/// <summary>
		/// Every checked initiator node at any depth becomes its own setting, with AjaxControlID
		/// taken from the node text. Children are visited even when the parent is unchecked.
		/// </summary>
		private void ParseRecursive(TreeNode node, AjaxSettingsCollection ajaxSettings)
		{
			if (node.Checked)
			{
				AjaxSetting newAjaxSetting = new AjaxSetting();
				newAjaxSetting.AjaxControlID = node.Text;
				
				TreeView tv = node.Tag as TreeView;
				
				if (tv != null)
				{
					foreach (TreeNode child in tv.Nodes)
						GetUpdatedControlsRecursive(child, newAjaxSetting.UpdatedControls);
				}
				
				ajaxSettings.Add(newAjaxSetting);
			}    
			
			foreach (TreeNode child in node.Nodes)
			{
				ParseRecursive(child, ajaxSettings);
			}
		}
		
		private void GetControls()
		{
			// Cleared first so that settings from before the dialog are not kept alongside the
			// rebuilt ones.
			ajaxManager.AjaxSettings.Clear();

			foreach (TreeNode child in tvInitiators.Nodes)
				ParseRecursive(child, ajaxManager.AjaxSettings);

		}



		private void InitializeComponent()
		{
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.label3 = new System.Windows.Forms.Label();
			this.tvUpdated = new System.Windows.Forms.TreeView();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.tvInitiators = new System.Windows.Forms.TreeView();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnApply
			// 
			this.btnApply.Name = "btnApply";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(592, 492);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 5;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(696, 492);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 6;
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(760, 8);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 7;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 48);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 32);
			this.label1.TabIndex = 1;
			this.label1.Text = "Select the controls that will initiate AJAX requests:";
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(233)), ((System.Byte)(234)), ((System.Byte)(222)));
			this.propertyGrid1.CommandsBackColor = System.Drawing.Color.FromArgb(((System.Byte)(233)), ((System.Byte)(234)), ((System.Byte)(222)));
			this.propertyGrid1.CommandsVisibleIfAvailable = true;
			this.propertyGrid1.Cursor = System.Windows.Forms.Cursors.HSplit;
			this.propertyGrid1.HelpBackColor = System.Drawing.Color.FromArgb(((System.Byte)(233)), ((System.Byte)(234)), ((System.Byte)(222)));
			this.propertyGrid1.LargeButtons = false;
			this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid1.Location = new System.Drawing.Point(256, 40);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(288, 392);
			this.propertyGrid1.TabIndex = 3;
			this.propertyGrid1.Text = "propertyGrid1";
			this.propertyGrid1.ViewBackColor = System.Drawing.SystemColors.Window;
			this.propertyGrid1.ViewForeColor = System.Drawing.SystemColors.WindowText;
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(51)), ((System.Byte)(51)), ((System.Byte)(51)));
			this.label3.Location = new System.Drawing.Point(256, 7);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(288, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = "Set additional properties for the updated control:";
			// 
			// tvUpdated
			// 
			this.tvUpdated.CheckBoxes = true;
			this.tvUpdated.HideSelection = false;
			this.tvUpdated.ImageIndex = -1;
			this.tvUpdated.Location = new System.Drawing.Point(16, 40);
			this.tvUpdated.Name = "tvUpdated";
			this.tvUpdated.SelectedImageIndex = -1;
			this.tvUpdated.Size = new System.Drawing.Size(224, 392);
			this.tvUpdated.TabIndex = 1;
			this.tvUpdated.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tvUpdated_AfterCheck);
			this.tvUpdated.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvUpdated_AfterSelect);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(212)), ((System.Byte)(212)), ((System.Byte)(195)));
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.tvUpdated);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.propertyGrid1);
			this.panel1.Location = new System.Drawing.Point(226, 41);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(568, 445);
			this.panel1.TabIndex = 3;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(51)), ((System.Byte)(51)), ((System.Byte)(51)));
			this.label2.Location = new System.Drawing.Point(16, 7);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(232, 32);
			this.label2.TabIndex = 4;
			this.label2.Text = "Select the controls that need to be updated by the respective AJAX request:";
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(51)), ((System.Byte)(51)), ((System.Byte)(51)));
			this.label4.Location = new System.Drawing.Point(24, 16);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(192, 16);
			this.label4.TabIndex = 0;
			this.label4.Text = "Telerik RadAjax Property Builder";
			// 
			// tvInitiators
			// 
			this.tvInitiators.CheckBoxes = true;
			this.tvInitiators.HideSelection = false;
			this.tvInitiators.ImageIndex = -1;
			this.tvInitiators.Location = new System.Drawing.Point(16, 80);
			this.tvInitiators.Name = "tvInitiators";
			this.tvInitiators.SelectedImageIndex = -1;
			this.tvInitiators.Size = new System.Drawing.Size(208, 392);
			this.tvInitiators.TabIndex = 2;
			this.tvInitiators.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tvInitiators_AfterCheck);
			this.tvInitiators.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvInitiators_AfterSelect);
			// 
			// RadAjaxManagerFormDesigner
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(800, 528);
			this.ControlBox = false;
			this.Controls.Add(this.label4);
			this.Controls.Add(this.tvInitiators);
			this.Controls.Add(this.panel1);
			this.MaximizeBox = false;
			this.Name = "RadAjaxManagerFormDesigner";
			this.Text = "RadAjaxManager Property Builder";
			this.Controls.SetChildIndex(this.btnApply, 0);
			this.Controls.SetChildIndex(this.panel1, 0);
			this.Controls.SetChildIndex(this.tvInitiators, 0);
			this.Controls.SetChildIndex(this.label4, 0);
			this.Controls.SetChildIndex(this.btnOK, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.btnClose, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		private TreeNode GetTreeViewNodeByTextRecursive(TreeNode node, string text)
		{
			foreach(TreeNode childNode in node.Nodes)
			{
				if (childNode.Text.Equals(text))
					return childNode;

				TreeNode foundNode = GetTreeViewNodeByTextRecursive(childNode, text);

				if (foundNode != null)
					return foundNode;
			}
			return null;
		}
		/// <summary>
		/// Depth-first search that returns the first node whose text matches, or null if none does.
		/// </summary>
		private TreeNode GetTreeViewNodeByText(TreeView tree, string text)
		{
			foreach(TreeNode node in tree.Nodes)
			{
				if (node.Text.Equals(text))
					return node;

				TreeNode foundNode = GetTreeViewNodeByTextRecursive(node, text);

				if (foundNode != null)
					return foundNode;
			}
			return null;
		}
		
		
		private void SetNodeColorRecursive(TreeNode node, Color color)
		{
			foreach(TreeNode childNode in node.Nodes)
			{
				childNode.ForeColor = color;
				SetNodeColorRecursive(childNode, color);
			}
		}
		private void SetNodeColor(TreeView tree, Color color)
		{
			foreach(TreeNode node in tree.Nodes)
			{
				node.ForeColor = color;
				SetNodeColorRecursive(node, color);
			}
		}

		private void PopulateTreeview(TreeView tv)
		{
			// The "CONTROLS:" text is the sentinel that the event handlers use to recognise the
			// uncheckable root.
			TreeNode rootNode = new TreeNode("CONTROLS:");
			tv.Nodes.Clear();
			tv.Nodes.Add(rootNode);

			RecursivePopulateTreeView(editedControl.NamingContainer, rootNode);
			tv.ExpandAll();
		}

		private bool IsSelected(string controlID)
		{
			foreach(AjaxSetting setting in ajaxManager.AjaxSettings)
			{
				if (controlID.Equals(setting.AjaxControlID))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Relies on tvInitiators.SelectedNode being the initiator whose update tree is being
		/// built. While the dialog loads, this is arranged by selecting the node before
		/// PopulateTreeview runs.
		/// </summary>
		private bool IsForUpdate(string updatedControlID)
		{
			if (!tvInitiators.SelectedNode.Text.Equals("CONTROLS:"))
			{
				foreach(AjaxSetting setting in ajaxManager.AjaxSettings)
				{
					if (setting.AjaxControlID.Equals(tvInitiators.SelectedNode.Text))
					{
						foreach(AjaxUpdatedControl updatedControl in setting.UpdatedControls)
							if (updatedControl.ControlID.Equals(updatedControlID))
								return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// The initiator tree skips Labels and validators, and the update trees skip
		/// RadAjaxManager. Both skip AjaxLoadingPanel and controls with a null or blank ID. The
		/// node's TreeView tells which kind of tree is being filled.
		/// </summary>
		private void RecursivePopulateTreeView(System.Web.UI.Control parent, TreeNode node)
		{
			foreach( System.Web.UI.Control ch in parent.Controls)
			{
				if (node.TreeView == tvInitiators)
					if ((ch is System.Web.UI.WebControls.Label) || (ch is System.Web.UI.WebControls.BaseValidator))
						continue;

				if (node.TreeView != tvInitiators)
					if (ch is RadAjaxManager)
						continue;

				if (ch is AjaxLoadingPanel)
					continue;
				
				if (ch.ID == null || ch.ID == string.Empty || ch.ID.Trim().Length == 0)
						continue;
				
				TreeNode newChild =  new TreeNode();
				newChild.Text = ch.ID;
				// The node must be added before its TreeView property is used below.
				node.Nodes.Add(newChild);
				
				if (node.TreeView == tvInitiators)
				{
					if (IsSelected(ch.ID))
					{
						newChild.Checked = true;
						// Selecting the node here makes IsForUpdate, reached through
						// PopulateTreeview, read this initiator's ID.
						newChild.TreeView.SelectedNode = newChild;

						TreeView tv = newChild.Tag as TreeView;
						if (tv == null)
						{
							tv = new TreeView();
							PopulateTreeview(tv);
							newChild.Tag = tv;

							AjaxSetting setting = GetAjaxSetting(newChild.Text);
							if (setting != null)
								RecursivePopulateAjaxUpdateControls(tv, setting);
						}
					}
				}
				else if(IsForUpdate(ch.ID))
				{
					newChild.Checked = true;
				}
				
				RecursivePopulateTreeView(ch, newChild);
			}
		}
		private void FormInit()
		{
			PopulateTreeview(tvInitiators);
		}

		/// <summary>
		/// Selecting the node raises AfterSelect. If it is already selected, the handler is called
		/// directly so that the enabled state of tvUpdated follows the new check.
		/// </summary>
		private void tvInitiators_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (tvInitiators.SelectedNode != e.Node)
				tvInitiators.SelectedNode = e.Node;
			else
				tvInitiators_AfterSelect(sender, e);
		}

		/// <summary>
		/// Marks the first matching node on each branch as checked and stores the existing
		/// AjaxUpdatedControl in its Tag. Site is set so the property grid can edit it in the
		/// designer's context.
		/// </summary>
		private void UpdateNodes(TreeNode node, AjaxSetting ajaxSetting)
		{
			foreach(AjaxUpdatedControl setting in ajaxSetting.UpdatedControls)
			{
				if (setting.ControlID == node.Text)
				{
					node.Checked = true;
					node.Tag = setting;
					setting.Site = ajaxManager.Site;
					return;
				}
			}

			foreach(TreeNode child in node.Nodes)
				UpdateNodes(child, ajaxSetting);
		}

		private void RecursivePopulateAjaxUpdateControls(TreeView tv, AjaxSetting ajaxSetting)
		{
			foreach(TreeNode node in tv.Nodes)
				UpdateNodes(node, ajaxSetting);
		}
		
		private AjaxSetting GetAjaxSetting(string controlID)
		{
			foreach(AjaxSetting setting in ajaxManager.AjaxSettings)
			{
				if (setting.AjaxControlID == controlID)
					return setting;
			}
			return null;
		}

		private void tvInitiators_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (e.Node.Text.Equals("CONTROLS:"))
			{
				if (e.Node.Checked)
				{
					// Unchecking raises AfterCheck again, which ends up back here and returns
					// because the node is then unchecked.
					MessageBox.Show("This node can't be checked!");
					e.Node.Checked = false;
				}
				return;
			}

			// The update tree is built once per initiator node and reused on later selections, so
			// the choices made for it are kept.
			TreeView selecetedNodeTag = e.Node.Tag as TreeView;
			if (selecetedNodeTag == null)
			{
				selecetedNodeTag = new TreeView();
				PopulateTreeview(selecetedNodeTag);
				e.Node.Tag = selecetedNodeTag;
				
				AjaxSetting setting = GetAjaxSetting(e.Node.Text);
				if (setting != null)
					RecursivePopulateAjaxUpdateControls(selecetedNodeTag, setting);
			}
			
			
			tvUpdated.Nodes.Clear();

			foreach(TreeNode node in selecetedNodeTag.Nodes)
				tvUpdated.Nodes.Add(node.Clone() as TreeNode);

			tvUpdated.ExpandAll();

			// Updated controls can only be chosen while the initiator is checked.
			tvUpdated.Enabled = e.Node.Checked;
			propertyGrid1.SelectedObject = null;
			propertyGrid1.Refresh();
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Copies the visible choices back into the selected initiator's hidden tree, which is what
		/// ParseRecursive later reads. The root has no such tree, so nothing is done for it.
		/// </summary>
		private void UpdateTagTreeview()
		{
			TreeView tag = tvInitiators.SelectedNode.Tag as TreeView;
			if (tag == null)
				return;
			tag.Nodes.Clear();
			
			foreach(TreeNode node in tvUpdated.Nodes)
				tag.Nodes.Add(node.Clone() as TreeNode);
		}

		private void tvUpdated_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (e.Node.Text.Equals("CONTROLS:"))
				return;

			AjaxUpdatedControl prop = e.Node.Tag as AjaxUpdatedControl;
			
			// An AjaxUpdatedControl is created only for checked nodes. An unchecked node may keep
			// an old Tag, but GetUpdatedControlsRecursive ignores unchecked nodes.
			if (e.Node.Checked && prop == null)
			{
				//we are here for the first time select the checked node
				prop = new AjaxUpdatedControl();
				prop.ControlID = e.Node.Text;
				prop.Site = ajaxManager.Site;
				e.Node.Tag = prop;
			}
			
			propertyGrid1.SelectedObject = prop;
			propertyGrid1.Refresh();

			// Runs after every selection and check in tvUpdated, so each change is stored in the
			// hidden tree before another initiator is selected.
			UpdateTagTreeview();
		}

		/// <summary>
		/// Same pattern as tvInitiators_AfterCheck, so every check passes through
		/// tvUpdated_AfterSelect.
		/// </summary>
		private void tvUpdated_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (tvUpdated.SelectedNode != e.Node)
				tvUpdated.SelectedNode = e.Node;
			else
				tvUpdated_AfterSelect(sender, e);
		}

	}
}
