/*
 * Loads and saves per-record custom property values in SQL Server, where each property's datatype
 * names the values table that holds it. Reading looks up the type's property definitions through
 * CRMMetaDataManager, queries each distinct values table joined to msbaseproperties, and returns a
 * two-column "customProperties" table of key and CRMValue. Create and update take that same table
 * shape from a DataSet and generate a T-SQL batch. The batch resolves each property's id into @pid
 * and writes the value, after a header that declares @uniqueid with the instance id. Deletion
 * resolves an object id through a caller-named table and clears every values table of the type for
 * it.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Specialized;

using mivilio.CRM.Security;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.MetaData.Collections;

namespace mivilio.CRM.Data.DAO.MSSQL
{
	internal sealed class CustomProperties : ICustomProperties
	{
		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted T-SQL literal, e.g.
		/// O'Neil becomes O''Neil; null stays null, which String.Format renders as empty text.
		/// </summary>
		static string EscapeSqlLiteral(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Shared table shape for reading and writing: column 0 is the property key, column 1 a
		/// CRMValue; the write batches read row[0] and row[1] by position, so the column order
		/// matters.
		/// </summary>
		static DataTable PrepareCustomPropertiesTable()
		{
			DataTable dt = new DataTable("customProperties");
			dt.Columns.Add("propertyKey", typeof(string));
			dt.Columns.Add("propertyValue", typeof(mivilio.CRM.Data.MetaData.CRMValue));
			return dt;
		}

		/// <summary>
		/// Throws on a null or empty type and returns an empty table when the type has no
		/// properties; each kept value is wrapped by CRMValue.CreateInstance with its property's
		/// datatype.
		/// </summary>
		static DataTable ReadCustomProperties(ICRMUser user, string type, string uniqueID)
		{
			if (type == null || type.Length == 0)
				throw new ArgumentException("Invalid type specification!");
			
			DataTable customProperties = PrepareCustomPropertiesTable();

			CRMMetaDataManager metaData = new CRMMetaDataManager(user);
			CRMPropertyCollection properties = metaData.FindProperties(type);
			if (properties.Count > 0)
			{
				// Several properties can share a values table, so collecting distinct names
				// queries each table once, e.g. three properties stored in two tables give two
				// queries.
				StringCollection valueTables = new StringCollection();
				foreach (CRMProperty p in properties)
					if (!valueTables.Contains(p.Datatype.DatatypeStorageInfo.ValuesTable))
						valueTables.Add(p.Datatype.DatatypeStorageInfo.ValuesTable);
				string query;
				string tmp;
				DataSet data;
        foreach (string dt in valueTables)
        {
          // Only uniqueID is escaped; the values table name comes from the property metadata and
          // is inserted as it stands.
          query = String.Format("SELECT p.[key] AS propertyKey, v.value AS propertyValue, oid FROM msbaseproperties p INNER JOIN {0} v ON p.[id] = v.[pid] WHERE uniqueID = '{1}'",
                                dt, EscapeSqlLiteral(uniqueID));
          data = Database.ExecuteQuery(query, "ResultTable");
          if (data.Tables[0].Rows.Count > 0)
          {
            foreach (DataRow dr in data.Tables[0].Rows)
            {
              tmp = dr["propertyKey"] as string;
              // Rows whose key is null, empty or not among this type's properties are dropped;
              // properties[tmp] returns null for a key the type does not define.
              if (tmp != null && tmp.Length > 0 && properties[tmp] != null)
                customProperties.Rows.Add(new object[] { tmp, CRMValue.CreateInstance(properties[tmp].Datatype, dr["propertyValue"]) });
            }
          }
        }//dt
      }//p.count>0
      return customProperties;
    }

    static void DeleteCustomProperties(ICRMUser user, string type, string uniqueIDTableKey, string table, string uniqueIDColumn, string instUniqueID)
    {
      if (type == null || type.Length == 0)
        throw new ArgumentException("invalid type specification");

      CRMMetaDataManager cmm = new CRMMetaDataManager(user);
      CRMPropertyCollection customProperties = cmm.FindProperties(type);

      StringBuilder query = new StringBuilder();
      if (customProperties.Count > 0)
      {
        query.Append("declare @oid int\n");
        // Table and column names are inserted verbatim and only the instance id is escaped; if no
        // row matches, @oid stays NULL and the deletes match nothing.
        query.AppendFormat("select @oid = {0} from {1} where {2} = '{3}'\n", uniqueIDTableKey, table, uniqueIDColumn, EscapeSqlLiteral(instUniqueID));

        StringCollection valueTables = new StringCollection();
        foreach (CRMProperty p in customProperties)
          if (!valueTables.Contains(p.Datatype.DatatypeStorageInfo.ValuesTable))
            valueTables.Add(p.Datatype.DatatypeStorageInfo.ValuesTable);

        foreach (string dt in valueTables)
          query.AppendFormat("delete {0} where oid = @oid\n", dt);
      }

      if (customProperties.Count > 0)
        Database.ExecuteNonQuery(query.ToString());
    }

    static string GenerateCustomPropertiesUpdateBatch(CRMPropertyCollection pc, DataTable customProperties, string uniqueidSqlVar)
    {
      if (pc == null || pc.Count == 0 || customProperties == null)
        return String.Empty;
      if (customProperties.Rows.Count == 0)
        return String.Empty;
      StringBuilder query = new StringBuilder();
      // @pid is declared once and reassigned by each property's SELECT; the IF guard skips the
      // write while @pid is NULL.
      query.Append("DECLARE @pid int\n");
      string propertyKey;
      CRMProperty property;
      CRMValue propertyValue;
      string tmp;
      foreach (DataRow row in customProperties.Rows)
      {
        propertyKey = row[0] as string;
        if (propertyKey != null && propertyKey.Length > 0)
        {
          property = pc[propertyKey];
          if (property != null)
          {
            propertyValue = row[1] as CRMValue;
            // A missing CRMValue becomes SQL NULL; otherwise the text from ToSQL is placed in the
            // statement as it stands.
            tmp = propertyValue == null ? "NULL" : propertyValue.ToSQL();
            query.AppendFormat("SELECT @pid = [id] FROM [msbaseproperties] WHERE [key] = '{0}'\n", EscapeSqlLiteral(property.Key));
            query.Append("IF(@pid IS NOT null)\nBEGIN\n");
            query.AppendFormat("IF EXISTS (SELECT * FROM {0} WHERE uniqueID = {1} AND pid = @pid)\n",
                               property.Datatype.DatatypeStorageInfo.ValuesTable, uniqueidSqlVar);
            query.AppendFormat("UPDATE {0} SET [value] = {1} WHERE pid = @pid AND uniqueID = {2}\n",
                               property.Datatype.DatatypeStorageInfo.ValuesTable,
                               tmp, uniqueidSqlVar);
            query.Append("ELSE\n");
            query.AppendFormat("INSERT INTO {0} (pid, uniqueID, [value]) VALUES (@pid, {1}, {2})\n",
                               property.Datatype.DatatypeStorageInfo.ValuesTable,
                               uniqueidSqlVar, tmp);
            query.Append("END\n");
          }
        }
      }//foreach
      return query.ToString();
    }

    static void UpdateCustomProperties(ICRMUser user, DataSet data, string type, string table,
                                       string uniqueIDColumn, string instUniqueID)
    {
      //parameter validation
      if (data == null)
        return;
      if (type == null || type.Length == 0)
        throw new ArgumentException("Invalid type sepcification!");
      CRMMetaDataManager cmm = new CRMMetaDataManager(user);
      DataTable customProperties = data.Tables["customProperties"];
      if (customProperties == null)
        return;
      

      // An empty batch means no row matched a property, so no database call is made.
      string query = GenerateCustomPropertiesUpdateBatch(cmm.FindProperties(type), customProperties, "@uniqueid");
      if (query.Length == 0)
        return;
      //build the final query
      StringBuilder batch = new StringBuilder();
      
      //common uniqueid declare
      batch.Append("DECLARE @uniqueid [nvarchar] (50)\n");
      // The N prefix makes the instance id an nvarchar literal, matching the declared variable.
      batch.AppendFormat("SET @uniqueid = N'{0}'\n", EscapeSqlLiteral(instUniqueID));
      //use the shared query
      batch.Append(query);

      //execute it
      Database.ExecuteNonQuery(batch.ToString());
    }

    /// <summary>
    /// Same flow as the update path, but it uses the insert generator with mandatory checks off and
    /// delete-before-insert on.
    /// </summary>
    static void CreateCustomProperties(ICRMUser user, DataSet data, string type, string table,
                                       string uniqueIDColumn, string instUniqueID)
    {
      //parameter validation
      if (data == null)
        return;
      if (type == null || type.Length == 0)
        throw new ArgumentException("Invalid type specification!");
      CRMMetaDataManager cmm = new CRMMetaDataManager(user);
      DataTable customProperties = data.Tables["customProperties"];
      if (customProperties == null)
        return;

      string query = GenerateCustomPropertiesInsertBatch(cmm.FindProperties(type), customProperties, "@uniqueid", false, true);
      if (query.Length > 0)
      {
      //build the final query
      StringBuilder batch = new StringBuilder();

      //common uniqueid declare
        batch.Append("DECLARE @uniqueid [nvarchar] (50)\n");
        batch.AppendFormat("SET @uniqueid = N'{0}'\n", EscapeSqlLiteral(instUniqueID));
      //use the shared query
      batch.Append(query);

      //execute it
      Database.ExecuteNonQuery(batch.ToString());
	}
    }

    /// <summary>
    /// Returns the first row whose propertyKey equals the key, using ordinal, case-sensitive
    /// comparison. Returns null for a null table or an empty key, and throws if the column is
    /// absent.
    /// </summary>
    static DataRow FindCustomPropertyRow(DataTable table, string propertyKey)
    {
      if (table == null || propertyKey == null || propertyKey.Length == 0)
        return null;
      DataColumn dc = table.Columns["propertyKey"];
      if (dc == null)
        throw new ArgumentException("Table doesn't contain propertyKey column!");
      string tmp;
      foreach (DataRow row in table.Rows)
      {
        tmp = row[dc] as string;
        if (tmp != null && tmp.Equals(propertyKey))
          return row;
      }
      return null;
    }

    /// <summary>
    /// Loops over the defined properties rather than the rows, so each property is written at most
    /// once (the first matching row wins) and unknown keys are ignored. With validate set, a
    /// mandatory property without a row throws before any SQL runs.
    /// </summary>
    static string GenerateCustomPropertiesInsertBatch(CRMPropertyCollection pc, DataTable customProperties, string uniqueidSqlVar, bool validate, bool prependWithDel)
    {
      if (pc == null || pc.Count == 0 || customProperties == null)
        return String.Empty;

      StringBuilder query = new StringBuilder();
      query.Append("DECLARE @pid int\n");
      bool atLeastSomethingIsBeeingDone = false;

      DataRow customDataRow;
      CRMValue propertyValue;
      string tmp;

      foreach (CRMProperty property in pc)
      {
        customDataRow = CustomProperties.FindCustomPropertyRow(customProperties, property.Key);

        //mandatory check
        if (validate)
          if (property.IsMandatory)
            if (customProperties == null || customDataRow == null)
              throw new ArgumentException(String.Format("Custom property {0} is mandatory but no value has been found!", property.Key));

        if (customDataRow != null)
        {
          propertyValue = customDataRow[1] as CRMValue;
          tmp = propertyValue == null ? "NULL" : propertyValue.ToSQL();
          query.AppendFormat("SELECT @pid = [id] FROM msbaseproperties WHERE [key] = '{0}'\n", EscapeSqlLiteral(property.Key));
          query.Append("IF(@pid IS NOT NULL)\nBEGIN\n");
          // Deleting first makes the insert replace any existing value for that pid and uniqueID.
          if (prependWithDel)
            query.AppendFormat("DELETE {0} WHERE pid = @pid AND uniqueID = {1}\n", property.Datatype.DatatypeStorageInfo.ValuesTable, uniqueidSqlVar);
          // The placeholders run {2} then {1}, so the column list pid, uniqueID, value receives
          // @pid, the uniqueid variable and the value text.
          query.AppendFormat(
            "INSERT INTO {0} (pid, uniqueID, [value]) VALUES (@pid, {2}, {1})\n",
            property.Datatype.DatatypeStorageInfo.ValuesTable, tmp, uniqueidSqlVar);
          query.Append("END\n");
          atLeastSomethingIsBeeingDone = true;
        }
      }
      // Returns empty when no property had a row, so the caller skips execution instead of sending
      // a batch that only declares @pid.
      if (!atLeastSomethingIsBeeingDone)
        return String.Empty;

      return query.ToString();
    }

    #region Custom properties support
    /// <summary>
    /// Each explicit interface member forwards unchanged to the static implementation of the same
    /// name.
    /// </summary>
    DataTable ICustomProperties.ReadCustomProperties(ICRMUser user, string type, string uniqueID)
    {
      return
        ReadCustomProperties(user, type, uniqueID);
    }

    void ICustomProperties.CreateCustomProperties(ICRMUser user, DataSet data, string type, string table, 
      string uniqueIDColumn, string instUniqueID)
    { CreateCustomProperties(user, data, type, table, uniqueIDColumn, instUniqueID); }

    void ICustomProperties.UpdateCustomProperties(ICRMUser user, DataSet data, string type, string table, 
      string uniqueIDColumn, string instUniqueID)
    { UpdateCustomProperties(user, data, type, table, uniqueIDColumn, instUniqueID); }

    void ICustomProperties.DeleteCustomProperties(ICRMUser user, string type, string uniqueIDTableKey, string table, 
      string uniqueIDColumn, string instUniqueID)
    { DeleteCustomProperties(user, type, uniqueIDTableKey, table, uniqueIDColumn, instUniqueID); }
    #endregion
  }
}
