/*
 * Pairs a client command name with a key combination, and converts it to and from XML and into a
 * JavaScript array literal for the window manager's init script.
 */
using System.Web.UI;
using System.Xml;

namespace Telerik.WebControls
{
	/// <summary>
	/// Implements a shortcut to RadWindowManager client commands.
	/// </summary>
	public class WindowShortcut
	{
		private string _commandName = string.Empty;
		/// <summary>
		/// Gets or sets the name of the client command.
		/// </summary>
		public string CommandName
		{
			get { return _commandName; }
			set { _commandName = value; }
		}

		private string _shortcut = string.Empty;
		/// <summary>
		/// Gets or sets the key shortcut combination.
		/// </summary>
		public string Shortcut
		{
			get { return _shortcut; }
			set { _shortcut = value; }
		}
		
		#region Constructors
		public WindowShortcut()
		{
		}
		public WindowShortcut(string commandName, string shortcut)
		{
			CommandName = commandName;
			Shortcut = shortcut;
		}
		#endregion
		
		#region Serialization
		/// <summary>
		/// Writes one parameter element whose commandName and shortcut attributes are the ones
		/// FromXml reads back.
		/// </summary>
		internal void WriteTo(XmlWriter writer)
		{
			writer.WriteStartElement("parameter");
			writer.WriteAttributeString("commandName", CommandName);
			writer.WriteAttributeString("shortcut", Shortcut);
			writer.WriteEndElement();
		}
		
		public override string ToString()
		{
			// Produces a two-element JavaScript array such as ['FocusNextWindow','CTRL+TAB']; the
			// collection joins these into an outer array.
			return string.Format("['{0}','{1}']", CommandName, Shortcut);
		}

		/// <summary>
		/// Attribute names are matched case-insensitively and any other attributes are ignored; a
		/// missing attribute leaves that property as an empty string.
		/// </summary>
		internal static WindowShortcut FromXml(XmlNode node)
		{
			WindowShortcut windowShortcut = new WindowShortcut();

			for (int i = 0; i < node.Attributes.Count; i++)
			{
				XmlAttribute att = node.Attributes[i];
				switch (att.Name.ToLower())
				{
					case "commandname":
						windowShortcut.CommandName = att.Value;
						break;
					case "shortcut":
						windowShortcut.Shortcut = att.Value;
						break;
				}
			}
			
			return windowShortcut;
		}
		#endregion
	}

}
