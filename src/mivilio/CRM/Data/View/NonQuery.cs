namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// An INSERT, UPDATE or DELETE statement: set one of the table names, the column values and, for
	/// UPDATE and DELETE, the Where conditions.
	/// </summary>
	public sealed class NonQuery
	{
		/// <summary>
		/// Each table name stays null until set; the one that is set tells the kind of statement.
		/// </summary>
		string insert;
		string update;
		string delete;
		/// <summary>
		/// Values and Where are created here and have no setters, so they are never null and are
		/// filled in place.
		/// </summary>
		Values values = new Values();
		Filters where = new Filters();

		#region Properties

		/// <summary>
		/// Gets or sets the table to insert into.
		/// </summary>
		public string Insert
		{
			get { return this.insert; }
			set { this.insert = value; }
		}

		/// <summary>
		/// Gets or sets the table to update.
		/// </summary>
		public string Update
		{
			get { return this.update; }
			set { this.update = value; }
		}

		/// <summary>
		/// Gets or sets the table to delete from.
		/// </summary>
		public string Delete
		{
			get { return this.delete; }
			set { this.delete = value; }
		}

		/// <summary>
		/// The column values of an INSERT or UPDATE.
		/// </summary>
		public Values Values
		{
			get { return this.values; }
		}

		/// <summary>
		/// The conditions of an UPDATE or DELETE.
		/// </summary>
		public Filters Where
		{
			get { return this.where; }
		}

		#endregion
	}
}
