using System;

namespace mivilio.CRM.Data.MetaData.Facet
{
    // An applied facet that allows a text at most the applied number of characters.
    internal class CRMAppliedFacetMaxLength : CRMAppliedFacet
    {
        internal CRMAppliedFacetMaxLength(CRMFacet facet, CRMValue restriction) : base (facet, restriction)
        {
        }

        public override bool IsValid(CRMValue value)
        {
            // Counts the invariant text, e.g. decimal 12.50 gives "12.50", which is 5 characters.
            return value.IsNull() || value.ToCRMString().Length <= this.AppliedValue.ToInt32();
        }
    }
}
