/*
 * Maps a relation code to a shared comparer object whose IsValid compares two CRMValue operands
 * with CRMValue's own operators. Callers obtain a comparer from CreateInstance and then call
 * IsValid on it.
 */
namespace mivilio.CRM.Data.MetaData
{
    internal abstract class CRMRelationFunction
    {
        internal CRMRelationFunction()
        {
        }

        #region static methods
        public static CRMRelationFunction CreateInstance(string functionCode)
        {
            if (functionCode == null || functionCode.Length == 0)
                throw new System.ArgumentException("invalid functionCode");

            // IsInterned returns null for a string not in the intern pool, and null matches no
            // case, so it reaches the default and throws. A string equal to "<=" or ">=" returns
            // the interned literal and matches its case.
            switch (string.IsInterned(functionCode))
            {
                case "<=":
                    // Every call returns this same static instance; the comparer classes declare
                    // no fields.
                    return lessEqInst;

                case ">=":
                    return greaterEqInst;

                default:
                    throw new System.ArgumentException(string.Format("relation function '{0}' is not registered", functionCode));
            }

        }

        static CRMRelationFunctionLessEqualThan lessEqInst = new CRMRelationFunctionLessEqualThan();
        static CRMRelationFunctionGreaterEqualThan greaterEqInst = new CRMRelationFunctionGreaterEqualThan();
        #endregion
        public abstract bool IsValid(CRMValue leftArg, CRMValue rightArg);
    }

    internal class CRMRelationFunctionGreaterEqualThan : CRMRelationFunction
    {
        public override bool IsValid(CRMValue leftArg, CRMValue rightArg)
        {
            // A null on either side throws an ArgumentException with no message before the
            // operator runs.
            if (leftArg == null || rightArg == null)
                throw new System.ArgumentException();

            return leftArg >= rightArg;
        }
    }

    internal class CRMRelationFunctionLessEqualThan : CRMRelationFunction
    {
        public override bool IsValid(CRMValue leftArg, CRMValue rightArg)
        {
            if (leftArg == null || rightArg == null)
                throw new System.ArgumentException();

            return leftArg <= rightArg;
        }
    }
}
