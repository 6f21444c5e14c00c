/*
 * Builds the fixed datatype set once in a static cache, finds the metadata-bearing types by
 * reflection, and stores custom property definitions as SQL text run through Database.
 * LoadProperties reads a filtered set of properties with their facets and enumeration values in
 * three queries and joins them in memory; FindProperty and FindProperties only supply the filter.
 * CreateProperty inserts or updates the definition row, then replaces all its facets, enumeration
 * values and type assignments in one batch; DeleteProperty removes those rows and the definition,
 * and optionally its stored values.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Text;

using mivilio.CRM.Data.DAO.MSSQL;
using mivilio.CRM.Data.MetaData.Datatype;
using mivilio.CRM.Data.MetaData.Facet;
using mivilio.CRM.Data.MetaData.Collections;

namespace mivilio.CRM.Data.MetaData
{
	/// <summary>
	/// The metadata as stored: the custom property definitions in the database (msbaseproperties with
	/// its facets, enumeration values and type assignments); the datatypes are fixed here and the types
	/// are the business object classes that declare static properties.
	/// Tables: msbaseproperties (id identity, [key] unique, displayName, description, datatype (key of the
	/// datatype), isMandatory bit, isEnumeration bit, defaultValue nvarchar); msbasepropertyfacets (pid, facet,
	/// value nvarchar); msbasewellknownvalues (pid, position int, value nvarchar); msbasepropertytypes (pid,
	/// type = business object class name); values of the records: msbasevalues{string,int,decimal,datetime,boolean}
	/// (oid identity, pid, uniqueID nvarchar(50), value of the datatype), read and written by DAO.MSSQL.CustomProperties
	/// </summary>
	internal class CRMDBMetaDataManager : ICRMMetaDataManager
	{
		#region Datatypes
		/// <summary>
		/// Shared by the storage info of every datatype, so all enumeration values live in one
		/// table keyed by pid.
		/// </summary>
		private const string WELLKNOWNVALUES = "msbasewellknownvalues";
		/// <summary>
		/// Static, so every instance shares the one collection built on first read of Datatypes.
		/// </summary>
		private static CRMDatatypeCollection _datatypes = null;

		private static CRMDatatype NewDatatype(string key, DatatypeCodes code, Type storageType, string valuesTable, string english, string german, string[] facetKeys)
		{
			CRMApplicableFacetCollection facets = new CRMApplicableFacetCollection();
			foreach (string facetKey in facetKeys)
			{
				// The facet's own type follows its key: "is…" keys are bool, "…Length", scale and
				// precision are int, contentRegEx and typeOf are string, and the rest (minValue,
				// maxValue) take the storage type, so a datetime's minValue is a DateTime.
				Type facetType = storageType;
				if (facetKey.StartsWith("is"))
					facetType = typeof(bool);
				else if (facetKey.EndsWith("Length") || facetKey == "scale" || facetKey == "precision")
					facetType = typeof(int);
				else if (facetKey == "contentRegEx" || facetKey == "typeOf")
					facetType = typeof(string);
				CRMApplicableFacet facet = new CRMApplicableFacet(new CRMFacet(facetKey), facetType);
				facet.InternalSetIsCustomizable(true);
				// Boolean facets default to true.
				if (facetType == typeof(bool))
					facet.InternalSetDefaultValue(CRMValue.CreateInstance(facetType, true));
				facets.Add(facet);
			}
			CRMDatatype datatype = new CRMDatatype(key, facets);
			datatype.InternalSetCode(code);
			datatype.InternalSetStorageInfo(new CRMDatatypeStorage(valuesTable, WELLKNOWNVALUES, storageType));
			datatype.InternalSetI18Name(I18N.English, english);
			datatype.InternalSetI18Name(I18N.German, german);
			return datatype;
		}

		internal static CRMDatatypeCollection Datatypes
		{
			get
			{
				if (_datatypes == null)
				{
					CRMDatatypeCollection c = new CRMDatatypeCollection();
					c.Add(NewDatatype("string", DatatypeCodes.String, typeof(string), "msbasevaluesstring", "Text", "Text",
						new string[] {"minLength", "maxLength", "contentRegEx", "isEmail", "isPhone", "isUrl"}));
					c.Add(NewDatatype("int", DatatypeCodes.Integer, typeof(int), "msbasevaluesint", "Number", "Zahl",
						new string[] {"minValue", "maxValue", "precision", "isPercent", "isCurrency"}));
					c.Add(NewDatatype("decimal", DatatypeCodes.Decimal, typeof(decimal), "msbasevaluesdecimal", "Decimal number", "Dezimalzahl",
						new string[] {"minValue", "maxValue", "precision", "scale", "isPercent", "isCurrency"}));
					c.Add(NewDatatype("datetime", DatatypeCodes.DateTime, typeof(DateTime), "msbasevaluesdatetime", "Date", "Datum",
						new string[] {"minValue", "maxValue"}));
					c.Add(NewDatatype("boolean", DatatypeCodes.Boolean, typeof(bool), "msbasevaluesboolean", "Yes/No", "Ja/Nein",
						new string[0]));
					// References store their values as strings in the string values table; their
					// typeOf facet holds the target type name.
					c.Add(NewDatatype("reference", DatatypeCodes.Reference, typeof(string), "msbasevaluesstring", "Relationship", "Beziehung",
						new string[] {"typeOf"}));
					// Read-only because the cached collection is handed out to every caller.
					c.InternalSetReadonly(true);
					_datatypes = c;
				}
				return _datatypes;
			}
		}

		/// <summary>
		/// Returns the datatype of a static property's datatype code
		/// </summary>
		internal static CRMDatatype FindDatatype(DatatypeCodes code)
		{
			// Linear search by code; a code with no datatype gives null.
			foreach (CRMDatatype datatype in Datatypes)
				if (datatype.Code == code)
					return datatype;
			return null;
		}

		public CRMDatatype FindDatatype(string key)
		{
			return Datatypes[key];
		}

		public CRMDatatypeCollection FindDatatypes()
		{
			return Datatypes;
		}
		#endregion

		#region Types
		public CRMTypeCollection FindTypes()
		{
			SortedList sorted = new SortedList();
			// Only concrete classes in the mivilio.CRM.Data namespace qualify, and only when at
			// least one public property carries StaticPropertyDatatypeAttribute.
			foreach (Type type in typeof(CRMDBMetaDataManager).Assembly.GetTypes())
				if (type.IsClass && !type.IsAbstract && type.Namespace == "mivilio.CRM.Data")
					foreach (PropertyInfo info in type.GetProperties())
						if (info.IsDefined(typeof(StaticPropertyDatatypeAttribute), true))
						{
							// Keying the SortedList by class name orders the result alphabetically
							// and keeps one entry per name.
							sorted[type.Name] = new CRMType(type.Name);
							break;
						}

			CRMTypeCollection c = new CRMTypeCollection();
			foreach (CRMType type in sorted.Values)
				c.Add(type);
			return c;
		}
		#endregion

		#region Properties
		private static string Literal(string s)
		{
			// Produces a Unicode SQL literal with quotes doubled, e.g. O'Neil becomes N'O''Neil';
			// null becomes the keyword NULL.
			return s == null ? "NULL" : "N'" + s.Replace("'", "''") + "'";
		}

		private CRMPropertyCollection LoadProperties(string filter)
		{
			// The filter follows the FROM clause, so it may add joins as well as WHERE; this
			// subquery makes the facet and value queries cover the same properties.
			string ids = "SELECT p.id FROM msbaseproperties p " + filter;
			DataTable properties = Database.ExecuteQuery("SELECT p.id, p.[key], p.displayName, p.description, p.datatype, p.isMandatory, p.isEnumeration, p.defaultValue FROM msbaseproperties p " + filter + " ORDER BY p.id", "properties").Tables[0];
			DataTable facets = Database.ExecuteQuery("SELECT pid, facet, value FROM msbasepropertyfacets WHERE pid IN (" + ids + ")", "facets").Tables[0];
			// Sorting by position keeps each enumeration in its stored order.
			DataTable values = Database.ExecuteQuery("SELECT pid, value FROM " + WELLKNOWNVALUES + " WHERE pid IN (" + ids + ") ORDER BY pid, position", "values").Tables[0];

			CRMPropertyCollection c = new CRMPropertyCollection();
			foreach (DataRow row in properties.Rows)
			{
				CRMProperty p = new CRMProperty(CRMPropertyScope.Custom);
				p.Key = (string)row["key"];
				p.DisplayName = Convert.ToString(row["displayName"]);
				p.Description = Convert.ToString(row["description"]);
				p.Datatype = Datatypes[(string)row["datatype"]];
				p._isMandatory = Convert.ToBoolean(row["isMandatory"]);
				p.IsEnumeration = Convert.ToBoolean(row["isEnumeration"]);
				// A NULL column leaves the default empty.
				if (row["defaultValue"] != DBNull.Value)
					p.DefaultValue = CRMValue.CreateInstance(p.Datatype, row["defaultValue"]);
				// DataTable.Select filters the preloaded rows in memory, one pass per property.
				foreach (DataRow f in facets.Select("pid = " + row["id"]))
				{
					// The stored text is converted by the datatype's applicable facet of that key.
					CRMApplicableFacet facet = p.Datatype.Facets[(string)f["facet"]];
					p.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(facet.Facet, facet.CreateValue(f["value"]), false));
				}
				foreach (DataRow v in values.Select("pid = " + row["id"]))
					p.EnumerationRange.Add(CRMValue.CreateInstance(p.Datatype, v["value"]));
				c.Add(p);
			}
			return c;
		}

		public CRMProperty FindProperty(string key)
		{
			// The key column is unique, so the loaded collection holds at most this one property.
			return LoadProperties("WHERE p.[key] = " + Literal(key))[key];
		}

		public CRMPropertyCollection FindProperties(string type)
		{
			// LOWER on both sides makes the type name match case-insensitive.
			return LoadProperties("INNER JOIN msbasepropertytypes t ON t.pid = p.id WHERE LOWER(t.type) = LOWER(" + Literal(type) + ")");
		}

		public CRMProperty CreatePropertyDefinition()
		{
			return new CRMProperty(CRMPropertyScope.Custom);
		}

		private static string FindPropertyID(string key)
		{
			DataTable t = Database.ExecuteQuery("SELECT id FROM msbaseproperties WHERE [key] = " + Literal(key), "properties").Tables[0];
			// Returns the identity as text, or null when no row has the key.
			return t.Rows.Count == 0 ? null : Convert.ToString(t.Rows[0]["id"]);
		}

		/// <summary>
		/// Stores the definition (a new one or a changed one of the same key) and assigns it to the given types
		/// </summary>
		public void CreateProperty(CRMProperty definition, string[] assignments)
		{
			// Throws before any SQL runs if the key or datatype is missing.
			definition.EndEdit();
			// Slots 0 to 6 are column values as SQL text (flags as 1 or 0); slot 7 is filled with
			// the id only on update.
			object[] values = new object[] {Literal(definition.Key), Literal(definition.DisplayName), Literal(definition.Description),
				Literal(definition.Datatype.Key), definition.IsMandatory ? 1 : 0, definition.IsEnumeration ? 1 : 0,
				definition.HasDefault ? Literal(definition.DefaultValue.ToCRMString()) : "NULL", null};

			StringBuilder sql = new StringBuilder();
			string pid = FindPropertyID(definition.Key);
			if (pid == null)
			{
				// The insert runs on its own so the identity can be read back by key before the
				// dependent rows are written.
				Database.ExecuteNonQuery(String.Format("INSERT INTO msbaseproperties ([key], displayName, description, datatype, isMandatory, isEnumeration, defaultValue) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6})", values));
				pid = FindPropertyID(definition.Key);
			}
			else
			{
				// The update keeps the key and matches on id through slot 7.
				values[7] = pid;
				sql.AppendFormat("UPDATE msbaseproperties SET displayName = {1}, description = {2}, datatype = {3}, isMandatory = {4}, isEnumeration = {5}, defaultValue = {6} WHERE id = {7};\n", values);
			}

			// Facets, enumeration values and type assignments are replaced wholesale, so a type
			// left out of assignments loses the property.
			sql.AppendFormat("DELETE FROM msbasepropertyfacets WHERE pid = {0};\n", pid);
			sql.AppendFormat("DELETE FROM {0} WHERE pid = {1};\n", WELLKNOWNVALUES, pid);
			sql.AppendFormat("DELETE FROM msbasepropertytypes WHERE pid = {0};\n", pid);
			foreach (CRMAppliedFacet facet in definition.AppliedFacets)
				sql.AppendFormat("INSERT INTO msbasepropertyfacets (pid, facet, value) VALUES ({0}, {1}, {2});\n", pid, Literal(facet.Facet.Key), Literal(facet.AppliedValue.ToCRMString()));
			// Position is the zero-based index, e.g. three values get 0, 1 and 2, which
			// LoadProperties reads back in order.
			for (int i = 0; i < definition.EnumerationRange.Count; i++)
				sql.AppendFormat("INSERT INTO {0} (pid, position, value) VALUES ({1}, {2}, {3});\n", WELLKNOWNVALUES, pid, i, Literal(definition.EnumerationRange[i].ToCRMString()));
			foreach (string type in assignments)
				sql.AppendFormat("INSERT INTO msbasepropertytypes (pid, type) VALUES ({0}, {1});\n", pid, Literal(type));
			// All deletes and inserts go to the database as one batch.
			Database.ExecuteNonQuery(sql.ToString());
		}

		/// <summary>
		/// Deletes the definition; with updateInstances the values the records hold are deleted too
		/// </summary>
		public void DeleteProperty(string key, bool updateInstances)
		{
			// An unknown key returns without change; the loaded property supplies the datatype
			// whose values table is cleared.
			CRMProperty property = FindProperty(key);
			if (property == null)
				return;
			string pid = FindPropertyID(key);
			StringBuilder sql = new StringBuilder();
			sql.AppendFormat("DELETE FROM msbasepropertyfacets WHERE pid = {0};\n", pid);
			sql.AppendFormat("DELETE FROM {0} WHERE pid = {1};\n", WELLKNOWNVALUES, pid);
			sql.AppendFormat("DELETE FROM msbasepropertytypes WHERE pid = {0};\n", pid);
			// The values table is chosen by datatype and filtered by pid, so only this property's
			// stored values go, even in a shared table.
			if (updateInstances)
				sql.AppendFormat("DELETE FROM {0} WHERE pid = {1};\n", property.Datatype.DatatypeStorageInfo.ValuesTable, pid);
			// The definition row goes last, after every row that refers to its id.
			sql.AppendFormat("DELETE FROM msbaseproperties WHERE id = {0};\n", pid);
			Database.ExecuteNonQuery(sql.ToString());
		}
		#endregion
	}
}
