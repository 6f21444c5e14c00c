using System;

namespace mivilio.CRM.UO
{
	/// <summary>
	/// Empty placeholder item of a layout column.
	/// </summary>
	[Serializable] 
	public class LayoutEmpty:ColumnItem
	{
		/// <summary>
		/// Adds nothing to ColumnItem; it only occupies a position in a column.
		/// </summary>
		public LayoutEmpty()
		{
		}
	}
}
