using System;

namespace mivilio.CRM.Data.MetaData.Facet
{
    // An applied facet that asks a text for at least the applied number of characters.
    internal class CRMAppliedFacetMinLength : CRMAppliedFacet
    {
        internal CRMAppliedFacetMinLength(CRMFacet facet, CRMValue restriction) : base (facet, restriction)
        {
        }

        public override bool IsValid(CRMValue value)
        {
            // Null passes even when the minimum is above 0; dates always count 23 characters.
            return value.IsNull() || value.ToCRMString().Length >= this.AppliedValue.ToInt32();
        }
    }
}
