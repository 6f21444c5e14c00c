using System;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Display of case values (the case view).
	/// </summary>
	public partial class UIHelpers
	{
		#region Cases
		/// <summary>
		/// The name shown for a case priority: priorities are stored by their name (metaCasePriorities).
		/// </summary>
		public static string GetCasePriorityName(string priority)
		{
			return priority;
		}
		#endregion
	}
}
