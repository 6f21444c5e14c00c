using System;

namespace mivilio.CRM.Data.MetaData.Facet
{
    // An applied facet that asks a value to be greater than or equal to the applied one (minValue, minRange).
    internal class CRMAppliedFacetGreaterEqual : CRMAppliedFacet
    {
        internal CRMAppliedFacetGreaterEqual(CRMFacet facet, CRMValue restriction) : base (facet, restriction)
        {
        }

        public override bool IsValid(CRMValue value)
        {
            // Null passes; the applied value is converted to the checked value's type before
            // comparing.
            return value.IsNull() || value >= this.AppliedValue;
        }
    }
}
