/*
 * Collects the relative paths of .js files under a root folder, to be used as script includes. The
 * IncludeFiles getter builds the list once through BuildIncludeFiles and caches it in
 * _includeFiles. BuildIncludeFiles recurses into subfolders unless recursion is off, and it skips
 * excluded folders and any folder whose name starts with an underscore.
 */
using System;
using System.Collections;
using System.IO;

namespace Telerik.RadDockUtils
{
	class IncludeScriptsBuilder
	{
		private string _physicalRoot;
		private bool _recursive;
		private ArrayList _includeFiles;
		/// <summary>
		/// Full directory paths to skip. Each is matched by exact string equality against the
		/// Path.Combine result, so case and trailing separators must match.
		/// </summary>
		private string[] _excludePaths = new string[0];

		private string[] ExcludePaths
		{
			get
			{
				return _excludePaths;
			}
		}

		public IncludeScriptsBuilder(string physicalRoot) : this(physicalRoot, new string[0])
		{
		}

		public IncludeScriptsBuilder(string physicalRoot, string[] excludePaths) : this(physicalRoot, excludePaths, true)
		{
		}

		public IncludeScriptsBuilder(string physicalRoot, string[] excludePaths, bool recursive)
		{
			_physicalRoot = physicalRoot;
			_excludePaths = excludePaths;
			_recursive = recursive;
		}

		public string[] IncludeFiles
		{
			get
			{
				// The list is built on the first read only. Later reads return a new array copied
				// from the cached list, so files added or removed on disk after that are not seen.
				if( _includeFiles == null )
				{
					_includeFiles = new ArrayList();
					BuildIncludeFiles(_physicalRoot, string.Empty);
				}

				return (string[])_includeFiles.ToArray(typeof(string));
			}
		}

		private bool IsPathExcluded(string path)
		{
			foreach(string excludePath in ExcludePaths)
			{
				if( path.Equals(excludePath) )
				{
					return true;
				}
			}

			return false;
		}

		private void BuildIncludeFiles(string physicalRoot, string currentSubdirectoryPath)
		{
			string directoryPath = Path.Combine(physicalRoot, currentSubdirectoryPath);

			// This is checked before the folder is read, so an excluded folder loses its own files
			// and all its subfolders. The root itself can be excluded, which gives an empty list.
			if( IsPathExcluded(directoryPath) )
			{
				return;
			}
			
			if( Directory.Exists(directoryPath) )
			{
				string[] fileNames = Directory.GetFiles(directoryPath, "*.js");

				foreach(string fileName in fileNames)
				{
					string namePart = Path.GetFileName(fileName);
					string relativeFileName = Path.Combine(currentSubdirectoryPath, namePart);
					// Example: root C:\site, subfolder a\b and file x.js give "a/b/x.js".
					_includeFiles.Add( relativeFileName.Replace("\\","/") );
				}

				string[] subDirs = Directory.GetDirectories(directoryPath);

				// With recursion off the loop condition fails at once, so only the root's own
				// files are listed.
				for(int i=0; i < subDirs.Length && _recursive; i++)
				{
					string subDirectory = subDirs[i];
					string subDirectoryName = Path.GetFileName(subDirectory);
					if( !subDirectoryName.StartsWith("_") )
					{
						BuildIncludeFiles(physicalRoot, Path.Combine(currentSubdirectoryPath, subDirectoryName));
					}
				}
			}
		}
	}
}
