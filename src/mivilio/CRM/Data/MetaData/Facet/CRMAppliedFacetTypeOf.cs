using System;

namespace mivilio.CRM.Data.MetaData.Facet
{
    // An applied facet that restricts a value to a type given by its full name.
    internal class CRMAppliedFacetTypeOf : CRMAppliedFacet
    {
        /// <summary>
        /// Initializes an instance of typeOf facet.
        /// </summary>
        /// <param name="facet">CRMFacet Instance of a CRMFacets.typeOf.</param>
        /// <param name="restriction">Type full name encoded as CRMString value.</param>
        internal CRMAppliedFacetTypeOf(CRMFacet facet, CRMValue restriction, bool checkType) : base (facet, restriction)
        {
            // When checkType is false the restriction is stored unchecked, so a name that resolves
            // to no type is only caught on the checked path.
            if (checkType)
            {
                if (restriction == null)
                    throw new ArgumentException("invalid type");
                string typeName = string.Empty;
                // Any failure to read the restriction as text is reported as the same
                // ArgumentException as a null restriction.
                try
                {
                    typeName = restriction.ToCRMString();
                }
                catch (Exception)
                {
                    throw new ArgumentException("invalid type");
                }
                if (typeName == null || typeName.Length == 0)
                    throw new ArgumentException("invalid type");
                // The lookup ignores case and returns null instead of throwing, so an unknown name
                // ends in the "not found" exception below.
                Type f = Type.GetType(typeName, false, true);
                if (f == null)
                    throw new ArgumentException("typeOf's type not found");
            }
        }
        public override bool IsValid(CRMValue value)
        {
            try
            {
                string currType = value.ToCRMString();
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }
    }
}
