using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using log4net;
using mivilio.CRM.UO.Collections;

namespace mivilio.CRM.UO
{
	/// <summary>
	/// This class holds layout of a screen.
	/// </summary>
    public abstract class LayoutCell
    {
		/// <summary>
		/// Gets the parent of object. 
        /// NOTE: it's not initialized in deserialization. Code
        /// should take care of the case when parent is null
		/// </summary>
		[XmlIgnore] public LayoutCell Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
			}
		}
		//  Internal vars
		private LayoutCell _parent = null;
    }

    /// <summary>
	/// This class represents the layout of add/view/edit pages
	/// </summary>
	[XmlRootAttribute("Layout", Namespace="http://www.mivilio-systems.net")]
	public sealed class Layout : LayoutCell
	{
		//  XML namespace
		[XmlNamespaceDeclarations] 
		public XmlSerializerNamespaces xmlns;
		//  Layouf BOType
		private System.Type _boType;
		//  Group collection
		private GroupCollection _groups;

		/// <summary>
		/// Default constructor
		/// </summary>
		public Layout()
		{
			// Groups has no setter, so XmlSerializer adds the deserialized LayoutGroup elements to
			// this existing collection.
			_groups = new GroupCollection(this);
			
			// Declares the prefixes used in the serialized output.
			xmlns = new XmlSerializerNamespaces();
			xmlns.Add("mivilio", "http://www.mivilio-systems.net");
			xmlns.Add("xsd","http://www.w3.org/2001/XMLSchema");
			xmlns.Add("xsi","http://www.w3.org/2001/XMLSchema-instance");
		}

		//  Logger
		[XmlIgnoreAttribute]
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Gets or sets the layout BOType
		/// </summary>
		[XmlIgnoreAttribute] 
		public System.Type BOType
		{
			get
			{
				return _boType;
			}
			set
			{
				_boType = value;
			}
		}

		/// <summary>
		/// Serializion/Deserialization helper
		/// </summary>
		[XmlAttribute("BOType")]
		public string BOTypeAsString
		{
			get
			{
				// An empty string means no type, and the setter turns it back into null.
				if((object)_boType == System.Type.Missing || _boType == null)
					return string.Empty;
				else 
					return _boType.FullName + ", " + 
						_boType.Assembly.GetName().Name;
			}
			set
			{
				if(value == null || value == string.Empty)
					_boType = null;
				else 
				{
					_log.Debug("[Layout.BOTypeAsString] " + Convert.ToString(value));
					// throwOnError is true and matching is case-sensitive. An unknown type
					// therefore throws during deserialization, the serializer wraps it in
					// InvalidOperationException, and LoadFromXml rethrows it because the inner
					// exception is not an XmlException.
					_boType = System.Type.GetType(value, true, false);
				}
			}
		}

	
		/// <summary>
		/// Gets	Groups
		/// </summary>
		[XmlElement("LayoutGroup", Type=typeof(LayoutGroup))] 
		public GroupCollection Groups
		{
			get
			{
				return _groups;
			}
		}

		/// <summary>
		/// Searches entire Layout for a property, to determine if it is used.
		/// </summary>
		/// <param name="propKey">The key for the property in question.</param>
		/// <param name="location">Ref to PropertyLocation object.</param>
		/// <returns>False if the property is not used in the Layout, otherwise True.</returns>
		internal bool IsPropertyUsed(string propKey, ref PropertyLocation location)
		{
			if(propKey == null)
				throw new ArgumentNullException("propKey");
			bool used = false;
			// Every group is searched. A later match overwrites groupIndex, so location ends on
			// the last group that holds the property.
			for(int i = 0; i < _groups.Count; i++)
			{
				//	Try to find it in each of the Groups.
				bool containsProp = this.Groups[i].ContainsProperty(propKey, ref location);
				if(containsProp && location != null)
					location.groupIndex = i;
				used |= containsProp;
			}
			return used;	
		} // IsPropertyUsed

		/// <returns>Layout or null</returns>
		internal static Layout LoadFromXml(string xml)
		{
			if(xml == null)
				throw new ArgumentNullException("xml");
			Layout layout = null;
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(Layout));
				StringReader stringReader = new StringReader(xml);
				XmlTextReader xmlReader = new XmlTextReader(stringReader);
				// DTDs and external entities named in the XML are not fetched.
				xmlReader.XmlResolver = null;
				layout = serializer.Deserialize(xmlReader) as Layout;
			}
			catch(XmlException )
			{
				layout = new Layout();
			}
			catch(InvalidOperationException ex)
			{
				// The serializer reports parse errors as an InvalidOperationException wrapping an
				// XmlException. Only those become an empty layout.
				if(!(ex.InnerException is XmlException))
					throw;
				layout = new Layout();
			}
			return layout;
		}

		/// <summary>
		/// Returns XML
		/// </summary>
		public override string ToString()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(Layout));
			StringWriter stringWriter = new StringWriter();
			XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
			serializer.Serialize(xmlWriter, this);
			// Closing flushes the writer before the text is read.
			xmlWriter.Close();
			return stringWriter.ToString();			
		}
	}
}
