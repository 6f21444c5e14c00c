namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// Defines a value in the 'SELECT' clause with an optional alias name.
	/// </summary>
	public class SelectValue : ISelectObject
	{
		string val;
		string alias;

		/// <summary>
		/// Initializes a new SelectValue object.
		/// </summary>
		public SelectValue(string selectValue, string alias)
		{
			// Neither the value nor the alias is validated, and both may be null.
			val = selectValue;
			this.alias = alias;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the value string.
		/// </summary>
		public string Value
		{
			get
			{
				return val;
			}
			set
			{
				val = value;
			}
		}

		/// <summary>
		/// Gets or sets the alias.
		/// </summary>
		public string Alias
		{
			get
			{
				return alias;
			}
			set
			{
				alias = value;
			}
		}

		#endregion
	}
}
