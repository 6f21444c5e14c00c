/*
 * Holds one datatype's metadata: its key, base type key, an English and a German name, its
 * applicable facets, facet relations, storage details and code. Internal constructors set the key
 * and collections, and the internal setters fill in the rest afterwards. The facet collection is
 * made read-only at construction, and the relation collection is made read-only when it is set or
 * lazily created. Equality and hashing go by key alone. Copies share the collections and storage
 * info but get their own name array. CRMDatatypeStorage keeps the table names and storage type,
 * and checks them once when it is constructed.
 */
namespace mivilio.CRM.Data.MetaData.Datatype
{
    using System;
    using System.Globalization;
    using System.Threading;
    using mivilio.CRM.Data.MetaData.Collections;

    /// <summary>
    /// This type represents a datatype with its applicable facets.
    /// </summary>
    public sealed class CRMDatatype : ICloneable
    {
        private string key = string.Empty;
        private string baseType = string.Empty;
        /// <summary>
        /// Two slots indexed by the numeric value of I18N; the getter and setter accept only
        /// English and German and throw ArgumentException for any other language.
        /// </summary>
        private string[] langDepNames = new string[2];
        private CRMApplicableFacetCollection applFacets = null;
        private CRMFacetRelationCollection facetRelations = null;
        private CRMDatatypeStorage _storageInfo = null;
        /// <summary>
        /// Stays Unknown until InternalSetCode is called.
        /// </summary>
        private DatatypeCodes _code = DatatypeCodes.Unknown;

        private CRMDatatype()
        {
        }

        internal CRMDatatype(string key)
            : this(key, new CRMApplicableFacetCollection(), new CRMFacetRelationCollection())
        {
        }

        internal CRMDatatype(string key, CRMApplicableFacetCollection applFacets)
            : this(key, applFacets, new CRMFacetRelationCollection())
        {
        }

        internal CRMDatatype(string key, CRMApplicableFacetCollection applFacets, CRMFacetRelationCollection relations)
        {
            // An empty key is rejected with ArgumentException; a null key fails earlier, on the
            // Length access itself.
            if (key.Length == 0) throw new ArgumentException();
            if (applFacets == null || relations == null) throw new ArgumentException();

            this.key = key;
            this.applFacets = applFacets;
            this.facetRelations = relations;
            // The caller's collection object is marked read-only here, so any other holder of the
            // same collection sees it read-only too. The relations passed in are not marked here;
            // that happens only through InternalSetRelationCollection or the lazy path in
            // FacetRelations.
            this.applFacets.InternalSetReadonly(true);
        }

        /// <summary>
        /// Returns the code of the datatype
        /// </summary>
        public DatatypeCodes Code
        {
            get
            {
                return this._code;
            }
        }

        /// <summary>
        /// Returns the key of the datatype
        /// </summary>
        public string Key
        {
            get
            {
                return this.key;
            }
        }

        /// <summary>
        /// Returns the key of the base type
        /// </summary>
        public string BaseType
        {
            get
            {
                return this.baseType;
            }
        }

        /// <summary>
        /// Returns the storage information of the datatype
        /// </summary>
        public CRMDatatypeStorage DatatypeStorageInfo
        {
            get
            {
                return this._storageInfo;
            }
        }

        /// <summary>
        /// Returns the name of the datatype in the given language
        /// </summary>
        public string GetI18Name(I18N lang)
        {
            switch (lang)
            {
                case I18N.English:
                case I18N.German:
                    // A name never set through InternalSetI18Name comes back as null.
                    return this.langDepNames[(int)lang];

                default: throw new ArgumentException("unexpected language id provided", "lang");
            }
        }

        /// <summary>
        /// Returns the name of the datatype in the language of the current UI culture
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Falls back to English unless the UI culture's language part is "de", so "de-CH"
                // gives German while "fr-FR" or the invariant culture give English.
                CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
                I18N lang = I18N.English;
                if (culture != CultureInfo.InvariantCulture)
                {
                    // Only the text before the first hyphen counts: "de-AT".Split('-')[0] is "de".
                    if (culture.Name.Split('-')[0] == "de") lang = I18N.German;
                }

                return this.GetI18Name(lang);
            }
        }

        /// <summary>
        /// Returns the applicable facets of the datatype
        /// </summary>
        public CRMApplicableFacetCollection Facets
        {
            get
            {
                return this.applFacets;
            }
        }

        internal CRMFacetRelationCollection FacetRelations
        {
            get
            {
                // Covers the case where InternalSetRelationCollection was given null, which leaves
                // the field null. An empty read-only collection is created then and kept for later
                // calls.
                if (this.facetRelations == null)
                {
                    this.facetRelations = new CRMFacetRelationCollection();
                    this.facetRelations.InternalSetReadonly(true);
                }

                return this.facetRelations;
            }
        }

        internal void InternalSetI18Name(I18N lang, string name)
        {
            switch (lang)
            {
                case I18N.English:
                case I18N.German:
                    this.langDepNames[(int)lang] = name;
                    break;

                default: throw new ArgumentException("unexpected language id provided", "lang");
            }
        }

        internal void InternalSetBase(string baseType)
        {
            this.baseType = baseType;
        }

        internal void InternalSetRelationCollection(CRMFacetRelationCollection c)
        {
            this.facetRelations = c;
            // Null is accepted and stored; the FacetRelations getter replaces it with an empty
            // collection on first access.
            if (this.facetRelations != null) this.facetRelations.InternalSetReadonly(true);
        }

        internal void InternalSetStorageInfo(CRMDatatypeStorage storageInfo)
        {
            // Rejects null so DatatypeStorageInfo is never reset to null once it has been set.
            if (storageInfo == null) throw new ArgumentException("t is null");
            this._storageInfo = storageInfo;
        }

        internal void InternalSetCode(DatatypeCodes code)
        {
            this._code = code;
        }

        public override int GetHashCode()
        {
            // Hashing uses only the key, matching Equals, so datatypes with the same key but
            // different facets or names collide in hashed collections and count as equal.
            return this.key.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            CRMDatatype rhs = obj as CRMDatatype;
            if (rhs == null) return false;

            // string.Equals here compares ordinally and case-sensitively, so "Text" and "text" are
            // different datatypes.
            return this.Key.Equals(rhs.Key);
        }

        public bool Equals(CRMDatatype rhs)
        {
            return rhs != null && this.Key.Equals(rhs.Key);
        }

        #region ICloneable

        /// <summary>
        /// System.IClonable Interface for cloning support.
        /// </summary>
        public object Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Makes a copy of the object with its own language dependent names
        /// </summary>
        public CRMDatatype Copy()
        {
            return CRMDatatype.Copy(this);
        }

        /// <summary>
        /// Makes a copy of the given object with its own language dependent names
        /// </summary>
        public static CRMDatatype Copy(CRMDatatype f)
        {
            // MemberwiseClone leaves the copy sharing the facet collection, relation collection
            // and storage info with the original; only the names array is replaced. As a result,
            // InternalSetI18Name on the copy does not change the original.
            CRMDatatype d = (CRMDatatype)f.MemberwiseClone();
            string[] names = new string[2];
            names[0] = f.langDepNames[0];
            names[1] = f.langDepNames[1];
            d.langDepNames = names;
            return d;
        }

        #endregion

        /// <summary>
        /// Returns true if the given <see cref="CRMValue"/> is of this datatype
        /// </summary>
        public bool IsValid(CRMValue v)
        {
            // Creates a value of this datatype with null content and lets ClassEquals decide
            // whether v belongs to the same kind. Whatever content v holds is not used by this
            // method.
            return CRMValue.CreateInstance(this, (object)null).ClassEquals(v);
        }

        public CRMValue CreateValue(object value)
        {
            return CRMValue.CreateInstance(this, value);
        }
    }

    /// <summary>
    /// Describes where the values of a datatype are stored
    /// </summary>
    public class CRMDatatypeStorage
    {
        private string _valuesTable = string.Empty;
        private string _wnvaluesTable = string.Empty;
        private Type _storageType = null;
        private Type _logicalType = null;

        internal CRMDatatypeStorage(string valuesTable, string wnvaluesTable, Type storageType)
        {
            // Both table names must be non-null and non-empty and a storage type must be given;
            // each failure throws ArgumentException without a message.
            if (valuesTable == null || valuesTable.Length == 0) throw new ArgumentException();
            if (wnvaluesTable == null || wnvaluesTable.Length == 0) throw new ArgumentException();
            if (storageType == null) throw new ArgumentException();

            this._valuesTable = valuesTable;
            this._wnvaluesTable = wnvaluesTable;
            this._storageType = storageType;
        }

        public string ValuesTable
        {
            get
            {
                return this._valuesTable;
            }
        }

        public string WellknownValuesTable
        {
            get
            {
                return this._wnvaluesTable;
            }
        }

        public Type StorageType
        {
            get
            {
                return this._storageType;
            }
        }

        public Type LogicalType
        {
            get
            {
                return this._logicalType;
            }
        }
    }
}
