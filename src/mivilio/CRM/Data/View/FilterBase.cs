using System;
using System.Xml.Serialization;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// The base of a query condition: a single Filter or a group of them (Filters).
	/// </summary>
	[Serializable]
	public abstract class FilterBase
	{
		Operator op;

		/// <summary>
		/// Creates the filter with its operator.
		/// </summary>
		protected FilterBase(Operator op)
		{
			// The meaning of the operator depends on the subclass. Nothing here checks that a
			// comparison or And/Or suits it.
			this.op = op;
		}

		/// <summary>
		/// Gets or sets the operator: the comparison of a Filter, or And / Or between the members of Filters.
		/// </summary>
		[XmlAttribute("operator")]
		public Operator Operator
		{
			get { return this.op; }
			set { this.op = value; }
		}
	}
}
