/*
 * Helpers for reading query string values and resolving application-relative paths, plus a builder
 * that collects virtual paths of .js files, plus a set of message constants. IncludeScriptsBuilder
 * maps each virtual directory to disk with HttpServerUtility.MapPath and lists its scripts and
 * subfolders in sorted order. It turns each physical path back into a virtual one by replacing the
 * physical prefix with the virtual directory. Utility.VerifyTrailingSlash is the join step that
 * both Utility.FixPath and the builder rely on.
 */
using System;
using System.IO;
using System.Collections;
using System.Web;

namespace Telerik.RadWindowUtils
{
	/*============================================================
	** Class:  Utility
	** Purpose:  Various Utilitys
	===========================================================*/
	internal class Utility
	{
		public static string GetObjectFromQueryString(HttpRequest Request, string objectName)
		{
			return GetObjectFromQueryString(Request, objectName, null);
		}
		public static string GetObjectFromQueryString(HttpRequest Request, string objectName, string DefaultValue)
		{
			// A missing key and a key with an empty value are treated alike, so "?id=" yields
			// DefaultValue just as an absent id does.
			if(Request.QueryString[objectName] == null || Request.QueryString[objectName] == String.Empty)
				return DefaultValue;
			return Request.QueryString[objectName];
		}
		public static string VerifyTrailingSlash(string Path)
		{
			// Only a forward slash counts as a trailing separator, so "dir" becomes "dir/" while
			// "dir/" is returned unchanged; Path must not be null.
			if(!Path.EndsWith("/"))
				Path += "/";
			return Path;
		}

		/// <summary>
		/// Rewrites a leading "~/" to the application root only when a current request exists;
		/// other paths, and calls outside a request, pass through unchanged. Example:
		/// ApplicationPath "/shop" and "~/RadControls/" give "/shop/RadControls/", and a root
		/// application "/" gives "/RadControls/".
		/// </summary>
		internal static string FixPath(string path)
		{
            if (HttpContext.Current != null && HttpContext.Current.Request != null && path.StartsWith("~/"))
			{
                path = VerifyTrailingSlash(HttpContext.Current.Request.ApplicationPath) + path.Substring(2);
			}
			return path;
		}
	}

	public class IncludeScriptsBuilder
	{
		private string _dir;
		private HttpServerUtility _server;
		private string[] _excludePaths = new string[0];
		private bool _recursive = true;
		private bool _excludeRootPath = true;

		/// <summary>
		/// Holds the starting directory exactly as passed, with null turned into an empty string;
		/// it is the prefix cut from results when _excludeRootPath is set.
		/// </summary>
		private string _rootPath = "";

		public IncludeScriptsBuilder(HttpServerUtility server, string dir, string[] excludePaths, bool recursive, bool excludeRootPath)
		{
			_dir = dir;
			_server = server;
			_excludePaths = excludePaths;
			_recursive = recursive;
			_excludeRootPath = excludeRootPath;
			_rootPath = (dir != "" && dir != null ? dir : "");
		}

		/// <summary>
		/// Results come in walk order: the sorted files of a folder first, then each sorted
		/// subfolder depth-first.
		/// </summary>
		public ArrayList GetJavaScriptFiles() 
		{			
			ArrayList alScripts = new ArrayList();
			GetJavaScriptFilesRecursive(_dir, alScripts);			
			return alScripts;
		}
		
		private void GetJavaScriptFilesRecursive(string dir, ArrayList alScripts)
		{
			// The trailing separator is dropped so that Path.GetFileName sees the folder name and
			// the exclude comparison works on the bare path.
			if (dir.EndsWith("/") || dir.EndsWith("\\"))
				dir = dir.Substring(0, dir.Length - 1);			

			// A folder whose name starts with an underscore is skipped together with everything
			// under it, and this applies to the starting folder too.
			if (Path.GetFileName(dir).StartsWith("_"))
				return;

			if (_excludePaths != null && _excludePaths.Length > 0) 
			{
				foreach(string excludePath in _excludePaths) 
				{
					// The match is exact and case-sensitive against the trimmed virtual path, so
					// an exclude entry written with a trailing slash does not match.
					if (dir.Equals(excludePath)) 
						return;
				}
			}

			string dirPath = _server.MapPath(dir);
			// A folder that does not exist on disk adds nothing.
			if (Directory.Exists(dirPath))
			{
				string[] files = Directory.GetFiles(dirPath, "*.js");
				Array.Sort(files);
				for(int i = 0; i < files.Length; i++) 
				{						
					string path = FixPath(files[i], dir, dirPath);
					// Example: a starting dir of "~/Scripts/" makes _rootPath "~/Scripts/", so
					// "~/Scripts/a.js" is stored as "a.js" and "~/Scripts/sub/b.js" as "sub/b.js".
					if (_excludeRootPath && path.StartsWith(_rootPath)) 					
						path = path.Substring(_rootPath.Length);
					
					alScripts.Add(path);
				}

				string[] subdirs = Directory.GetDirectories(dirPath);
				Array.Sort(subdirs);
				// Because _recursive is checked in the loop condition, no subfolder is visited
				// when it is false.
				for(int i = 0; i < subdirs.Length && _recursive; i++) 
				{					
					GetJavaScriptFilesRecursive(FixPath(subdirs[i], dir, dirPath), alScripts);
				}				
			}
		}
		
		/// <summary>
		/// Converts a physical child of dirPath into a virtual path under dir by cutting dirPath
		/// and the separator after it. Example: dirPath "C:\site\Scripts", dir "~/Scripts" and file
		/// "C:\site\Scripts\a.js" give "~/Scripts/a.js".
		/// </summary>
		private string FixPath(string path, string dir, string dirPath)
		{
			return Utility.VerifyTrailingSlash(dir) + path.Substring(dirPath.Length + 1);
		}
	}
	
	internal class ExceptionString
	{
		public const string FormatExceptionMessage = "The type @1 could not be converted to type @2";
		public const string IndexOutOfRangeMessage = "Argument cannot be negative.";
		public const string InvalidRangeMessage = "Arguments denote invalid range of elements.";
		public const string NullObjectMessage = "Null object reference";
		public const string NoValidScrollImages = "RadWindow error: You have selected to use Scrollable windows, but have not provided the needed scroll images attributes. Please, setup ScrollUpImage, ScrollDownImage, ScrollUpDisabledImage, ScrollDownDisabledImage to the path of the scrolling images.";
		public const string MissingRadControlsDir = "RadWindow error: You need to copy the RadControls folder to the root of your web application. RadWindow requires the client-script file @1 located in @2 ( where ' ~/ ' is the root of your Web application)";
		public const string LicenseNonFatalErrorMessage="<table><tr><td style=\"font:normal 8pt MS Sans Serif\">Copyright &copy; <b>v</b>endor 2005. To remove this message, please, obtain a <a href=\"http://www.vendor.example/clientnet\">30-day trial key.</a></td></tr></table>";
		public const string LicenseNonValidLicenseMessage="<span style=\"font:normal 8pt MS Sans Serif\">RadWindow error: You have not provided valid license key or company, or you are trying to access the control by domain name, IP, or server name. Please, use http://localhost instead or obtain a <a href=\"http://www.vendor.example/clientnet\">30-day trial key</a>.</span>";
		public const string LicenseExpiredLicenseMessage="<span style=\"font:normal 8pt MS Sans Serif\">RadWindow error: Your trial key has expired. To extend your key contact <a href=\"mailto:sales@vendor.example\">sales@vendor.example</a>.</span>";
		public const string RadMenuIsEmptyMessage = "<table><tr><td style=\"color:white;background-color:black;font-family:Tahoma; font-size:11px; font-weight: bold;\">" +
													"RadWindow is empty. Please, specify correct XML data file in the ContentFile property, populate the window at run-time or define window structure inline.</td></tr></table>";
		public const string InvalidID = "The instance of the @0 class is not allowed to have null value or empty string as an ID.";
		public const string CollectionIndexTypeException = "You may use only a RadWindow object, string or an integer as index in the WindowCollection.";
	}
}
