using System.Data;

using mivilio.CRM.Data.View;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// The database the DAOs run their queries on. Every call runs inside the thread transaction
	/// of TransactionManager.
	/// </summary>
	public interface IDatabase
	{
		/// <summary>
		/// Opens a new connection and begins a transaction on it.
		/// </summary>
		IDbTransaction CreateTransaction();

		/// <summary>
		/// Query and QueryUnion each get four overloads: with or without paging, and with or
		/// without a DataSet argument.
		/// </summary>
		DataSet ExecuteQuery(Query query, string resultTableName);
		DataSet ExecuteQuery(Query query, string resultTableName, DataSet data);
		DataSet ExecuteQuery(QueryUnion union, string resultTableName);
		DataSet ExecuteQuery(QueryUnion union, string resultTableName, DataSet data);
		/// <summary>
		/// Only these four paged overloads take startRecord and maxRecordNr. The rest take no
		/// record range.
		/// </summary>
		DataSet ExecuteQuery(Query query, int startRecord, int maxRecordNr, string resultTableName);
		DataSet ExecuteQuery(QueryUnion union, int startRecord, int maxRecordNr, string resultTableName);
		DataSet ExecuteQuery(Query query, int startRecord, int maxRecordNr, string resultTableName, DataSet data);
		DataSet ExecuteQuery(QueryUnion union, int startRecord, int maxRecordNr, string resultTableName, DataSet data);

		/// <summary>
		/// Runs an INSERT, UPDATE or DELETE.
		/// </summary>
		void ExecuteNonQuery(NonQuery query);
	}
}
