using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// Defines a view, containing the view's query, as well as presentation information (logic related, not ui).
	/// This object can be serialized to XML, in order to be able to be stored for later use.
	/// </summary>
	[XmlRootAttribute("View", Namespace="http://www.dataview.example")]
	public sealed class View
	{
		/// <summary>
		/// Creates the View object.
		/// </summary>
		public View()
		{
			this.grid	 = new Grid();
			this.query	 = new Query();
			this.xmlns	 = new XmlSerializerNamespaces();

			// Prefixes for the namespaces written on the root element.
			this.xmlns.Add("mivilio", "http://www.dataview.example");
			this.xmlns.Add("xsd", "http://www.w3.org/2001/XMLSchema");
			this.xmlns.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
		}


		#region Properties

		/// <summary>
		/// Gets or sets the grid definition.
		/// </summary>
		[XmlElementAttribute("Grid")]
		public Grid Grid
		{
			get
			{
				return this.grid;
			}
			set
			{
				// Grid and Query can never be set to null, so serialization always has both; XML
				// without them keeps the instances made in the constructor.
				if(value == null)
					throw new ArgumentNullException();

				this.grid = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the query definition.
		/// </summary>
		[XmlElementAttribute("Query")]
		public Query Query
		{
			get
			{
				return this.query;
			}
			set
			{
				if(value == null)
					throw new ArgumentNullException();

				this.query = value;
			}
		}

		/// <summary>
		/// Gets or sets the version of the view. This is currently fixed to 2.0
		/// </summary>
		[XmlAttribute("Version")]
		public string Version
		{
			get { return "2.0"; }
			// The setter drops the value read from XML, so every View reports and writes "2.0".
			set {}
		}
		#endregion

		/// <summary>
		/// Creates a View object by processing an XML.
		/// </summary>
		public static View LoadFromXml(string xml)
		{
			//first check for valid XML
			if (xml == null)
				throw new ArgumentNullException("xml");

			View result = null;
			try
			{
				//then generate a view from the xml
				XmlSerializer ser = new XmlSerializer(typeof(View));
				StringReader stringReader = new StringReader(xml);
				XmlTextReader textReader = new XmlTextReader(stringReader);
				// Keeps the reader from resolving external entities or DTDs.
				textReader.XmlResolver = null;

				result = ser.Deserialize(textReader) as View;
			}
			catch (XmlException)
			{
				//an error occured in parsing the xml
				//return an empty view
				result = new View();
			}
			catch (InvalidOperationException ex)
			{
				// Deserialize wraps parse errors in InvalidOperationException; only those with an
				// XmlException inside give an empty View, and other failures are rethrown with
				// their stack.
				if (!(ex.InnerException is XmlException))
					throw;

				//an error occured in parsing the xml
				//return an empty view
				result = new View();
			}

			return result;
		}

		/// <summary>
		/// Overriden ToString method to generate the XML for the view, useful for serialization of the view to custom options
		/// that would normally do this XML serialization through the XmlSerializer object (a preferred option).
		/// </summary>
		public override string ToString()
		{
			//serialize the entire view to XML
			XmlSerializer ser = new XmlSerializer(typeof(View));
			StringWriter stringWriter = new StringWriter();
			XmlTextWriter textWriter = new XmlTextWriter(stringWriter);
			// Close flushes the writer before the text is read.
			ser.Serialize(textWriter, this);
			textWriter.Close();
			
			//return the xml string
			return stringWriter.ToString();
		}

		private Grid grid;
		private Query query;

		/// <summary>
		/// Xml namespace declarations for pretty looking XML.
		/// </summary>
		[XmlNamespaceDeclarations]
		public XmlSerializerNamespaces xmlns;


	}
}
