/*
 * Creates a working folder under an existing parent and deletes it with all its contents when
 * disposed or finalized. Callers copy files in with CopyFile. Dispose and Delete both end in the
 * same locked removal, and repeat calls find the folder gone and do nothing.
 */
using System;
using System.IO;

namespace mivilio.CRM.Utilities.CSV
{
	/// <summary>
	/// Dispose class for temp folder.
	/// This will delete folder and files in that folder.
	/// </summary>
	public class TempFolder : IDisposable
	{
		protected string _path;
		
		/// <summary>
		/// The name joins the current tick count with a dash-free GUID, so two instances are
		/// unlikely to share a folder.
		/// </summary>
		public TempFolder(string parentPath)
			: this(parentPath, DateTime.Now.Ticks.ToString() + "_" + Guid.NewGuid().ToString("N"))
		{
		}

		public TempFolder(string parentPath, string folderName)
		{
			if (parentPath == null || parentPath.Trim().Length == 0 )
				throw new ArgumentNullException(parentPath);

			if (!Directory.Exists(parentPath))
				throw new DirectoryNotFoundException(parentPath);

			if (folderName == null || folderName.Trim().Length == 0)
				throw new ArgumentNullException(folderName);

			_path = Path.Combine(parentPath, folderName);

			// An existing folder of that name is reused, and it is still deleted on dispose.
			if (!Directory.Exists(_path))
				Directory.CreateDirectory(_path);
		}

		~TempFolder()
		{
			try
			{
				// Any deletion error is swallowed here, because an exception thrown from a
				// finalizer ends the process.
				Dispose(false);
			}
			catch
			{
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		private void Dispose(bool disposing)
		{
			lock (this)
			{
				if (disposing)
				{
				}

				if (IsValid && Directory.Exists(_path))
					Directory.Delete(_path, true);
			}
		}

		#endregion //IDisposable Members

		public string FolderPath
		{
			get
			{
				return _path;
			}
		}

		public bool IsValid
		{
			get
			{
				return _path != null && _path.Trim().Length> 0 ;
			}
		}

		public void Delete()
		{
			Dispose();
		}

		public string CopyFile(string filePath)
		{
			string destFilePath = Path.Combine(_path, System.IO.Path.GetFileName(filePath));
			// Without overwrite, the copy throws if a file of that name is already in the folder.
			System.IO.File.Copy(filePath, destFilePath);
			return destFilePath;
		}
	}
}
