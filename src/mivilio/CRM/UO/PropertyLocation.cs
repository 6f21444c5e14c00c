namespace mivilio.CRM.UO
{
	/// <summary>
	/// This class is part of mivilio.CRM.UO.  It is used for the sole purpose
	/// of passing an object by ref to various "IsPropertyUsed" type methods.
	/// </summary>
	public sealed class PropertyLocation
	{
		/// <summary>
		/// -1 in any field means that level holds no match.
		/// </summary>
		public int groupIndex = -1;
		public int columnIndex = -1;
		public int cellIndex = -1;
	}
}
