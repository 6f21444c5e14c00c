using System;

using System.Xml;
using System.Xml.Schema;
using System.Text;
using System.IO;

namespace Telerik.RadMenuUtils
{
	internal class XmlDocumentValidator
	{
		#region Data

		protected string validationMessage = String.Empty;

		#endregion
		
		internal XmlDocumentValidator()
		{

		}
		/// <summary>
		/// Validates the XML Document according to a schema.
		/// </summary>
		/// <param name="xmlDoc"> The document to validate</param>
		/// <param name="xsdDoc"> The schema</param>
		internal bool ValidateDocument(XmlDocument xmlDoc, XmlTextReader xsdDoc)
		{
			// Make sure current validation state is CLEAN!!
			ClearValidationResult();
			XmlSchemaCollection CurrentSchemaCollection = new XmlSchemaCollection();
			CurrentSchemaCollection.Add("", xsdDoc);
			// The document is re-read from its serialized text; characters outside ASCII become
			// '?', so validation checks structure and values in that form.
			MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(xmlDoc.OuterXml));

			XmlTextReader documentReader = new XmlTextReader(ms);
			XmlValidatingReader xmlValDoc = new XmlValidatingReader(documentReader);
			// With no resolver, external DTDs and entities are not fetched during validation.
			xmlValDoc.XmlResolver = null;
			xmlValDoc.Schemas.Add(CurrentSchemaCollection);

			xmlValDoc.ValidationEventHandler +=
				new ValidationEventHandler(this.ValidationErrorHandler);

			// validate 
			while(xmlValDoc.Read()) ;
			
			// Validation done, close xmlValDoc
			xmlValDoc.Close();
			// Validation succeeded if no validation message was reported
			return (! LastValidationFailed);
		}
		public string LastValidationMessage 
		{
			get
			{
				return validationMessage;
			}
		}
		public bool LastValidationFailed 
		{
			get 
			{
				return validationMessage != String.Empty;
			}
		}
		/// <summary>
		/// Each event overwrites the last, so only the final message is kept; warnings also count
		/// as failure.
		/// </summary>
		private void ValidationErrorHandler(object sender, 
			ValidationEventArgs args)
		{
			// Store the validation message
			validationMessage = args.Message;
		}
		private void ClearValidationResult()
		{
			validationMessage = String.Empty;
		}

	}
}
