namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// What a Find returns: whole rows (Objects) or only the DAO's return columns, the unique IDs (UniqueIDs).
	/// The other names are those the business objects pass; each of them loads the unique IDs,
	/// from which the business objects load themselves.
	/// </summary>
	public enum LoadMode
	{
		/// <summary>
		/// Only the return columns (the unique ID and what the DAO adds).
		/// </summary>
		UniqueIDs = 0,
		/// <summary>
		/// Every column of the DAO's table.
		/// </summary>
		Objects = 1,
		/// <summary>Same as UniqueIDs.</summary>
		UniqueIDOnly = UniqueIDs,
		/// <summary>Same as UniqueIDs.</summary>
		Minimal = UniqueIDs,
		/// <summary>Same as UniqueIDs.</summary>
		DataOnly = UniqueIDs,
		/// <summary>Same as UniqueIDs.</summary>
		PropertiesList = UniqueIDs,
		/// <summary>Same as UniqueIDs.</summary>
		Full = UniqueIDs,
		/// <summary>Same as UniqueIDs.</summary>
		FullLoad = UniqueIDs,
		/// <summary>Same as UniqueIDs.</summary>
		Quick = UniqueIDs,
		/// <summary>Same as UniqueIDs.</summary>
		SummaryInfo = UniqueIDs,
		/// <summary>Same as UniqueIDs.</summary>
		Active = UniqueIDs,
		/// <summary>Same as UniqueIDs.</summary>
		DataDefinition = UniqueIDs,
		/// <summary>Same as UniqueIDs.</summary>
		Normal = UniqueIDs
	}
}
