/*
 * Finds the class behind an .asmx file and lists its web methods. The constructor maps the virtual
 * path to a disk file, reads its directives for the Class value, then searches the assemblies
 * loaded in the current AppDomain for a type of that full name, throwing if the file, the Class
 * entry or the type is missing. WebMethods is filled on first read with the public instance
 * methods that carry WebMethodAttribute.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.RegularExpressions;
using System.Web.Services;

namespace Telerik.WebControls
{
	/// <summary>
	/// Summary description for WebServiceData.
	/// </summary>
	internal class WebServiceData
	{	
		private MethodInfoCollection _methods;
		private Type _webServiceType;
		public WebServiceData(string webServicePath)
		{
			Type webServiceType = null;
			string webServiceTypeName = GetWebServiceTypeName(webServicePath);
			AppDomain webServiceDomain = System.Threading.Thread.GetDomain();
			Assembly[] assemblies = webServiceDomain.GetAssemblies();
			foreach(Assembly assembly in assemblies)
			{
				// The first assembly that resolves the name wins; the name must be
				// namespace-qualified as written in the directive.
				webServiceType = assembly.GetType(webServiceTypeName);
				if(webServiceType != null) break;
			}
			if(webServiceType == null)
			{
				throw new Exception("Web Service Not Found!");
			}
			_webServiceType = webServiceType;
		}

		public Type WebServiceType
		{
			get
			{
				return _webServiceType;
			}
		}
		public MethodInfoCollection WebMethods
		{
			get
			{
				EnsureWebMethods();
				return _methods;
			}
		}

		private void EnsureWebMethods()
		{
			if(_methods == null) GetWebMethodData();
		}

		private void GetWebMethodData()
		{
			_methods = new MethodInfoCollection();
			// Static and non-public methods are never proxied; inherited public instance methods
			// are included.
			MethodInfo[] methods = _webServiceType.GetMethods(BindingFlags.Public | BindingFlags.Instance);
			object[] objCustomAttrs;
			foreach(MethodInfo method in methods)
			{
				// With inherit set to true, an attribute declared on an overridden base method
				// also counts.
				objCustomAttrs = method.GetCustomAttributes(typeof(WebMethodAttribute),true);
				if(objCustomAttrs.Length > 0)
				{
					_methods.Add(method);
				}
			}
		}
        
		private string GetWebServiceTypeName(string path)
		{
			string filePath = HttpContext.Current.Server.MapPath(path);
			StreamReader reader = null;
			try 
			{
				reader = new StreamReader(filePath);
			}
			catch
			{
				throw new Exception("Web Service File Not Found!");
			}
			
			string fileBody = reader.ReadToEnd();
			string classDeclaration = string.Empty;
			DirectiveRegex directiveRegex = new DirectiveRegex();
			// Every directive match is scanned, and the last group containing Class= wins.
			for(Match webServicePage = directiveRegex.Match(fileBody); webServicePage.Success ; webServicePage = webServicePage.NextMatch())
			{
				for(int i = 1; i <= webServicePage.Groups.Count; i++)	
				{
					Group directive = webServicePage.Groups[i];
					if(directive.Value.IndexOf("Class=") != -1)
					{
						classDeclaration = directive.Value;
					}
				}
			}

			if(classDeclaration==string.Empty)
			{
                throw new Exception("Invalid ASMX file contents.");
			}

			// Takes the first double-quoted value, e.g. Class="Shop.OrderService" gives
			// Shop.OrderService; an unquoted value leaves group 1 empty, so an empty name is
			// returned.
			Regex webServiceMatcher = new Regex("[^\"]*\"([^\"]+)\"[^\"]*");
			Match webServiceClassDeclaration = webServiceMatcher.Match(classDeclaration);
			string classStr = webServiceClassDeclaration.Groups[1].ToString();

			return classStr;
		}
	}
}
