/*
 * Abstract side of a facet relation that tests, reads and matches inputs given as plain objects.
 * Its internal constructor limits subclasses to this assembly.
 */
namespace mivilio.CRM.Data.MetaData.Facet
{
    internal abstract class CRMFacetRelationArg
    {
        public abstract bool IsInputConformant(object o);
        public abstract CRMValue GetValue(object o);
        public abstract bool RefersTo(object o);

        internal CRMFacetRelationArg()
        {
        }
    }
}
