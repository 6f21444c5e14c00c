/*
 * Represents a facet identified by a non-empty key, with an optional display name for English and
 * German. Names are set inside the assembly through InternalSetI18Name and read through
 * GetI18Name. Both index a two-slot array by the language value. Copies get their own name array,
 * and equality and hashing depend on the key alone, so a copy with changed names still equals the
 * original.
 */
using System;

namespace mivilio.CRM.Data.MetaData.Facet
{
    public sealed class CRMFacet : ICloneable
    {
        private readonly string key = String.Empty;
        /// <summary>
        /// One slot per supported language, so the byte cast of each accepted language must be 0 or
        /// 1.
        /// </summary>
        private string[] langDepNames = new string[2];

        internal CRMFacet(string key)
        {
            // An empty key is rejected because equality and hashing rest on it.
            if (key.Length == 0)
                throw new ArgumentException();
            this.key = key;
        }

        public string Key
        {
            get { return this.key; }
        }

        public string GetI18Name(I18N lang)
        {
            switch (lang)
            {
                case I18N.English:
                case I18N.German:
                    return langDepNames[(byte)lang];
                default:
                    throw new ArgumentException("unexpected language provided", "lang");
            }
        }

        internal void InternalSetI18Name(I18N lang, string name)
        {
            switch (lang)
            {
                case I18N.English:
                case I18N.German:
                    langDepNames[(byte)lang] = name;
                    break;
                default:
                    throw new ArgumentException("unexpected language id provided", "lang");
            }
        }

        public object Clone() { return Copy(); }
        public CRMFacet Copy(){ return Copy(this); }
        public static CRMFacet Copy(CRMFacet f)
        {
            CRMFacet copy = f.MemberwiseClone() as CRMFacet;
            // A fresh array keeps later name changes on the copy from reaching the original.
            copy.langDepNames = new string[2] { f.langDepNames[0], f.langDepNames[1] };
            return copy;
        }

        public override int GetHashCode() { return this.key.GetHashCode(); }
        public override bool Equals(object obj)
        {
            if (!(obj is CRMFacet)) return false;
            else
            {
                CRMFacet rhs = (CRMFacet)obj;
                return this.Key.Equals(rhs.Key);
            }
        }
        public bool Equals(CRMFacet rhs) { return rhs != null && this.Key.Equals(rhs.Key); }
    }
}
