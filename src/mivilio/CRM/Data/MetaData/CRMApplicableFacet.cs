namespace mivilio.CRM.Data.MetaData
{
    using System;
    using mivilio.CRM.Data.MetaData.Facet;

    /// <summary>
    /// This type represents a facet which is available to constrain a datatype. 
    /// </summary>
    public sealed class CRMApplicableFacet : ICloneable
    {
        private CRMValue minValue = CRMValue.Empty;
        private CRMValue maxValue = CRMValue.Empty;
        private CRMValue defaultValue = CRMValue.Empty;
        private bool isMinValueApplicable = false;
        private bool isMaxValueApplicable = false;
        private bool isDefaultValueApplicable = false;
        private bool isCustomizable = false;
        private bool isMandatory = false;
        private CRMFacet f = null;
        private Type storageType = null;

        /// <summary>
        /// Both arguments are required. A null facet or a null storage type throws
        /// ArgumentException.
        /// </summary>
        internal CRMApplicableFacet(CRMFacet f, Type storageType)
        {
            if (f == null) throw new ArgumentException();
            if (storageType == null) throw new ArgumentException();

            this.storageType = storageType;

            this.f = f;
        }

        private CRMApplicableFacet()
        {
        }

        /// <summary>
        /// Returns the <see cref="CRMFacet"/> object associated with this instance
        /// </summary>
        public CRMFacet Facet
        {
            get
            {
                return this.f;
            }
        }

        /// <summary>
        /// Returns the minimum value of a value range constraining this 
        /// <see cref="CRMApplicableFacet"/> if defined. As this is an optional
        /// value this is returns an empty status otherwise. Always check if the property
        /// is valid by evaluating the <see cref="IsMinValueApplicable"/> property.
        /// </summary>
        public CRMValue MinValue
        {
            get
            {
                return this.minValue;
            }
        }

        /// <summary>
        /// Returns true if the applicable facet defines a standard minimum value.
        /// </summary>
        public bool IsMinValueApplicable
        {
            get
            {
                return this.isMinValueApplicable;
            }
        }

        /// <summary>
        /// Setting a value also marks it applicable, and nothing clears the flag again. A value set
        /// to CRMValue.Empty still counts as defined.
        /// </summary>
        internal void InternalSetMinValue(CRMValue value)
        {
            this.minValue = value;
            this.isMinValueApplicable = true;
        }

        /// <summary>
        /// Returns the maximum value of a value range constraining this 
        /// <see cref="CRMApplicableFacet"/> if defined. As this is an optional
        /// value this is returns an empty status otherwise. Always check if the property
        /// is valid by evaluating the <see cref="IsMaxValueApplicable"/> property.
        /// </summary>
        public CRMValue MaxValue
        {
            get
            {
                return this.maxValue;
            }
        }

        /// <summary>
        /// Returns true if the applicable facet defines a standard maximum value.
        /// </summary>
        public bool IsMaxValueApplicable
        {
            get
            {
                return this.isMaxValueApplicable;
            }
        }

        /// <summary>
        /// As with the minimum, setting the value always sets IsMaxValueApplicable.
        /// </summary>
        internal void InternalSetMaxValue(CRMValue value)
        {
            this.maxValue = value;
            this.isMaxValueApplicable = true;
        }

        /// <summary>
        /// Returns the default value optionally for the facet. As this is an optional
        /// value this is returns an empty status otherwise. Always check if the property
        /// is valid by evaluating the <see cref="IsDefaultValueApplicable"/> property.
        /// </summary>
        public CRMValue DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
        }

        /// <summary>
        /// Returns true if the applicable facet defines a standard default value.
        /// </summary>
        public bool IsDefaultValueApplicable
        {
            get
            {
                return this.isDefaultValueApplicable;
            }
        }

        /// <summary>
        /// Setting the default always sets IsDefaultValueApplicable, whatever the value.
        /// </summary>
        internal void InternalSetDefaultValue(CRMValue value)
        {
            this.defaultValue = value;
            this.isDefaultValueApplicable = true;
        }

        /// <summary>
        /// Returns true if this facet is customizable
        /// </summary>
        public bool IsCustomizable
        {
            get
            {
                return this.isCustomizable;
            }
        }

        internal void InternalSetIsCustomizable(bool isCustomizable)
        {
            this.isCustomizable = isCustomizable;
        }

        /// <summary>
        ///  Returns true if the facet is mandatory for this datatype
        /// </summary>
        public bool IsMandatory
        {
            get
            {
                return this.isMandatory;
            }
        }

        public Type FacetStorageType
        {
            get
            {
                return storageType;
            }
        }

        /// <summary>
        /// Converts to the facet's own storage type, which can differ from the datatype's. For
        /// example, "maxLength" on the "string" datatype stores an int.
        /// </summary>
        public CRMValue CreateValue(object value)
        {
            return CRMValue.CreateInstance(this.FacetStorageType, value);
        }

        internal void InternalSetIsMandatory(bool isMandatory)
        {
            this.isMandatory = isMandatory;
        }

        #region ICloneable

        /// <summary>
        /// System.IClonable Interface for cloning support. The copy is a shallow copy.
        /// </summary>
        public object Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Makes a shallow copy of the object
        /// </summary>
        public CRMApplicableFacet Copy()
        {
            CRMApplicableFacet c = CRMApplicableFacet.Copy(this);
            return c;
        }

        /// <summary>
        /// Performs a shallow copy of the given object
        /// </summary>
        public static CRMApplicableFacet Copy(CRMApplicableFacet f)
        {
            // MemberwiseClone shares the CRMFacet, the storage type and the three CRMValue
            // references with the original. Only the flags are independent copies.
            CRMApplicableFacet d = (CRMApplicableFacet)f.MemberwiseClone();
            return d;
        }

        #endregion

        /// <summary>
        /// Returns a <see cref="CRMValue"/> object initialized with the 
        /// value provided by the paramer
        /// </summary>
        /// <param name="o">
        /// A value to create the <see cref="CRMValue"/> object with.
        /// </param>
        public CRMValue CreateRestriction(object o)
        {
            // Same conversion as CreateValue: the restriction takes the facet's storage type, not
            // the datatype's.
            return CRMValue.CreateInstance(this.FacetStorageType, o);
        }
    }

    /// <summary>
    /// Represents a facet that was applied on a datatype
    /// </summary>
    public abstract class CRMAppliedFacet : ICloneable
    {
        /// <summary>
        /// Evaluates if the given <see cref="CRMValue"/> is valid comparing
        /// to its internal facet (virtual method)
        /// </summary>
        public abstract bool IsValid(CRMValue value);

        /// <summary>
        /// Creates an instance of a checking consequent dependant of the
        /// <see cref="CRMFacet"/> provided.
        /// </summary>
        public static CRMAppliedFacet CreateInstance(CRMFacet facet, CRMValue restriction, bool checkRestriction)
        {
            // The facet key selects the checking class. Any key not listed below throws
            // ArgumentException, so a new facet key must be added here as well.
            if (facet == null) throw new ArgumentException();

            CRMAppliedFacet f = null;
            switch (facet.Key)
            {
                case "minLength":
                    {
                        f = new CRMAppliedFacetMinLength(facet, restriction);
                        break;
                    }

                case "maxLength":
                    {
                        f = new CRMAppliedFacetMaxLength(facet, restriction);
                        break;
                    }

                // Two keys share one class: "minValue" and "minRange" both become a
                // greater-or-equal check against the restriction.
                case "minValue":
                case "minRange":
                    {
                        f = new CRMAppliedFacetGreaterEqual(facet, restriction);
                        break;
                    }

                case "maxValue":
                case "maxRange":
                    {
                        f = new CRMAppliedFacetLessEqual(facet, restriction);
                        break;
                    }

                // Only "typeOf" receives checkRestriction. All other facets ignore it.
                case "typeOf":
                    {
                        f = new CRMAppliedFacetTypeOf(facet, restriction, checkRestriction);
                        break;
                    }

                case "contentRegEx":
                    {
                        f = new CRMAppliedFacetContent(facet, restriction);
                        break;
                    }

                // The flag and number-format keys all map to the same CRMAppliedFacetDisplay
                // class.
                case "isEmail":
                case "isPhone":
                case "isUrl":
                case "isPercent":
                case "isCurrency":
                case "scale":
                case "precision":
                    {
                        f = new CRMAppliedFacetDisplay(facet, restriction);
                        break;
                    }

                default: throw new ArgumentException();
            }

            return f;
        }

        private readonly CRMValue appliedValue = CRMValue.Empty;
        private CRMFacet facet = null;

        /// <summary>
        /// The applied value must not be null. CRMValue.Empty is what the field holds when no value
        /// is given.
        /// </summary>
        internal CRMAppliedFacet(CRMFacet facet, CRMValue appliedValue)
        {
            if (facet == null) throw new ArgumentException();
            if (appliedValue == null) throw new ArgumentException("crmappliedfacet must be initialized with a value");

            this.facet = facet;
            this.appliedValue = appliedValue;
        }

        private CRMAppliedFacet()
        {
        }

        /// <summary>
        /// Returns a <see cref="CRMValue"/> which is the applied value for the
        /// current facet. 
        /// </summary>
        public CRMValue AppliedValue
        {
            get
            {
                return this.appliedValue;
            }
        }

        /// <summary>
        /// Returns the <see cref="CRMFacet"/> for the consequent
        /// </summary>
        public CRMFacet Facet
        {
            get
            {
                return this.facet;
            }
        }

        /// <summary>
        /// Follows the applied value's ValueType, not the datatype's storage type. A "maxLength"
        /// facet on a text property reports the type of its length value.
        /// </summary>
        public Type StorageType
        {
            get
            {
                return this.AppliedValue.ValueType;
            }
        }
        #region ICloneable

        /// <summary>
        /// System.IClonable Interface for cloning support. The copy is a shallow copy.
        /// </summary>
        public object Clone()
        {
            return this.Copy();
        }

        /// <summary>
        /// Makes a shallow copy of the object
        /// </summary>
        public virtual CRMAppliedFacet Copy()
        {
            CRMAppliedFacet c = CRMAppliedFacet.Copy(this);
            return c;
        }

        /// <summary>
        /// Performs a shallow copy of the given object
        /// </summary>
        public static CRMAppliedFacet Copy(CRMAppliedFacet f)
        {
            // MemberwiseClone keeps the runtime subclass, so the copy is still, for example, a
            // CRMAppliedFacetMaxLength, and the cast always succeeds.
            CRMAppliedFacet d = (CRMAppliedFacet)f.MemberwiseClone();
            return d;
        }
        #endregion
    }
}
