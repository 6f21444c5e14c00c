namespace mivilio.CRM.Data.DAO.Common
{
	/// <summary>
	/// Describes the bo2bo table, which relates a master business object to its slave objects (activities, notes, attachments).
	/// </summary>
	internal sealed class Bo2BoDAO
	{
		/// <summary>
		/// Link table read and written by literal name strings in DataObject.
		/// </summary>
		internal const string Table = "bo2bo";
		internal class Columns
		{
			public const string MasterBOGUID = "masterBOGUID";
			public const string SlaveBOGUID = "slaveBOGUID";
		}
	}
}
