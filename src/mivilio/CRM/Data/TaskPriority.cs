namespace mivilio.CRM.Data
{
	/// <summary>
	/// Summary description for TaskPriority.
	/// </summary>
	public enum TaskPriority
	{
		/// <summary>
		/// Listed first, so Low is 0 and the default; reordering changes stored numbers.
		/// </summary>
		Low,
		Normal,
		High
	}
}
