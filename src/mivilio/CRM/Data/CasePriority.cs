namespace mivilio.CRM.Data
{
	/// <summary>
	/// Summary description for CasePriority.
	/// </summary>
	public enum CasePriority
	{
		/// <summary>
		/// Listed first, so Low is 0 and the default; reordering changes stored numbers.
		/// </summary>
		Low,
		Normal,
		High
	}
}
