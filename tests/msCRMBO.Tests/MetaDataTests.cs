/*
 * Tests the metadata layer. MetaDataTestRecord carries static-property attributes, and
 * FindStaticProperties turns them into property definitions. Further tests define a custom
 * property for Account and store a value with a record, add, rename and remove an entry of a value
 * list, and check facet rules against values. LogonAdmin puts a passing licence in the cache
 * before logging on, and Dispose clears it after each test. The facet test builds its manager with
 * a null user and no logon.
 */
using System;
using System.Data;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.MetaData.Collections;
using mivilio.CRM.Security;
using Xunit;

namespace mivilio.CRM.Tests
{
	/// <summary>
	/// A record class declaring its static properties the way the business objects of 006 do.
	/// </summary>
	public class MetaDataTestRecord
	{
		/// <summary>
		/// The accessors are empty: only the attributes are read, by type name, when the static
		/// properties are found.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.Text), StaticPropertyFieldName("lastName"), StaticPropertyMaxLength(50), StaticPropertyIsMandatory]
		public string LastName
		{
			get { return null; }
			set { }
		}

		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyIsEnumeration(typeof(LeadSourceValuesManager))]
		public string LeadSource
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Getter only; the test expects this property to come back read-only.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.Date)]
		public DateTime CreateDate
		{
			get { return DateTime.MinValue; }
		}

		/// <summary>
		/// Expected back as a reference whose typeOf facet holds ICRMUser's assembly-qualified
		/// name.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.UserInfo)]
		public ICRMUser Owner
		{
			get { return null; }
		}

		/// <summary>
		/// No attributes, so this property is left out; the count of 4 below depends on that.
		/// </summary>
		public string NoMetaData
		{
			get { return null; }
		}
	}

	/// <summary>
	/// Metadata (011, 006 MetaData) against the SQL Server stand-in: static properties from the attributes,
	/// custom properties in the database, value lists and facet rules.
	/// </summary>
	[Collection("Licence")]
	public class MetaDataTests : IDisposable
	{
		public void Dispose()
		{
			LicenceState.None();
		}

		static ICRMUser LogonAdmin()
		{
			LicenceState.Passed();
			return CRMUser.GetCRMUser("admin", "admin");
		}

		[Fact]
		public void StaticPropertiesComeBackAsTheAttributesDeclare()
		{
			CRMMetaDataManager manager = new CRMMetaDataManager(LogonAdmin());
			// Static properties are found from the assembly-qualified type name, not from a Type
			// object.
			CRMPropertyCollection properties = manager.FindStaticProperties(typeof(MetaDataTestRecord).AssemblyQualifiedName);
			Assert.Equal(4, properties.Count);

			CRMProperty lastName = properties["LastName"];
			Assert.Equal("string", lastName.Datatype.Key);
			Assert.Equal("lastName", lastName.FieldName);
			// The 50 from StaticPropertyMaxLength comes back as the applied value of the maxLength
			// facet.
			Assert.Equal(50, lastName.AppliedFacets["maxLength"].AppliedValue.ToInt32());
			Assert.True(lastName.IsMandatory);
			Assert.False(lastName.IsEnumeration);
			Assert.Equal(CRMPropertyScope.Static, lastName.Scope);

			CRMProperty leadSource = properties["LeadSource"];
			Assert.True(leadSource.IsEnumeration);
			Assert.False(leadSource.IsMandatory);
			// The value list is read directly from its manager, with no user, as the reference for
			// the enumeration range's count and first name.
			EnumValue[] values = new LeadSourceValuesManager(null).GetValues();
			Assert.Equal(values.Length, leadSource.EnumerationRange.Count);
			Assert.Equal(values[0].Name, leadSource.EnumerationRange[0].ToString());

			Assert.Equal("datetime", properties["CreateDate"].Datatype.Key);
			Assert.True(properties["CreateDate"].IsReadOnly);
			Assert.True(properties["Owner"].IsReference);
			Assert.Equal(typeof(ICRMUser).AssemblyQualifiedName, properties["Owner"].AppliedFacets["typeOf"].AppliedValue.ToCRMString());
		}

		[Fact]
		public void CustomPropertyAppearsOnItsTypeAndIsStoredWithARecord()
		{
			ICRMUser admin = LogonAdmin();
			CRMMetaDataManager manager = new CRMMetaDataManager(admin);
			string key = "udf" + Guid.NewGuid().ToString("N").Substring(0, 8);

			// as the admin page defines an e-mail field
			CRMProperty property = manager.CreatePropertyDefinition();
			property.BeginEdit();
			property.Datatype = manager.FindDatatype("string");
			property.Key = key;
			property.DisplayName = "Partner e-mail";
			CRMApplicableFacet facet = property.Datatype.Facets["isEmail"];
			// The isEmail facet is applied with its default value, which makes the found property
			// report IsEmail.
			property.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(facet.Facet, facet.DefaultValue, false));
			property.EndEdit();
			manager.CreateProperty(property, new string[] { "Account" });

			// Looked up as "account" although it was created for "Account", and the assertions
			// expect it to be found; Contact was not listed and must not have it.
			CRMProperty found = manager.FindProperties("account")[key];
			Assert.NotNull(found);
			Assert.True(found.IsEmail);
			Assert.Equal(CRMPropertyScope.Custom, found.Scope);
			Assert.Equal("Partner e-mail", found.DisplayName);
			Assert.Null(manager.FindProperties("Contact")[key]);

			// its value is stored and read with an account
			DataSet data = new DataSet();
			// A DataSet built by hand, with only these columns in an "accounts" table, rather than
			// from the embedded schema.
			DataTable account = data.Tables.Add("accounts");
			foreach (string column in new string[] { "uniqueID", "ownerID", "createdByID", "updatedByID", "name" })
				account.Columns.Add(column, typeof(string));
			account.Columns.Add("createDate", typeof(DateTime));
			account.Columns.Add("updateDate", typeof(DateTime));
			DataRow row = account.NewRow();
			row["name"] = "Account " + key;
			account.Rows.Add(row);
			DataTable custom = data.Tables.Add("customProperties");
			custom.Columns.Add("propertyKey", typeof(string));
			custom.Columns.Add("propertyValue", typeof(CRMValue));
			custom.Rows.Add(new object[] { key, CRMValue.CreateInstance(found.Datatype, "jane@example.com") });
			IAccountDAO dao = DAOManager.GetInstance().AccountDAO;
			string id = (string)dao.Create(admin, data).Tables[0].Rows[0]["uniqueID"];
			DataTable read = dao.GetData(admin, id).Tables["customProperties"];
			Assert.Equal(key, read.Rows[0]["propertyKey"]);
			Assert.Equal("jane@example.com", ((CRMValue)read.Rows[0]["propertyValue"]).GetValue());

			// Deleting the definition with true also drops its stored values: the record
			// afterwards reads with no customProperties table at all.
			manager.DeleteProperty(key, true);
			Assert.Null(manager.FindProperty(key));
			Assert.Null(dao.GetData(admin, id).Tables["customProperties"]);
			dao.Remove(admin, id);
		}

		[Fact]
		public void ValueListIsReadAddedToRenamedAndRemoved()
		{
			PropertyEnumValuesManager manager = PropertyEnumValuesManager.GetManager(LogonAdmin(), "Industry");
			Assert.IsType<IndustryValuesManager>(manager);
			EnumValue[] before = manager.GetValues();
			// GetValues can return null for an empty list, which is counted as 0 here and at the
			// end.
			int count = before == null ? 0 : before.Length;

			EnumValue value = manager.NewValue();
			value.Name = "Test " + Guid.NewGuid().ToString("N").Substring(0, 8);
			manager.SaveValue(value);
			EnumValue added = null;
			// The saved value is found again by name to get the UniqueID assigned on save, which
			// the rename and the removal use.
			foreach (EnumValue v in manager.GetValues())
				if (v.Name == value.Name)
					added = v;
			Assert.Equal(count + 1, manager.GetValues().Length);
			Assert.NotNull(added);

			added.Name = value.Name + " renamed";
			manager.SaveValue(added);
			Assert.Equal(value.Name + " renamed", manager.GetValue(added.UniqueID).Name);

			manager.RemoveValue(added.UniqueID);
			// The removed value's lookup gives null, and the count is back to what it was before
			// the value was added.
			Assert.Null(manager.GetValue(added.UniqueID));
			Assert.Equal(count, manager.GetValues() == null ? 0 : manager.GetValues().Length);
		}

		[Fact]
		public void FacetRulesRejectValuesThatBreakThem()
		{
			CRMMetaDataManager manager = new CRMMetaDataManager(null);
			CRMProperty text = manager.CreatePropertyDefinition();
			text.Datatype = manager.FindDatatype("string");
			CRMApplicableFacet maxLength = text.Datatype.Facets["maxLength"];
			// maxLength 5: "abcde" has 5 characters and passes, "abcdef" has 6 and fails, and an
			// int value fails for a string property.
			text.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(maxLength.Facet, maxLength.CreateValue(5), false));
			Assert.True(text.IsValid(CRMValue.CreateInstance(text.Datatype, "abcde")));
			Assert.False(text.IsValid(CRMValue.CreateInstance(text.Datatype, "abcdef")));
			Assert.False(text.IsValid(CRMValue.CreateInstance(typeof(int), 5)));

			CRMProperty number = manager.CreatePropertyDefinition();
			number.Datatype = manager.FindDatatype("int");
			CRMApplicableFacet maxValue = number.Datatype.Facets["maxValue"];
			// The maximum is given as the string "100"; 100 passes and 101 fails.
			number.AppliedFacets.Add(CRMAppliedFacet.CreateInstance(maxValue.Facet, maxValue.CreateValue("100"), false));
			Assert.True(number.IsValid(number.Datatype.CreateValue(100)));
			Assert.False(number.IsValid(number.Datatype.CreateValue(101)));
		}
	}
}
