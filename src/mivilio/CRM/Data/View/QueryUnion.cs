using System;
using System.Collections;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// Defines a union between 2 queries, applying the union All or union Distinct operator.
	/// </summary>
	public class QueryUnion : ICollection
	{
		/// <summary>
		/// Queries are kept in insertion order, and the same Query instance may be added more than
		/// once.
		/// </summary>
		ArrayList queries;
		UnionType	unionType;

		/// <summary>
		/// Creates the QueryUnion object.
		/// </summary>
		public QueryUnion()
		{
			queries = new ArrayList();
			// Stays Distinct unless the UnionType property is set to All.
			unionType = UnionType.Distinct;		// the default unionType
		}


		#region Properties

		/// <summary>
		/// Gets or sets the union type.
		/// The UnionType can be Distinct (the default value), or All.
		/// </summary>
		public UnionType UnionType
		{
			get
			{
				return this.unionType;
			}
			set
			{
				this.unionType = value;
			}
		}

		#endregion

		#region Methods to add and delete queries

		/// <summary>
		/// Adds a query to the union.
		/// </summary>
		/// <param name="query">The Query object to add.</param>
		public int Add(Query query)
		{
			// first check for a valid object
			if (query == null)
				throw new ArgumentNullException("query");

			// Returns the zero-based position of the new query, which is the index used by this[]
			// and Remove.
			return this.queries.Add(query);
		}

		/// <summary>
		/// Removes a query by its index.
		/// </summary>
		/// <param name="index">The index of the query.</param>
		public void Remove(int index)
		{
			// An out-of-range index throws from the indexer before anything is removed.
			this.queries.Remove(this.queries[index]);
		}

		/// <summary>
		/// Removes all queries.
		/// </summary>
		public void Clear()
		{
			this.queries.Clear();
		}

		/// <summary>
		/// Gets a Query by its index.
		/// </summary>
		public Query this[int index]
		{
			get
			{
				// The cast always succeeds because Add is the only way in and it accepts only
				// Query objects.
				return (Query)this.queries[index];
			}
		}
		#endregion

		#region ICollection Members

		/// <summary>
		/// ICollection method.
		/// </summary>
		bool System.Collections.ICollection.IsSynchronized
		{
			get
			{
				return queries.IsSynchronized;
			}
		}

		/// <summary>
		/// The number of queries defined.
		/// </summary>
		public int Count
		{
			get
			{
				return queries.Count;
			}
		}

		void System.Collections.ICollection.CopyTo(Array array, int index)
		{
			queries.CopyTo(array, index);
		}

		object System.Collections.ICollection.SyncRoot
		{
			get
			{
				return queries.SyncRoot;
			}
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			// Items come out as object in insertion order, so callers must cast to Query.
			return (System.Collections.IEnumerator)queries.GetEnumerator();
		}
		#endregion
	}
}
