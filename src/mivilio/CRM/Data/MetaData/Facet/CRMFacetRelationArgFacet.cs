/*
 * A relation argument bound to one applicable facet. It accepts applied facets whose Facet equals
 * that facet's Facet, and returns their applied value.
 */
using System;
namespace mivilio.CRM.Data.MetaData.Facet
{
    internal sealed class CRMFacetRelationArgFacet : CRMFacetRelationArg
    {
        private CRMApplicableFacet applFacet = null;

        internal CRMFacetRelationArgFacet(CRMApplicableFacet applFacet)
        {
            if (applFacet == null)
                throw new ArgumentException();
            this.applFacet = applFacet;
        }

        public CRMApplicableFacet ApplicableFacet
        {
            get { return this.applFacet; }
        }

        public override bool IsInputConformant(object o)
        {
            // Inputs that are not a CRMAppliedFacet, including null, are rejected before the facet
            // comparison.
            return o != null && o is CRMAppliedFacet 
                && this.ApplicableFacet.Facet.Equals((o as CRMAppliedFacet).Facet);
        }

        public override CRMValue GetValue(object o)
        {
            // Callers should check IsInputConformant first, since a non-conforming input throws
            // here.
            if (!IsInputConformant(o))
                throw new ArgumentException();
            return (o as CRMAppliedFacet).AppliedValue;
        }

        public override bool RefersTo(object o)
        {
            if (o == null || !(o is CRMApplicableFacet))
                return false;
            // Matches by facet equality, not by reference, so a different applicable facet over an
            // equal facet also counts.
            return (o as CRMApplicableFacet).Facet.Equals(this.ApplicableFacet.Facet);
        }
    }
}
