/*
 * Keeps report IDs and names as parallel arrays. Each Report is built only when its index is first
 * read, then cached in the base class's member list. Names come straight from the array, so
 * reading a name never builds a Report.
 */
using System;
using System.Collections;
using System.Data;
using mivilio.CRM.Data.Collections;

namespace mivilio.CRM.Data.View.Collections
{
    /// <summary>
    /// The reports (views) a user may choose, with their names loaded up front.
    /// </summary>
    public class ReportsCollection: BaseCollection
    {
        private string[] _names = null;

        internal ReportsCollection(mivilio.CRM.Security.ICRMUser user, string[] uniqueIDs, string[] names)
            : base(user, new ArrayList(uniqueIDs))
        {
            _names = names;
        }

        public string GetName(int index)
        {
            // The index must follow the ID order given to the constructor, and this method does no
            // range check of its own.
            return _names[index];
        }

        public override object Current
        {
            get {return this[_position];}
        }

        public Report this[int index]
        {
            get
            {
                if (index < 0 || index >= _members.Count) throw new Exception("Invalid index value!");
                // A null slot means this report has not been built yet, so later reads return the
                // same cached object.
                if (_members[index] == null) _members[index] = new Report(_user, (string)_UIDs[index]);
                return (Report)_members[index];
            }
        }
    }
}
