/*
 * Builds one inline script block that, for each referenced web service with at least one web
 * method, defines a window-level constructor named after the service type, sets its ServicePath
 * and registers every method through RadAjaxServiceNamespace, then stores an instance of it on
 * window under the type name. WebServiceData supplies the type and its method list, and each
 * reference's async flag picks CreateProxyMethod or CreateSyncProxyMethod.
 */
using System;
using System.IO;
using System.Web;
using System.Reflection;
using System.Text;

namespace Telerik.WebControls
{
	/// <summary>
	/// Summary description for ClientProxyScriptGenerator.
	/// </summary>
	internal class ClientProxyScriptGenerator
	{
		internal static string GenerateClientProxyScript(WebServiceReferenceCollection services)
		{
			StringBuilder scriptBuilder = new StringBuilder();
			scriptBuilder.Append("<script type='text/javascript'>\r\n\t");
			WebServiceData data = null;

			string proxyClassStart = string.Empty;

			foreach (WebServiceReference service in services)
			{
				data = new WebServiceData(service.Path);
				// Services without web methods emit nothing, so an empty collection yields only
				// the opening and closing script tags.
				if(data.WebMethods.Count == 0) continue;

				scriptBuilder.Append(
					string.Format("window._{0} = function()\r\n\t{{\r\n\t\t",
					data.WebServiceType.Name));
				scriptBuilder.Append(string.Format("this.ServicePath = '{0}';\r\n\t", ResolveURI(service.Path)));
				foreach(MethodInfo method in data.WebMethods)
				{
					proxyClassStart = GenerateProxyMethod(method, service.PerformAsyncronousRequests);
					scriptBuilder.Append(proxyClassStart);
				}
				scriptBuilder.Append("};\r\n\t");
			
				scriptBuilder.Append(
					string.Format("window.{0} = new window._{0}();\r\n",
					data.WebServiceType.Name));
			}
			scriptBuilder.Append("</script>");
			return scriptBuilder.ToString();
		}

		internal static string ResolveURI(string servicePath)
		{
			string retVal = servicePath;
			if (servicePath.IndexOf("~")!=-1)
			{
				// Each "~/" is replaced by the application path ending in a separator, e.g.
				// application path /app turns ~/Svc.asmx into /app/Svc.asmx, and a root path /
				// stays /.
				retVal = servicePath.Replace("~/",EndWithSlash(HttpContext.Current.Request.ApplicationPath));
			}	
			Uri urlService1 = new Uri(HttpContext.Current.Request.Url,retVal);
			return retVal;
		}

		private static string EndWithSlash(string path)
		{
			// Uses the separator the path already contains, otherwise the alternate separator,
			// which is / on Windows.
			string dirSeparator = (path.IndexOf(Path.DirectorySeparatorChar)>=0?Path.DirectorySeparatorChar.ToString():Path.AltDirectorySeparatorChar.ToString());
			if (!path.EndsWith(dirSeparator))
			{
				path+=dirSeparator;
			}
			return path;
		}
        
		private static string GenerateProxyMethod(MethodInfo methodInfo,bool performAsynchronousRequests)
		{
			string paramList = string.Empty;
			ParameterInfo[] methodParams = methodInfo.GetParameters();
			foreach(ParameterInfo param in methodParams)
			{
				paramList+=string.Format(", \"{0}\"",param.Name);
			}
			string proxyMethodString = string.Empty;
            
			string proxyMethodName = "CreateProxyMethod";

			if (!performAsynchronousRequests)
			{
				proxyMethodName = "CreateSyncProxyMethod";
			}

			// Example: an asynchronous Add(int a, int b) produces
			// RadAjaxServiceNamespace.CreateProxyMethod(this, "Add", "a", "b"); and a method with
			// no parameters gets only the name.
			proxyMethodString = "\tRadAjaxServiceNamespace." + proxyMethodName+"(this, \""+
				methodInfo.Name+"\""+paramList+");\r\n\t";
			return proxyMethodString;
		}

	}
}
