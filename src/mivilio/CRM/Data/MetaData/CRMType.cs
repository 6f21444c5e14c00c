namespace mivilio.CRM.Data.MetaData
{
	/// <summary>
	/// A business object type that carries metadata (static and custom properties)
	/// </summary>
	public sealed class CRMType
	{
		/// <summary>
		/// Holds the key as given; the constructor does not check it for null or empty.
		/// </summary>
		private string _key = string.Empty;

		/// <summary>
		/// Only code in this assembly creates types.
		/// </summary>
		internal CRMType(string key)
		{
			_key = key;
		}

		/// <summary>
		/// The name of the business object class (e.g. Account)
		/// </summary>
		public string Key
		{
			get { return _key; }
		}
	}
}
