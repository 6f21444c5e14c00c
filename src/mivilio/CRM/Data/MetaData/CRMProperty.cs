namespace mivilio.CRM.Data.MetaData
{
	using System;
	using mivilio.CRM.Security;
	using mivilio.CRM.Data.MetaData.Datatype;
	using mivilio.CRM.Data.MetaData.Collections;

	/// <summary>
	/// A property of a business object type: a static one, declared by the attributes of the
	/// business object class, or a custom one, defined in the database
	/// </summary>
	public class CRMProperty : ICloneable
	{
		#region Fields
		private string _key = string.Empty;
		private string _displayName = string.Empty;
		private string _description = string.Empty;
		internal string _fieldName = string.Empty;
		private CRMDatatype _datatype = null;
		private CRMValue _defaultValue = CRMValue.Empty;
		private CRMPropertyScope _scope;
		private CRMAppliedFacetCollection _appliedFacets = new CRMAppliedFacetCollection();
		private CRMValueCollection _enumerationRange = null;
		internal bool _isMandatory = false;
		internal bool _isReadOnly = false;
		private bool _isEnumeration = false;
		internal bool _isCollection = false;
		internal bool _isPhone = false;
		internal bool _isEmail = false;
		internal bool _isUrl = false;
		// the values manager (and its user) that fills the enumeration range of a static property
		private Type _managerType = null;
		private ICRMUser _user = null;
		#endregion

		internal CRMProperty(CRMPropertyScope scope)
		{
			_scope = scope;
		}

		#region Definition
		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		public string DisplayName
		{
			get { return _displayName; }
			set { _displayName = value; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		/// <summary>
		/// The column of a static property in the business object's table
		/// </summary>
		public string FieldName
		{
			get { return _fieldName; }
		}

		public CRMDatatype Datatype
		{
			get { return _datatype; }
			set { _datatype = value; }
		}

		/// <summary>
		/// For a static enumeration, reading the default first runs the values manager, because
		/// that manager marks the default value. Afterwards the manager type is null, so it does
		/// not run again.
		/// </summary>
		public CRMValue DefaultValue
		{
			get
			{
				if (_defaultValue == CRMValue.Empty && _managerType != null)
					FillEnumerationRange();
				return _defaultValue;
			}
			// Null is stored as CRMValue.Empty.
			set { _defaultValue = value == null ? CRMValue.Empty : value; }
		}

		public bool HasDefault
		{
			get { return !this.DefaultValue.IsNull(); }
		}

		public CRMPropertyScope Scope
		{
			get { return _scope; }
		}

		public CRMAppliedFacetCollection AppliedFacets
		{
			get { return _appliedFacets; }
		}

		/// <summary>
		/// The values the property may take (custom picklists, or the value list of a static property)
		/// </summary>
		public CRMValueCollection EnumerationRange
		{
			// Filled on first read. Without a values manager, the range is an empty collection.
			get
			{
				if (_enumerationRange == null)
					FillEnumerationRange();
				return _enumerationRange;
			}
		}

		internal void InternalSetEnumerationManager(Type managerType, ICRMUser user)
		{
			_managerType = managerType;
			_user = user;
			_isEnumeration = true;
		}

		private void FillEnumerationRange()
		{
			CRMValueCollection range = new CRMValueCollection();
			if (_managerType != null)
			{
				// The manager type must derive from PropertyEnumValuesManager and have a
				// constructor taking an ICRMUser, otherwise this throws. If several values are
				// marked default, the last one wins.
				PropertyEnumValuesManager manager = (PropertyEnumValuesManager)Activator.CreateInstance(_managerType, new object[] { _user });
				EnumValue[] values = manager.GetValues();
				if (values != null)
					foreach (EnumValue v in values)
					{
						CRMValue value = CRMValue.CreateInstance(_datatype, v.Name);
						range.Add(value);
						if (v.IsDefault)
							_defaultValue = value;
					}
				// Cleared so the manager runs at most once per property.
				_managerType = null;
			}
			_enumerationRange = range;
		}
		#endregion

		#region Kind
		public bool IsMandatory
		{
			get { return _isMandatory; }
		}

		public bool IsReadOnly
		{
			get { return _isReadOnly; }
		}

		/// <summary>
		/// Only custom properties can be deleted
		/// </summary>
		public bool IsDeleteable
		{
			get { return _scope == CRMPropertyScope.Custom; }
		}

		public bool IsEnumeration
		{
			get { return _isEnumeration; }
			set { _isEnumeration = value; }
		}

		public bool IsCollection
		{
			get { return _isCollection; }
		}

		/// <summary>
		/// With no datatype, every kind check is false.
		/// </summary>
		private bool IsCode(DatatypeCodes code)
		{
			return _datatype != null && _datatype.Code == code;
		}

		public bool IsReference
		{
			get { return IsCode(DatatypeCodes.Reference); }
		}

		public bool IsString
		{
			get { return IsCode(DatatypeCodes.String); }
		}

		public bool IsNumber
		{
			get { return IsCode(DatatypeCodes.Integer); }
		}

		public bool IsDecimal
		{
			get { return IsCode(DatatypeCodes.Decimal); }
		}

		public bool IsDateTime
		{
			get { return IsCode(DatatypeCodes.DateTime); }
		}

		public bool IsBoolean
		{
			get { return IsCode(DatatypeCodes.Boolean); }
		}

		public bool IsPercent
		{
			// Percent and currency come only from applied facets. Phone, email and URL also come
			// from static attributes.
			get { return _appliedFacets.Contains("isPercent"); }
		}

		public bool IsCurrency
		{
			get { return _appliedFacets.Contains("isCurrency"); }
		}

		public bool IsPhone
		{
			get { return _isPhone || _appliedFacets.Contains("isPhone"); }
		}

		public bool IsEmail
		{
			get { return _isEmail || _appliedFacets.Contains("isEmail"); }
		}

		public bool IsUrl
		{
			get { return _isUrl || _appliedFacets.Contains("isUrl"); }
		}
		#endregion

		#region Validation and editing
		/// <summary>
		/// Returns true if the value is of the property's datatype and every applied facet accepts it
		/// </summary>
		public bool IsValid(CRMValue value)
		{
			// A null value or a missing datatype is invalid. The first facet that rejects the
			// value ends the check.
			if (value == null || _datatype == null || !_datatype.IsValid(value))
				return false;
			foreach (CRMAppliedFacet facet in _appliedFacets)
				if (!facet.IsValid(value))
					return false;
			return true;
		}

		/// <summary>
		/// Starts a new definition of the property: the applied facets, the enumeration range and
		/// the default value are set again by the editor
		/// </summary>
		public void BeginEdit()
		{
			// Key, display name, description, datatype and the mandatory flag are kept. The
			// enumeration flag is reset and must be set again.
			_appliedFacets.Clear();
			_enumerationRange = new CRMValueCollection();
			_defaultValue = CRMValue.Empty;
			_isEnumeration = false;
		}

		/// <summary>
		/// Ends the definition; a property needs a key and a datatype
		/// </summary>
		public void EndEdit()
		{
			// A null or empty key, or a missing datatype, throws ArgumentException.
			if (_key == null || _key.Length == 0 || _datatype == null)
				throw new ArgumentException("a property needs a key and a datatype");
		}

		public object Clone()
		{
			return this.Copy();
		}

		/// <summary>
		/// Makes a copy with its own applied facets and enumeration range
		/// </summary>
		public CRMProperty Copy()
		{
			// The copy gets its own facet and range collections but shares the datatype, default
			// value and user. An unfilled range is filled separately by each copy.
			CRMProperty p = (CRMProperty)this.MemberwiseClone();
			p._appliedFacets = _appliedFacets.Copy();
			if (_enumerationRange != null)
				p._enumerationRange = _enumerationRange.Copy();
			return p;
		}
		#endregion
	}
}
