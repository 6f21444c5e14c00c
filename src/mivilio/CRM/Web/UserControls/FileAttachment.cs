#region Using directives

using System;

#endregion

namespace mivilio.CRM.Web.UserControls
{
	#region FileAttachment

	/// <summary>
	/// A file attached to the mail being written: a document of the CRM or a file uploaded from the user's computer.
	/// The attachments of a mail are kept in the session (Global.AttachedFilesKey).
	/// </summary>
	[Serializable]
	public class FileAttachment
	{
		#region Fields

		/// <summary>
		/// Defaults are empty strings, not null, so a property never set reads as "" rather than
		/// null.
		/// </summary>
		private string _fileName = string.Empty;
		private string _filePath = string.Empty;
		private bool _isInternalDocument;
		private string _internalDocumentUniqueID = string.Empty;
		/// <summary>
		/// A new GUID is made for each instance and cannot be set afterwards. Being a field of this
		/// [Serializable] class, it is kept while the object stays in the session, so control IDs
		/// built from it stay the same across postbacks.
		/// </summary>
		private string _fileUniqueID = Guid.NewGuid().ToString();

		#endregion

		#region Properties

		/// <summary>
		/// The name the file has in the mail.
		/// </summary>
		public string FileName
		{
			get { return _fileName; }
			set { _fileName = value; }
		}

		/// <summary>
		/// Where the file is on the server.
		/// </summary>
		public string FilePath
		{
			get { return _filePath; }
			set { _filePath = value; }
		}

		/// <summary>
		/// Whether the file is a document of the CRM.
		/// </summary>
		public bool IsInternalDocument
		{
			get { return _isInternalDocument; }
			set { _isInternalDocument = value; }
		}

		/// <summary>
		/// The UniqueID of the document, for a document of the CRM.
		/// </summary>
		public string InternalDocumentUniqueID
		{
			get { return _internalDocumentUniqueID; }
			set { _internalDocumentUniqueID = value; }
		}

		/// <summary>
		/// Identifies the attachment among the others of the mail (the remove links name it).
		/// </summary>
		public string FileUniqueID
		{
			// There is no setter. MailAttachFiles uses this value both in the "ucAttachment"
			// control ID and to find the entry to remove.
			get { return _fileUniqueID; }
		}

		#endregion
	}

	#endregion
}
