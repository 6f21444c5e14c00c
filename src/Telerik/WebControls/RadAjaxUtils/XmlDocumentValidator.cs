using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace Telerik.WebControls.RadAjaxUtils
{
	internal class XmlDocumentValidator
	{
		protected string validationMessage=String.Empty;
		
		internal XmlDocumentValidator()
		{
		}

		/// <summary>
		/// This function validates the passed document against the passed xsd file. If the xmlDoc is not valid, it returns false and the validationMessage is filled
		/// </summary>
		internal bool ValidateDocument(XmlDocument xmlDoc, XmlTextReader xsdDoc)
		{
			// Reset first, so a failure left by an earlier call on this instance does not fail
			// this document.
			ClearValidationResult();

			//Add the schemas to the schema collection
			XmlSchemaCollection schemas = new XmlSchemaCollection();	
			schemas.Add("", xsdDoc);

			// the ValidateDocument function needs it as a XmlTextReader, that's why we wrote the XmlDocument in a memory stream and passed that to the XmlTextReader
			XmlTextReader reader = new XmlTextReader(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(xmlDoc.OuterXml)));
			reader.XmlResolver = null;
			
			//Create validating Xml reader
			XmlValidatingReader vReader = new XmlValidatingReader(reader);
			vReader.XmlResolver = null;
			vReader.Schemas.Add(schemas);
			vReader.ValidationEventHandler +=  new ValidationEventHandler(ValidationErrorHandler);

			//Validate the Xml and return its value
			while(vReader.Read());
			vReader.Close();

			return !LastValidationFailed;
		}

		public string LastValidationMessage
		{
			get{return validationMessage;}
		}

		public bool LastValidationFailed
		{
			// Failure means a non-empty message, which only ValidationErrorHandler sets.
			get{return validationMessage!=String.Empty;}
		}

		private void ValidationErrorHandler(object sender, ValidationEventArgs args)
		{
			// Each event overwrites the message, so only the last error or warning of a run is
			// kept.
			validationMessage = args.Message;
		}

		private void ClearValidationResult()
		{
			validationMessage=String.Empty;
		}
	}
}
