/*
 * Bit flags naming the comparison operators a filter may offer, combinable as sets.
 */
using System;

namespace mivilio.CRM.Web.utils
{
	[Flags]
	public enum FilterOperators
	{
		None = 0,
		StartsWith = 1,
		Equal = 2,
		NotEqual = 4,
		GreaterThan = 8,
		LessThan = 16,
		GreateOrEqual = 32,
		LessOrEqual = 64,
		Contains = 128,
		All = 255,
		/// <summary>
		/// Compact is 126, every bit from Equal (2) to LessOrEqual (64), which leaves out
		/// StartsWith and Contains; Simple is 6, Equal plus NotEqual; All is 255, all eight bits.
		/// </summary>
		Compact = 126,
		Simple = 6
	}
}
