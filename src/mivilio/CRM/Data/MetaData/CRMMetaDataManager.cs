using System;
using System.IO;
using System.Reflection;
using System.Web;

using mivilio.CRM.Security;
using mivilio.CRM.Data.MetaData.Datatype;
using mivilio.CRM.Data.MetaData.Collections;

namespace mivilio.CRM.Data.MetaData
{
	/// <summary>
	/// The metadata of the business object types: their static properties (found by reflection over
	/// the StaticProperty attributes of the business object classes), their custom properties (kept in
	/// the database, cached per application when running in a web request), the datatypes and the types
	/// </summary>
	public class CRMMetaDataManager : ICRMMetaDataManager
	{
		#region Fields and construction
		private ICRMUser _user = null;
		private ICRMMetaDataManager _impl = null;

		/// <summary>
		/// Inside a web request, calls go through the per-application cache. Elsewhere, every call
		/// reaches the database.
		/// </summary>
		public CRMMetaDataManager(ICRMUser user)
		{
			_user = user;
			_impl = new CRMDBMetaDataManager();
			if (HttpContext.Current != null)
				_impl = new CRMWebCacheMetaDataManager(HttpContext.Current, _impl);
		}

		/// <summary>
		/// Returns the embedded DataSet schema of a business object type
		/// </summary>
		public static Stream GetObjectSchema(Type type)
		{
			return new DataModel(type).ObjectSchema;
		}
		#endregion

		#region Static properties
		/// <summary>
		/// Returns the static properties of the business object class (full name, e.g. mivilio.CRM.Data.Lead)
		/// </summary>
		public CRMPropertyCollection FindStaticProperties(string fullTypeName)
		{
			CRMPropertyCollection c = new CRMPropertyCollection();
			// Not case-sensitive and does not throw. An unknown name gives an empty collection.
			// Without an assembly qualifier, only this assembly and the core library are searched.
			Type type = Type.GetType(fullTypeName, false, true);
			if (type != null)
				foreach (PropertyInfo info in type.GetProperties())
				{
					CRMProperty p = CreateStaticProperty(info);
					if (p != null)
						c.Add(p);
				}
			return c;
		}

		private CRMProperty CreateStaticProperty(PropertyInfo info)
		{
			// Properties without StaticPropertyDatatypeAttribute are not metadata and are skipped.
			StaticPropertyDatatypeAttribute datatype = (StaticPropertyDatatypeAttribute)Attribute.GetCustomAttribute(info, typeof(StaticPropertyDatatypeAttribute));
			if (datatype == null)
				return null;

			CRMProperty p = new CRMProperty(CRMPropertyScope.Static);
			p.Key = info.Name;
			p.DisplayName = info.Name;
			// An unknown code gives a null datatype. ApplyFacet then adds nothing, and every Is*
			// kind check is false.
			p.Datatype = CRMDBMetaDataManager.FindDatatype(datatype.Datatype);
			p._isReadOnly = !info.CanWrite;
			// Each attribute matches at most one branch. The flags in the last branch can only be
			// switched on, never off.
			foreach (Attribute a in info.GetCustomAttributes(true))
			{
				if (a is StaticPropertyFieldNameAttribute)
					p._fieldName = ((StaticPropertyFieldNameAttribute)a).FieldName;
				else if (a is StaticPropertyMaxLengthAttribute)
					ApplyFacet(p, "maxLength", ((StaticPropertyMaxLengthAttribute)a).MaxLength);
				else if (a is StaticPropertyIsEnumerationAttribute)
					p.InternalSetEnumerationManager(((StaticPropertyIsEnumerationAttribute)a).ManagerType, _user);
				else
				{
					p._isMandatory |= a is StaticPropertyIsMandatoryAttribute;
					p._isCollection |= a is StaticPropertyIsCollectionAttribute;
					p._isPhone |= a is StaticPropertyIsPhoneAttribute;
					p._isEmail |= a is StaticPropertyIsEmailAttribute;
					p._isUrl |= a is StaticPropertyIsUrlAttribute;
				}
			}
			// A reference gets a "typeOf" facet holding the CLR type's assembly-qualified name.
			// Every decimal gets "scale" 2.
			if (p.IsReference)
				ApplyFacet(p, "typeOf", info.PropertyType.AssemblyQualifiedName);
			else if (p.IsDecimal)
				ApplyFacet(p, "scale", 2);
			return p;
		}

		/// <summary>
		/// A key the datatype does not offer is skipped silently, e.g. "maxLength" on an "int"
		/// property.
		/// </summary>
		private static void ApplyFacet(CRMProperty p, string key, object value)
		{
			CRMApplicableFacet facet = p.Datatype == null ? null : p.Datatype.Facets[key];
			if (facet != null)
				p.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(facet.Facet, facet.CreateValue(value), false));
		}

		/// <summary>
		/// Returns the static and the custom properties of a type
		/// </summary>
		public CRMPropertyCollection FindPropertiesIncludingStatic(string typeName, string fullTypeName)
		{
			CRMPropertyCollection c = FindStaticProperties(fullTypeName);
			foreach (CRMProperty p in FindProperties(typeName))
				c.Add(p);
			return c;
		}

		/// <summary>
		/// Returns the static property of the given key, else the custom one of the type
		/// </summary>
		public CRMProperty FindPropertyIncludingStatic(string fullTypeName, string key)
		{
			// A static property wins over a custom one with the same key. The custom lookup uses
			// the short type name, e.g. mivilio.CRM.Data.Lead gives Lead.
			CRMProperty p = FindStaticProperties(fullTypeName)[key];
			if (p == null)
				p = FindProperties(fullTypeName.Substring(fullTypeName.LastIndexOf('.') + 1))[key];
			return p;
		}

		public CRMType FindType(string key)
		{
			return FindTypes()[key];
		}
		#endregion

		#region ICRMMetaDataManager
		public CRMProperty FindProperty(string key)
		{
			return _impl.FindProperty(key);
		}

		public CRMPropertyCollection FindProperties(string type)
		{
			return _impl.FindProperties(type);
		}

		/// <summary>
		/// Built directly, not through the cache or database implementation.
		/// </summary>
		public CRMProperty CreatePropertyDefinition()
		{
			return new CRMProperty(CRMPropertyScope.Custom);
		}

		public void CreateProperty(CRMProperty definition, string[] assignments)
		{
			_impl.CreateProperty(definition, assignments);
		}

		public void DeleteProperty(string key, bool updateInstances)
		{
			_impl.DeleteProperty(key, updateInstances);
		}

		public CRMDatatype FindDatatype(string key)
		{
			return _impl.FindDatatype(key);
		}

		public CRMDatatypeCollection FindDatatypes()
		{
			return _impl.FindDatatypes();
		}

		public CRMTypeCollection FindTypes()
		{
			return _impl.FindTypes();
		}
		#endregion
	}
}
