using System;
using System.Text.RegularExpressions;

namespace mivilio.CRM.Data.MetaData.Facet
{
    // An applied facet that asks a text to match the applied regular expression.
    internal class CRMAppliedFacetContent : CRMAppliedFacet
    {
        internal CRMAppliedFacetContent(CRMFacet facet, CRMValue restriction) : base (facet, restriction)
        {
        }

        public override bool IsValid(CRMValue value)
        {
            // Null passes. Regex.IsMatch finds a match anywhere, so a pattern must use ^ and $ to
            // cover the whole text.
            return value.IsNull() || Regex.IsMatch(value.ToCRMString(), this.AppliedValue.ToCRMString());
        }
    }
}
