// Stand-in for Telerik's RadTreeView, RadTreeNode, RadTreeNodeCollection, RadTreeNodeEventArgs and
// ExpandMode (Telerik.WebControls), written from their caller 015 AdminToolbox (nodes built once, the tree
// kept as XML through GetXml/LoadXmlString, NodeExpand/NodeCollapse). Nested lists of links; a node with
// children has a +/- link that posts back, toggles it and raises NodeExpand or NodeCollapse.
using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace Telerik.WebControls
{
	/// <summary>
	/// Where a node's children are expanded.
	/// </summary>
	public enum ExpandMode
	{
		ClientSide,
		ServerSide
	}

	/// <summary>
	/// A node of a RadTreeView.
	/// </summary>
	public class RadTreeNode
	{
		private string _text;
		private string _navigateUrl = string.Empty;
		private ExpandMode _expandMode = ExpandMode.ClientSide;
		private bool _expanded;
		private RadTreeNodeCollection _nodes = new RadTreeNodeCollection();

		public RadTreeNode() : this(string.Empty)
		{
		}

		public RadTreeNode(string text)
		{
			_text = text;
		}

		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		public string NavigateUrl
		{
			get { return _navigateUrl; }
			set { _navigateUrl = value; }
		}

		public ExpandMode ExpandMode
		{
			get { return _expandMode; }
			set { _expandMode = value; }
		}

		public bool Expanded
		{
			get { return _expanded; }
			set { _expanded = value; }
		}

		public RadTreeNodeCollection Nodes
		{
			get { return _nodes; }
		}
	}

	/// <summary>
	/// The child nodes of a tree or node.
	/// </summary>
	public class RadTreeNodeCollection : CollectionBase
	{
		public RadTreeNode this[int index]
		{
			get { return (RadTreeNode)List[index]; }
		}

		public int Add(RadTreeNode node)
		{
			return List.Add(node);
		}
	}

	/// <summary>
	/// Data of NodeExpand and NodeCollapse.
	/// </summary>
	public class RadTreeNodeEventArgs : EventArgs
	{
		private RadTreeNode _node;

		public RadTreeNodeEventArgs(RadTreeNode node)
		{
			_node = node;
		}

		public RadTreeNode NodeClicked
		{
			get { return _node; }
		}
	}

	/// <summary>
	/// A tree of links.
	/// </summary>
	public class RadTreeView : WebControl, IPostBackEventHandler
	{
		public delegate void RadTreeViewEventHandler(object o, RadTreeNodeEventArgs e);

		private static readonly object EventNodeExpand = new object();
		private static readonly object EventNodeCollapse = new object();
		private RadTreeNodeCollection _nodes = new RadTreeNodeCollection();

		public RadTreeView() : base(HtmlTextWriterTag.Div)
		{
		}

		public RadTreeNodeCollection Nodes
		{
			get { return _nodes; }
		}

		/// <summary>
		/// Always false: the tree makes no callbacks.
		/// </summary>
		public bool IsCallBack
		{
			get { return false; }
		}

		public event RadTreeViewEventHandler NodeExpand
		{
			add { Events.AddHandler(EventNodeExpand, value); }
			remove { Events.RemoveHandler(EventNodeExpand, value); }
		}

		public event RadTreeViewEventHandler NodeCollapse
		{
			add { Events.AddHandler(EventNodeCollapse, value); }
			remove { Events.RemoveHandler(EventNodeCollapse, value); }
		}

		#region XML

		/// <summary>
		/// The nodes as XML: &lt;Tree&gt;&lt;Node Text NavigateUrl ExpandMode Expanded&gt;...
		/// </summary>
		public string GetXml()
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateElement("Tree"));
			WriteNodes(doc.DocumentElement, Nodes);
			return doc.OuterXml;
		}

		private void WriteNodes(XmlElement parent, RadTreeNodeCollection nodes)
		{
			foreach (RadTreeNode node in nodes)
			{
				XmlElement element = parent.OwnerDocument.CreateElement("Node");
				element.SetAttribute("Text", node.Text);
				element.SetAttribute("NavigateUrl", node.NavigateUrl);
				element.SetAttribute("ExpandMode", node.ExpandMode.ToString());
				element.SetAttribute("Expanded", node.Expanded.ToString());
				parent.AppendChild(element);
				WriteNodes(element, node.Nodes);
			}
		}

		/// <summary>
		/// Replaces the nodes with those of GetXml's XML.
		/// </summary>
		public void LoadXmlString(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			Nodes.Clear();
			ReadNodes(doc.DocumentElement, Nodes);
		}

		private void ReadNodes(XmlElement parent, RadTreeNodeCollection nodes)
		{
			foreach (XmlNode child in parent.ChildNodes)
			{
				XmlElement element = child as XmlElement;
				if (element == null)
					continue;
				RadTreeNode node = new RadTreeNode(element.GetAttribute("Text"));
				node.NavigateUrl = element.GetAttribute("NavigateUrl");
				node.ExpandMode = (ExpandMode)Enum.Parse(typeof(ExpandMode), element.GetAttribute("ExpandMode"));
				node.Expanded = bool.Parse(element.GetAttribute("Expanded"));
				nodes.Add(node);
				ReadNodes(element, node.Nodes);
			}
		}

		protected override object SaveViewState()
		{
			return new object[] { base.SaveViewState(), GetXml() };
		}

		protected override void LoadViewState(object savedState)
		{
			object[] state = (object[])savedState;
			base.LoadViewState(state[0]);
			LoadXmlString((string)state[1]);
		}

		#endregion

		#region Postback and rendering

		/// <summary>
		/// The argument is the node's path of indexes, e.g. "0_2".
		/// </summary>
		public void RaisePostBackEvent(string eventArgument)
		{
			RadTreeNode node = null;
			RadTreeNodeCollection nodes = Nodes;
			foreach (string index in eventArgument.Split('_'))
			{
				node = nodes[int.Parse(index)];
				nodes = node.Nodes;
			}
			node.Expanded = !node.Expanded;
			RadTreeViewEventHandler handler = (RadTreeViewEventHandler)Events[node.Expanded ? EventNodeExpand : EventNodeCollapse];
			if (handler != null)
				handler(this, new RadTreeNodeEventArgs(node));
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			RenderNodes(writer, Nodes, string.Empty);
		}

		private void RenderNodes(HtmlTextWriter writer, RadTreeNodeCollection nodes, string path)
		{
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			for (int i = 0; i < nodes.Count; i++)
			{
				RadTreeNode node = nodes[i];
				string nodePath = path + i.ToString();
				writer.RenderBeginTag(HtmlTextWriterTag.Li);
				if (node.Nodes.Count > 0)
				{
					// Every node with children gets a +/- link that posts back, whatever its
					// ExpandMode. Telerik expands ClientSide nodes in the browser without a
					// postback, so here ExpandMode is only stored and carried through the XML.
					writer.AddAttribute(HtmlTextWriterAttribute.Href, "javascript:" + Page.ClientScript.GetPostBackEventReference(this, nodePath));
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					writer.Write(node.Expanded ? "-" : "+");
					writer.RenderEndTag();
					writer.Write(" ");
				}
				if (node.NavigateUrl.Length > 0)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Href, ResolveUrl(node.NavigateUrl));
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					writer.WriteEncodedText(node.Text);
					writer.RenderEndTag();
				}
				else
					writer.WriteEncodedText(node.Text);
				if (node.Expanded && node.Nodes.Count > 0)
					RenderNodes(writer, node.Nodes, nodePath + "_");
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}

		#endregion
	}
}
