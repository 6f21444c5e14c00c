using System;
using System.Text;
using System.Xml;
using System.Web;

namespace Telerik.RadWindowUtils
{
	internal class LocalizationBuilder
	{
		/// <summary>
		/// Gets the identifier of the generated localization object.
		/// </summary>
		public string LocalizationObjectId
		{
			get
			{
				return this._localizationObjectId;
			}
		}
		#region Fields and Constructor
		string _language;
		string _localizationObjectId;
		string _path = ".";
		StringBuilder _jsBuilder = new StringBuilder();

		/// <summary>
		/// Initializes a new instance of the <see cref="LocalizationBuilder"/> class.
		/// </summary>
		/// <param name="language">Specifies the designated language of script localization strings</param>
		public LocalizationBuilder(string language, string path)
		{
			this._language = language.Replace("_", "-");
			this._path = path;
			this._localizationObjectId = CreateLocalizationName();
			this.CreateLocalizationObject();
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="LocalizationBuilder"/> class.
		/// </summary>
		public LocalizationBuilder(string language) : this(language, ".")
		{
		}
		#endregion
		#region Script Generation
		/// <summary>
		/// Gets the complete string.
		/// </summary>
		/// <returns>Script string.</returns>
		public override string ToString()
		{
			return this._jsBuilder.ToString();
		}

		/// <summary>
		/// Gets the whole command script as <script type="text/javascript">... command script here</script>.
		/// </summary>
		public string ToScriptString()
		{
			return String.Format("<script type=\"text/javascript\">{0}</script>", this._jsBuilder.ToString());
		}

		#endregion

		#region Protected Members

		private void CreateLocalizationObject()
		{
			string localizationObjectContent = "{ };";
			_jsBuilder.Append("window.RadWLoc = null;\n");
			
			// try to preserve outer loc object if exist in order
			// to support backward compatibility for RAD.Scheduler, RAD.Calendar and other control
			_jsBuilder.Append("if (window.loc) { RadWLoc = window.loc; }\n");
			_jsBuilder.AppendFormat("window.loc = {0} = {1}", this._localizationObjectId, localizationObjectContent);

			ProcessLocalizationFiles(new string[]{"Main.xml"});
			
			// try to restore outer loc object if exist in order
			// to support backward compatibility for RAD.Scheduler, RAD.Calendar and other control
			_jsBuilder.Append("if (RadWLoc) { window.loc = RadWLoc; }");
		}
		private void ProcessLocalizationFiles(string[] fileNames)
		{
			if(fileNames == null)
			{
				return;
			}
			for(int i=0; i< fileNames.Length; i++)
			{
				ProcessLocalizationXml(LoadLocalizationFile(fileNames[i]));
			}
		}
		/// <summary>
		/// Loads the localization configuration from a file and returns the document.
		/// </summary>
		/// <returns></returns>
		private XmlDocument LoadLocalizationFile(string fileName)
		{			
			if(string.Concat("",fileName).Length == 0)
			{
				return null;
			}
			if(!fileName.ToLower().EndsWith(".xml"))
			{
				fileName = fileName + ".xml";
			}		
			string path = String.Format("{0}/Localization/{1}/{2}", this._path, this._language, fileName);
			path = HttpContext.Current.Server.MapPath(path);
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				doc.Load(path);
				return doc;			
			}
			catch(Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Processes the localization options specified in the config file and builds the xml document.
		/// </summary>
		/// <param name="xmlLocalization">The localization configuration document.</param>
		private void ProcessLocalizationXml(XmlDocument xmlLocalization)
		{
			if(xmlLocalization == null)
			{
				return;
			}
			XmlNodeList nodeList = xmlLocalization.DocumentElement.ChildNodes;
			for (int i = 0; i < nodeList.Count; i++)
			{
				XmlNode currentNode = nodeList[i];
				string id = string.Empty;
				if(currentNode.Attributes != null && currentNode.Attributes["id"] != null)
				{
					id = currentNode.Attributes["id"].Value;
				}
				if( string.Empty != id)
				{
                    this._jsBuilder.AppendFormat("loc[\"{0}\"] = \"{1}\";\n", HttpUtility.JavaScriptStringEncode(id), HttpUtility.JavaScriptStringEncode(currentNode.InnerText));
				}
			}
		}
		/// <summary>
		/// Gets the namespace for the current config.
		/// </summary>
		/// <returns></returns>
		private string CreateLocalizationName()
		{
			return string.Format("localization_{0}", this._language.Replace("-", "_"));
		}

		#endregion
	}
}
