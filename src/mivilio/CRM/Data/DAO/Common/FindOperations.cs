/*
 * Builds and runs find queries for one table, selecting whole rows for LoadMode.Objects or only
 * the given return columns for LoadMode.UniqueIDs, and throwing for any other mode. The caller's
 * filter, ordering and parameters are added only when not null. The paged overload first counts
 * matching rows through the first return column, then clears the selection and reruns the same
 * filtered query for the requested window. Neither overload reads the user argument.
 */
using System;
using System.Data;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO.Common {
	/// <summary>
	/// This class is a helper for implementing the find operations
	/// </summary>
	internal sealed class FindOperations {
		#region FindOperations methods

		public static DataSet Find(ICRMUser user, FilterBase filter, OrderBy orderBy,
			Parameters parameters, LoadMode loadMode, 
			string tableName, string[] returnColumns, string resultName) {
			Query query=new Query();
			#region Return column selection
			switch(loadMode) {
				case LoadMode.Objects:
					query.Select.Add( new SelectTable(tableName) );
					break;
				case LoadMode.UniqueIDs:
					for( int i=0; i<returnColumns.Length; i++)
						query.Select.Add( new SelectColumn(tableName, returnColumns[i]) );
					break;
				default:
					throw new NotImplementedException("Loading mode not implemented");
			}
			#endregion
			if(filter!=null)
				query.Where.Add(filter);
			if(orderBy!=null)
				query.OrderBy=orderBy;
			if(parameters!=null)
				query.Parameters=parameters;

			return DAOManager.GetInstance().Database.ExecuteQuery(query, resultName);
		}

		public static DataSet Find(ICRMUser user, FilterBase filter, OrderBy orderBy,
			Parameters parameters, LoadMode loadMode, 
			string tableName, string[] returnColumns, string resultName,
			int startRecord, int maxRecordNr, out int virtualCount) {
			Query query=new Query();
			#region Return column selection
			if(filter!=null)
				query.Where.Add(filter);
			if(parameters!=null)
				query.Parameters=parameters;

			// The count runs before ordering is set and needs returnColumns to have at least one
			// element.
			query.Select.Add( new SelectColumn(AggregateFunc.Count, tableName, returnColumns[0]) );
			#endregion
			DataSet dataSet=DAOManager.GetInstance().Database.ExecuteQuery(query, tableName);
			if (dataSet==null || dataSet.Tables.Count!=1)
			{
				virtualCount=0;
				return null;
			}
			virtualCount=Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);
			// With a count of 25, startRecord 30 returns null while startRecord 20 goes on to the
			// second query.
			if (startRecord >= virtualCount)
				return null;
			
			// Clearing only the selection keeps the same filter and parameters, so the page comes
			// from the set that was counted.
			query.Select.Clear();
			if(orderBy!=null)
				query.OrderBy=orderBy;

			#region Return column selection
			switch(loadMode) {
				case LoadMode.Objects:
					query.Select.Add( new SelectTable(tableName) );
					break;
				case LoadMode.UniqueIDs:
					for( int i=0; i<returnColumns.Length; i++)
						query.Select.Add( new SelectColumn(tableName, returnColumns[i]) );
					break;
				default:
					throw new NotImplementedException("Loading mode not implemented");
			}
			#endregion

			return DAOManager.GetInstance().Database.ExecuteQuery(query, startRecord, maxRecordNr, resultName);
		}

		#endregion
	}
}
