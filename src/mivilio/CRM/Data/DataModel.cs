using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Threading;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.Collections;

namespace mivilio.CRM.Data
{
	/// <summary>
	/// Field metadata of a business-object type, read from attributes on its public properties and
	/// from embedded resources.
	/// </summary>
	public class DataModel : IDataModel
	{
		private Type _type;
		private DataFieldsCollection _fields;
		private ResourceManager _resourceManager; 

		public DataModel(Type type)
		{
			// A null type throws NullReferenceException, not ArgumentNullException.
			if(type == null) throw new NullReferenceException();

			_type = type;
		}

		#region Class Properties
		public Stream ObjectSchema
		{
			get
			{
				// Named after the type's short name, e.g. Event reads
				// "mivilio.CRM.Data.Schema.EventSchema.xml". The result is null when no such
				// resource is embedded.
				return Assembly.GetExecutingAssembly().GetManifestResourceStream(@"mivilio.CRM.Data.Schema." + _type.Name + "Schema.xml");
			}
		}

		/// <summary>
		/// Built once and cached. A property becomes a field only if it has a persisted name or a
		/// display name from an attribute or the resources.
		/// </summary>
		public DataFieldsCollection Fields
		{
			get
			{	if(_fields == null)
				{
					// Create the collection
					_fields = new DataFieldsCollection();
					
					// Get all properties.
					PropertyInfo[] props = _type.GetProperties();

					foreach(PropertyInfo prop in props) // go through the list
					{
						string persistedName = string.Empty; string displayName = string.Empty; Type fieldType = null;

						// Get all attributes for a data field
						Attribute[] attribs = Attribute.GetCustomAttributes(prop);

						// Cycle thru attributes for desired metadata
						foreach(Attribute attribute in attribs)	// go through each attribute in the list of props
						{ 
							Type attribType = attribute.GetType();
							// Compared by exact type, so subclasses of these attributes are not
							// recognised.
							if(attribType == typeof(FieldNameAttribute)) persistedName = ((FieldNameAttribute)attribute).FieldName;
							if(attribType == typeof(FieldDisplayNameAttribute)) displayName = ((FieldDisplayNameAttribute)attribute).FieldDisplayName;
							if(attribType == typeof(FieldComplexTypeAttribute)) fieldType = ((FieldComplexTypeAttribute)attribute).FieldType;
						} // go through the list of attributes
						
						//local resources for 'displayName' attribute, only if any
						string resDisplayName= GetDisplayNameFromResources(_type.Name,prop.Name);
						// A resource text takes precedence over the attribute's display name.
						if(resDisplayName!=null) displayName=resDisplayName;

						// Create a data field and add it to the fields collection
						if(persistedName.Length > 0 || displayName.Length > 0)
						{
							// A complex-type attribute replaces the property's own type, and a
							// property without a setter gives a read-only field.
							DataField dataField = new DataField(persistedName, displayName, prop.Name, (fieldType == null) ? prop.PropertyType : fieldType, !prop.CanWrite);
							if(fieldType != null) dataField.SetIsComplexType(true);
							
							_fields.Add(dataField);
						}
					}
				}
				return _fields;
			}
		}

		/// <summary>
		/// get the local value for property display name if any exist
		/// </summary>
		/// <param name="typeName"></param>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		internal string GetDisplayNameFromResources(string typeName,string propertyName) 
		{
			try
			{
				// The key looks like "BusinessObject.Event.Subject". A missing key or any failure
				// yields null.
				return MyResourceManager.GetString("BusinessObject." + typeName + "." + propertyName);
			}
			catch(Exception) { return null;}
		}

		internal ResourceManager MyResourceManager
		{
      
			get 
			{ 
			   
				if (_resourceManager == null) 
				{ 
				   
					// The base name comes from the UI culture at first use, upper-cased, e.g.
					// "de-DE" gives "...syvoNix_DE-DE". It is cached, so later culture changes do
					// not affect this instance.
					_resourceManager = new ResourceManager(

						//this must be embedded!
						String.Format("mivilio.CRM.Data.Resources.syvoNix_{0}", 
						Thread.CurrentThread.CurrentUICulture.Name.ToUpper()),

						//assemblyname 
						GetType().Assembly);

					// Falls back to the EN-US resources when no invariant resource set is
					// returned.
					if (_resourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, false) == null) 
						_resourceManager = new ResourceManager("mivilio.CRM.Data.Resources.syvoNix_EN-US", GetType().Assembly);

				} 

				return _resourceManager; 

			} 

		}
		#endregion
	}
}
