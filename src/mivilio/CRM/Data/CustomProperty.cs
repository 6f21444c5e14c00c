/*
 * Holds one metadata property together with its value, turning plain objects into a CRMValue of
 * the property's datatype and setting the dirty flag only when the stored value differs from the
 * new one; validity combines the mandatory rule with the property's own check.
 */
using System;
using System.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Security;
using mivilio.CRM.Data.View;

namespace mivilio.CRM.Data
{
	public class CustomProperty
	{
		private CRMProperty property = null;
		private CRMValue propValue = CRMValue.Empty;
		private bool isDirty = false;

		internal CustomProperty(CRMProperty prop)
		{
			if(prop == null) throw new ArgumentNullException();
			property = prop;
		}

		public CRMProperty Property
		{
			get{ return property; }
		}

		public object Value
		{
			// Three outcomes: null after the value was cleared, the Empty sentinel itself while
			// nothing was ever assigned, and otherwise the unwrapped value.
			get{ return propValue == null ? null : (propValue == CRMValue.Empty ? CRMValue.Empty : propValue.GetValue()); }
			set
			{
				if(value == null)
				{	if(propValue != null)
					{
						propValue = null;
						isDirty = true;
					}
				}
				else if(value is CRMValue)
				{
					if(value.Equals(propValue)) return;
					propValue = value as CRMValue;
					isDirty = true;
				}
				else
				{
					CRMValue tmp = CRMValue.CreateInstance(property.Datatype, value);
					if(tmp.Equals(propValue)) return;
					propValue = tmp;
					isDirty = true;
				}
			}
		}

		public bool IsDirty
		{
			get{ return isDirty; }
		}

		public bool IsValid()
		{
			if(Property.IsMandatory && IsNull()) return false;
			
			// A null value that is not mandatory counts as valid without asking the property.
			return !IsNull() ? Property.IsValid(propValue) : true;
		}

		internal CRMValue ToCRMValue()
		{
			return propValue;
		}

		public bool IsNull()
		{
			return propValue == null ? true : propValue.IsNull();
		}

		public override string ToString()
		{
			if(IsNull()) return "(null)";
			return propValue.ToCRMString();
		}
	}
}
