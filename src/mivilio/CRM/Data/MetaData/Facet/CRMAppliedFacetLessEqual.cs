using System;

namespace mivilio.CRM.Data.MetaData.Facet
{
    // An applied facet that asks a value to be less than or equal to the applied one (maxValue, maxRange).
    internal class CRMAppliedFacetLessEqual : CRMAppliedFacet
    {
        internal CRMAppliedFacetLessEqual(CRMFacet facet, CRMValue restriction) : base (facet, restriction)
        {
        }

        public override bool IsValid(CRMValue value)
        {
            // Null passes; the applied value is converted to the checked value's type before
            // comparing.
            return value.IsNull() || value <= this.AppliedValue;
        }
    }
}
