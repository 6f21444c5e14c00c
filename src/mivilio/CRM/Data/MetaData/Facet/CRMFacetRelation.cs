/*
 * Joins two relation arguments with a function built from a code, and checks whether a pair of
 * applied facets satisfies it. IsInputConformant tells whether a facet fits exactly one side.
 * IsValid tests a pair and accepts the two facets in either order. RefersTo reports whether either
 * side concerns a given applicable facet.
 */
using System;

namespace mivilio.CRM.Data.MetaData.Facet
{
    internal sealed class CRMFacetRelation : ICloneable
    {
        private readonly CRMRelationFunction func = null;
        private readonly CRMFacetRelationArg left  = null;
        private readonly CRMFacetRelationArg right = null;

        internal CRMFacetRelation(string functionCode, CRMFacetRelationArg left, CRMFacetRelationArg right)
        {
            if (functionCode == null || functionCode.Length == 0)
                throw new ArgumentException("invalid function code");
            if (left == null)
                throw new ArgumentException("invalid left arg");
            if (right == null)
                throw new ArgumentException("invalid right arg");
            this.func = CRMRelationFunction.CreateInstance(functionCode);
            this.left = left;
            this.right = right;
        }

        public CRMFacetRelationArg Left
        {
            get { return this.left; }
        }

        public CRMFacetRelationArg Right
        {
            get { return this.right; }
        }

        private CRMRelationFunction Function
        {
            get { return this.func; }
        }

        /// <summary>
        /// whether input can be applied to this relation or not
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public bool IsInputConformant(CRMAppliedFacet f)
        {
            if (f == null)
                return false;
            bool lhsOk = this.Left.IsInputConformant(f);
            bool rhsOk = this.Right.IsInputConformant(f);
            // True only when exactly one side accepts f. A facet that fits both sides or neither
            // is treated as not applicable.
            return 
                ((lhsOk && !rhsOk) || (!lhsOk && rhsOk));
        }

        public bool IsValid(CRMAppliedFacet l, CRMAppliedFacet r)
        {
            // The same instance can never fill both sides of a relation.
            if (object.ReferenceEquals(l, r))
                return false;
            if (this.Left.IsInputConformant(l) && this.Right.IsInputConformant(r))
            {
                return this.Function.IsValid(this.Left.GetValue(l), this.Right.GetValue(r));
            }
            else if (this.Right.IsInputConformant(l) && this.Left.IsInputConformant(r))
            {
                return this.Function.IsValid(this.Left.GetValue(r), this.Right.GetValue(l));
            }
            return false;
        }

        public bool RefersTo(CRMApplicableFacet f)
        {
            if (f == null)
                return false;
            return
                this.Left.RefersTo(f) || this.Right.RefersTo(f);
        }

        public object Clone() { return this.Copy(); }
        public CRMFacetRelation Copy() { return CRMFacetRelation.Copy(this); }
        public static CRMFacetRelation Copy(CRMFacetRelation f)
        {
            // Shallow copy: the function and both arguments are shared with the original.
            return f.MemberwiseClone() as CRMFacetRelation;
        }
    }
}
