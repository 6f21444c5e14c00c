/*
 * Typed list of MethodInfo objects over CollectionBase, which WebServiceData uses to hold a
 * service's web methods; each member casts to or from MethodInfo and forwards to the inner list.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Telerik.WebControls
{
    internal class MethodInfoCollection : CollectionBase
	{
        public MethodInfoCollection()
            : base(){}

        #region Properties

        public MethodInfo this[int index]
        {
            // The cast throws if a non-MethodInfo item was stored through the untyped IList.
            get { return ( (MethodInfo)List[index] ); }
            set { List[index] = value; }
        }
        #endregion

        #region Methods
        public int Add(MethodInfo methodData)
        {
            return (List.Add(methodData));
        }

        public int IndexOf(MethodInfo methodData)
        {
            return (List.IndexOf(methodData));
        }

        public void Insert(int index, MethodInfo methodData)
        {
            List.Insert(index, methodData);
        }

        public void Remove(MethodInfo methodData)
        {
            List.Remove(methodData);
        }

        public bool Contains(MethodInfo methodData)
        {
            return (List.Contains(methodData));
        }
        #endregion
    }
}
