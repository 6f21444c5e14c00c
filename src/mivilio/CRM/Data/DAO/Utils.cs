/*
 * Turns the XML that describes a search into SQL text and provides the quoting helpers the DAO
 * queries use. A find document is split into its first child (the filters) and its last child (the
 * sort order). The filters become the body of a WHERE clause and the sort entries the body of an
 * ORDER BY. Column names must pass CheckColumnName. Values are quoted with EscapeLiteral, parsed
 * as numbers, or written as dates in the dialect of the given database, with Access as the default
 * when none is given.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using mivilio.CRM.Data.Utilities;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for Utils.
	/// </summary>
	internal class Utils
	{
		/// <summary>
		/// Accepts one or more parts separated by dots, each a run of word characters or a
		/// bracketed name with no inner brackets. "acc.[Account Name]" passes; "a b" and "x;y" do
		/// not.
		/// </summary>
		private static readonly Regex ColumnNamePattern = new Regex(@"^(\[[^\[\]]+\]|\w+)(\.(\[[^\[\]]+\]|\w+))*$");

		#region Methods

		internal static string FindXMLToWhereXML(string findXml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(findXml);
			XmlNode defaultFIltersNode = doc.DocumentElement.FirstChild;
			return defaultFIltersNode.OuterXml;
		}

		/// <summary>
		/// The sort entries are the root's last child, so a document with only one child gives the
		/// same node here as FindXMLToWhereXML.
		/// </summary>
		internal static string FindXMLToOrderByXML(string findXml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(findXml);
			XmlNode orderByNode = doc.DocumentElement.LastChild;
			return orderByNode.OuterXml;
		}

		internal static string FindXML2SQMLWhereClause(string whereXml)
		{
			return FindXML2SQMLWhereClause(whereXml, null);
		}

		/// <summary>
		/// Each child element of the root is one filter, and the filters are joined with AND. A
		/// filter's field attribute may list several columns separated by commas; each gets the
		/// same operator and value, joined with OR inside parentheses, and empty entries are
		/// skipped. The operator is matched case-insensitively. For example, field
		/// "firstName,lastName" with operator "contains" and value "an" gives " ( firstName LIKE
		/// '%an%' OR lastName LIKE '%an%' ) ".
		/// </summary>
		internal static string FindXML2SQMLWhereClause(string whereXml, Database database)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(whereXml);
			StringBuilder sb = new StringBuilder();
			bool firstFilter = true;

			foreach (XmlElement filter in doc.DocumentElement.ChildNodes)
			{
				if(firstFilter)
					firstFilter = false;
				else
					sb.Append(" AND ");

				//this can be multiple fields
				string fields = filter.GetAttribute("field");
				string[] singleFields = fields.Split(',');

				string type = filter.GetAttribute("type");
				string op = filter.GetAttribute("operator");
				string val = filter.GetAttribute("value");

				bool firstField = true;
				if (singleFields.Length > 1) sb.Append(" ( ");
				foreach (string single in singleFields)
				{
					string singleField = single.Trim();
					if (singleField.Length == 0) continue;

					if (firstField)
						firstField = false;
					else
						sb.Append(" OR ");
					switch (op.ToUpper())
					{
						case "STARTS WITH":
							sb.Append(WrapField(type, singleField, database)).Append(" LIKE '").Append(EscapeLiteral(val)).Append("%'");
							break;
						case "EQUAL":
							sb.Append(WrapField(type, singleField, database)).Append(" = ").Append(WrapValue(type, val, database));
							break;
						case "NOT EQUAL":
							sb.Append(WrapField(type, singleField, database)).Append(" <> ").Append(WrapValue(type, val, database));
							break;
						case "GREATER THAN":
							sb.Append(WrapField(type, singleField, database)).Append(" > ").Append(WrapValue(type, val, database));
							break;
						case "LESS THAN":
							sb.Append(WrapField(type, singleField, database)).Append(" < ").Append(WrapValue(type, val, database));
							break;
						case "GREATER OR EQUAL":
							sb.Append(WrapField(type, singleField, database)).Append(" >= ").Append(WrapValue(type, val, database));
							break;
						case "LESS OR EQUAL":
							sb.Append(WrapField(type, singleField, database)).Append(" <= ").Append(WrapValue(type, val, database));
							break;
						case "CONTAINS":
							sb.Append(WrapField(type, singleField, database)).Append(" LIKE '%").Append(EscapeLiteral(val)).Append("%'");
							break;
						case "IN":
							sb.Append(WrapField(type, singleField, database)).AppendFormat(" IN ({0})", WrapInList(val));
							break;
					}
				}
				if (singleFields.Length > 1) sb.Append(" ) ");
				
			}
			return sb.ToString();
		}

		/// <summary>
		/// Each child carries a name and a direction, and the direction is matched
		/// case-insensitively against ASCENDENT or DESCENDENT. Entries lastName/Ascendent and
		/// createdOn/descendent give "lastName ASC, createdOn DESC".
		/// </summary>
		internal static string FindXML2SQMLOrderByClause(string orderByXml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(orderByXml);
			StringBuilder sb = new StringBuilder();
			bool firstOrder = true;

			foreach (XmlElement order in doc.DocumentElement.ChildNodes)
			{
				if(firstOrder)
					firstOrder = false;
				else
					sb.Append(", ");
				
				string name = CheckColumnName(order.GetAttribute("name").Trim());
				string direction = order.GetAttribute("direction");

				switch (direction.ToUpper())
				{
					case "ASCENDENT":
						sb.Append(name).Append(" ASC");
						break;
					case "DESCENDENT":
						sb.Append(name).Append(" DESC");
						break;
				}
			}
			
			return sb.ToString();
		}

		/// <summary>
		/// INT32 values are parsed and written back in invariant form, so "0042" becomes 42 and a
		/// non-number throws FormatException. For DATETIME, the value is wrapped in Access Format
		/// when the database is null or Access. For SQL Server it is parsed with Convert.ToDateTime
		/// and passed to CONVERT with style 21. Any other type becomes a quoted literal.
		/// </summary>
		internal static string WrapValue(string type, string val, Database database)
		{
			string result = "";
			
			switch (type.ToUpper())
			{
				case "INT32":
					result = Int32.Parse(val, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
					break;
				case "DATETIME":
					if(database == null || database is Utilities.Access.AccessDatabase)
						result = "Format('" + EscapeLiteral(val) + "', \"yy:mm:dd\")";
					else if (database is Utilities.MSSQL.SQLDatabase)
						result = "CONVERT( datetime, '" + Convert.ToDateTime(val).ToString("yyyy-MM-dd HH:mm:ss:fff") + "', 21 )";
					break;
				default:
					result = "'" + EscapeLiteral(val) + "'";
					break;
			}

			return result;
		}

		/// <summary>
		/// Checks the column name first and throws ArgumentException if it fails. With Access or no
		/// database, a DATETIME column is wrapped in the same date-only Format that WrapValue uses,
		/// so both sides of the comparison have the same form.
		/// </summary>
		internal static string WrapField(string type, string field, Database database)
		{
			string result = "";
			field = CheckColumnName(field);
			
			switch (type.ToUpper())
			{
				case "DATETIME":
					if(database == null || database is Utilities.Access.AccessDatabase)
						result = "Format(" + field +", \"yy:mm:dd\")";
					else if (database is Utilities.MSSQL.SQLDatabase)
						result = field;
					break;
				default:
					result = field;
					break;
			}

			return result;
		}

		/// <summary>
		/// True exactly when the two times are less than one second apart, in either order. A gap
		/// of 0.8 s leaves every part zero; a gap of 1.2 s has Seconds = 1.
		/// </summary>
		internal static Boolean RoughlyEquals(DateTime lhs, DateTime rhs)
		{
			TimeSpan diff = lhs - rhs;

			return ( diff.Seconds == 0 )
			&& ( diff.Minutes == 0 )
			&& ( diff.Hours == 0 )
			&& ( diff.Days == 0 );
		}

		/// <summary>
		/// Doubles each single quote so the value can go inside a '...' literal: O'Brien becomes
		/// O''Brien. Null comes back as null.
		/// </summary>
		internal static string EscapeLiteral(string value)
		{
			if (value == null)
				return value;
			return value.Replace("'", "''");
		}

		private static string CheckColumnName(string name)
		{
			if (name == null || !ColumnNamePattern.IsMatch(name))
				throw new ArgumentException("Invalid column name: " + name);
			return name;
		}

		/// <summary>
		/// Items wrapped in single quotes are treated as strings. The outer quotes are removed,
		/// doubled quotes are undone and then doubled again, so 'O''Brien' and 'O'Brien' both come
		/// out as 'O''Brien'. Any other item must parse as a decimal, so 1e3 becomes 1000, and an
		/// empty or non-numeric item throws FormatException.
		/// </summary>
		private static string WrapInList(string val)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string item in val.Split(','))
			{
				string v = item.Trim();
				if (sb.Length > 0)
					sb.Append(", ");
				if (v.Length >= 2 && v.StartsWith("'") && v.EndsWith("'"))
					sb.Append("'").Append(EscapeLiteral(v.Substring(1, v.Length - 2).Replace("''", "'"))).Append("'");
				else
					sb.Append(Decimal.Parse(v, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			}
			return sb.ToString();
		}

		#endregion
	}
}
