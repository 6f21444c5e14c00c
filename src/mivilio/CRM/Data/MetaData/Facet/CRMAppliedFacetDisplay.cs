using System;

namespace mivilio.CRM.Data.MetaData.Facet
{
    // An applied facet that tells how a value is shown or entered (isEmail, isPhone, isUrl, isPercent,
    // isCurrency, scale, precision); it restricts no value.
    internal class CRMAppliedFacetDisplay : CRMAppliedFacet
    {
        internal CRMAppliedFacetDisplay(CRMFacet facet, CRMValue restriction) : base (facet, restriction)
        {
        }

        public override bool IsValid(CRMValue value)
        {
            // Display facets accept every value, null included.
            return true;
        }
    }
}
