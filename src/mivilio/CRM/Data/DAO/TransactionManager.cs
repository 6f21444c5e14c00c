using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;

using mivilio.CRM.Data.DAO.Exceptions;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// The transaction every database call of a thread (of a web request, when there is one) runs in.
	/// Begin/Commit/Rollback nest: the outermost Begin opens the connection and the transaction, the
	/// outermost Commit commits it. A Rollback at any depth dooms the transaction: it is rolled back
	/// when the outermost level ends, and a Commit of that level then throws a DAOException.
	/// Commit or Rollback with no transaction open do nothing.
	/// </summary>
	public sealed class TransactionManager
	{
		#region Fields

		/// <summary>
		/// Key of the per-request state in HttpContext.Items.
		/// </summary>
		private const string CONTEXT_KEY = "mivilio.CRM.Data.DAO.TransactionManager";

		/// <summary>
		/// Each thread gets its own copy. Initialisers do not run per thread, so Current creates
		/// the object lazily.
		/// </summary>
		[ThreadStatic]
		private static ThreadTransaction _threadTransaction;

		#endregion

		#region Constructors

		private TransactionManager()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// The transaction state of the current web request or, outside a request, of the current thread.
		/// Keeping it per request means a level left open by mistake ends with its request.
		/// </summary>
		private static ThreadTransaction Current
		{
			get
			{
				HttpContext context = HttpContext.Current;
				if (context != null)
				{
					ThreadTransaction tt = context.Items[CONTEXT_KEY] as ThreadTransaction;
					if (tt == null)
						context.Items[CONTEXT_KEY] = tt = new ThreadTransaction();
					return tt;
				}

				if (_threadTransaction == null)
					_threadTransaction = new ThreadTransaction();
				return _threadTransaction;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Begins a (nested) thread transaction.
		/// </summary>
		public static void BeginThreadTransaction()
		{
			ThreadTransaction tt = Current;
			if (tt.Depth == 0)
			{
				// The connection is taken from the transaction so that every attached command
				// shares the connection the transaction began on.
				tt.Transaction = DAOManager.GetInstance().Database.CreateTransaction();
				tt.Connection = tt.Transaction.Connection;
				// The state object outlives a transaction, so the flag of the previous one must be
				// cleared.
				tt.Doomed = false;
			}
			tt.Depth++;
		}

		/// <summary>
		/// Ends a level; the outermost level commits, or rolls back and throws if a level rolled back.
		/// </summary>
		public static void CommitThreadTransaction()
		{
			ThreadTransaction tt = Current;
			if (tt.Depth == 0)
				return;

			tt.Depth--;
			if (tt.Depth > 0)
				return;

			if (tt.Doomed)
			{
				End(tt, false);
				throw new DAOException(new InvalidOperationException("The transaction was rolled back by an inner operation."));
			}
			End(tt, true);
		}

		/// <summary>
		/// Ends a level and dooms the transaction; the outermost level rolls it back.
		/// </summary>
		public static void RollbackThreadTransaction()
		{
			ThreadTransaction tt = Current;
			if (tt.Depth == 0)
				return;

			// Set before the depth check so an inner rollback is remembered until the outermost
			// Commit.
			tt.Doomed = true;
			tt.Depth--;
			if (tt.Depth == 0)
				End(tt, false);
		}

		/// <summary>
		/// Makes the command run on the connection and in the transaction of the current thread transaction.
		/// </summary>
		public static void AttachCommandToTransaction(SqlCommand command)
		{
			ThreadTransaction tt = Current;
			if (tt.Depth == 0)
				throw new InvalidOperationException("No thread transaction has begun.");

			// The casts require SqlClient objects; any other provider throws InvalidCastException.
			command.Connection = (SqlConnection)tt.Connection;
			command.Transaction = (SqlTransaction)tt.Transaction;
		}

		private static void End(ThreadTransaction tt, bool commit)
		{
			IDbTransaction transaction = tt.Transaction;
			IDbConnection connection = tt.Connection;
			// Cleared first so that even a Commit that throws leaves the state ready for the next
			// Begin.
			tt.Transaction = null;
			tt.Connection = null;
			try
			{
				if (commit)
					transaction.Commit();
				else if (transaction.Connection != null)	// still open on the server
					transaction.Rollback();
			}
			finally
			{
				// In finally so the connection is closed even when Commit or Rollback throws.
				connection.Close();
			}
		}

		#endregion

		/// <summary>
		/// Depth 0 means no transaction is open. Transaction and Connection are null then, once End
		/// has run.
		/// </summary>
		private class ThreadTransaction
		{
			public IDbTransaction Transaction;
			public IDbConnection Connection;
			public int Depth;
			public bool Doomed;
		}
	}
}
