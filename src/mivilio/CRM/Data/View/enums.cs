using System;
using System.Xml.Serialization;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// Specifies the types of joins that are supported by the framework.
	/// Applicable only for joins in the 'FROM' part of the query.
	/// </summary>
	public enum JoinType
	{
		/// <summary>
		/// Default joining is the Inner Join, defined by putting ',' between 2 table names in the FROM folder.
		/// </summary>
		[XmlEnum("")] Default = 0,
		/// <summary>
		/// Denotes a Left Join with the SELECT statement of SQL Server. Left Join retains all rows of the left table, 
		/// and returns only the rows of the right table that meet the conditions after the ON keyword.
		/// </summary>
		[XmlEnum("LeftJoin")] LeftJoin = 1,
		/// <summary>
		/// Denotes a Right Join with the SELECT statement of SQL Server. Right Join retains all rows of the right table,
		/// and returns only the rows of the left table that meet the conditions aftre the ON keyword.
		/// </summary>
		[XmlEnum("RightJoin")] RightJoin = 2,
		/// <summary>
		/// Denotes a Full Join with the SELECT statement of SQL Server. Full Join retains all rows of both tables.
		/// </summary>
		[XmlEnum("FullJoin")] FullJoin = 3,
		/// <summary>
		/// Same as Default: the inner join.
		/// </summary>
		Inner = Default,
		/// <summary>
		/// Same as LeftJoin.
		/// </summary>
		Left = LeftJoin,
		/// <summary>
		/// Same as LeftJoin.
		/// </summary>
		LeftOuter = LeftJoin,
		/// <summary>
		/// Same as RightJoin.
		/// </summary>
		Right = RightJoin,
		/// <summary>
		/// Same as FullJoin.
		/// </summary>
		Full = FullJoin
	}

	/// <summary>
	/// Specifies the aggregate functions supported by the framework.
	/// </summary>
	public enum AggregateFunc
	{
		/// <summary>
		/// Specifies that no aggregate function has to be used.
		/// </summary>
		[XmlEnum("")] None = 0,
		/// <summary>
		/// Specifies the Avg aggregate function.
		/// </summary>
		[XmlEnum("Avg")] Avg = 1,
		/// <summary>
		/// Specifies the AvgDistinct aggregate function.
		/// </summary>
		[XmlEnum("AvgDistinct")] AvgDistinct = 2,
		/// <summary>
		/// Specifies the Count aggregate function.
		/// </summary>
		[XmlEnum("Count")] Count = 3,
		/// <summary>
		/// Specifies the CountDistinct aggregate function.
		/// </summary>
		[XmlEnum("CountDistinct")] CountDistinct = 4,
		/// <summary>
		/// Specifies the Max aggregate function.
		/// </summary>
		[XmlEnum("Max")] Max = 5,
		/// <summary>
		/// Specifies the Min aggregate function.
		/// </summary>
		[XmlEnum("Min")] Min = 6,
		/// <summary>
		/// Specifies the Sum aggregate function.
		/// </summary>
		[XmlEnum("Sum")] Sum = 7,
		/// <summary>
		/// Specifies the SumDistinct aggregate function.
		/// </summary>
		[XmlEnum("SumDistinct")] SumDistinct = 8,
		/// <summary>
		/// Same as AvgDistinct.
		/// </summary>
		DistinctAvg = AvgDistinct,
		/// <summary>
		/// Same as CountDistinct.
		/// </summary>
		DistinctCount = CountDistinct,
		/// <summary>
		/// Same as SumDistinct.
		/// </summary>
		DistinctSum = SumDistinct
	}
	
	/// <summary>
	/// Specifies the conditions that can take place between 2 comparible values.
	/// </summary>
	public enum Operator
	{
		/// <summary>
		/// The 'AND' condition between 2 conditions.
		/// </summary>
		[XmlEnum("And")] And = 0,
		/// <summary>
		/// The 'OR' condition between 2 conditions.
		/// </summary>
		[XmlEnum("Or")] Or = 1,
		/// <summary>
		/// The '=' comparison of 2 values.
		/// </summary>
		[XmlEnum("=")] Equal = 2,
		/// <summary>
		/// The '!=' comparison of 2 values.
		/// </summary>
		[XmlEnum("!=")] NotEqual = 3,
		/// <summary>
		/// The '>' comparison value of 2 values.
		/// </summary>
		[XmlEnum(">")] GreaterThan = 4,
		/// <summary>
		/// The '&gt;=' comparison of 2 values.
		/// </summary>
		[XmlEnum(">=")] GreaterOrEqualThan = 5,
		/// <summary>
		/// The '&lt;' comparison of 2 values.
		/// </summary>
		[XmlEnum("<")] LessThan = 6,
		/// <summary>
		/// The '&lt;=' comparison of 2 values.
		/// </summary>
		[XmlEnum("<=")] LessOrEqualThan = 7,
		/// <summary>
		/// The 'LIKE' condition of 2 string values, with a '%' wildcard after the LIKE condition.
		/// For example: 'like Some string' 'like' would return a match.
		/// </summary>
		[XmlEnum("StartsWith")] StartsWith = 8,
		/// <summary>
		/// The 'LIKE' condition of 2 string values, with a '%' wildcard both before and after the LIKE condition.
		/// For example: 'Some like string' 'like' would return a match.
		/// </summary>
		[XmlEnum("Contains")] Contains = 9,
		/// <summary>
		/// The 'LIKE' condition of 2 string values, with a '%' wildcard before the LIKE condition.
		/// For example: 'Some string like' 'like' would return a match.
		/// </summary>
		[XmlEnum("EndsWith")] EndsWith = 10,
		/// <summary>
		/// Specifies the 'IN' condition between a value and a list of values.
		/// The list of values can be supplied with the Query.AddList function, or with the Query.AddSubquery function.
		/// </summary>
		[XmlEnum("In")] In = 11,
		/// <summary>
		/// Specifies the 'NOT IN' condition between a value and a list of values.
		/// The list of values can be supplied with the Query.AddList function, or with the Query.AddSubquery function.
		/// </summary>
		[XmlEnum("NotIn")] NotIn = 12,
		/// <summary>
		/// Specifies whether a value is NULL.
		/// </summary>
		[XmlEnum("IsNULL")] IsNULL = 13,
		/// <summary>
		/// Specifies whether a value is NOT NULL.
		/// </summary>
		[XmlEnum("IsNotNULL")] IsNotNULL = 14,
		/// <summary>
		/// Same as Equal.
		/// </summary>
		Equals = Equal,
		/// <summary>
		/// Same as Equal.
		/// </summary>
		Eq = Equal,
		/// <summary>
		/// Same as NotEqual.
		/// </summary>
		NotEquals = NotEqual,
		/// <summary>
		/// Same as GreaterOrEqualThan.
		/// </summary>
		GreaterThanOrEquals = GreaterOrEqualThan,
		/// <summary>
		/// Same as GreaterOrEqualThan.
		/// </summary>
		GreaterOrEqual = GreaterOrEqualThan,
		/// <summary>
		/// Same as GreaterOrEqualThan.
		/// </summary>
		GreaterEqualThan = GreaterOrEqualThan,
		/// <summary>
		/// Same as GreaterOrEqualThan.
		/// </summary>
		GreaterThanEqual = GreaterOrEqualThan,
		/// <summary>
		/// Same as LessOrEqualThan.
		/// </summary>
		LessThanOrEquals = LessOrEqualThan,
		/// <summary>
		/// Same as LessOrEqualThan.
		/// </summary>
		LessOrEqual = LessOrEqualThan,
		/// <summary>
		/// Same as LessOrEqualThan.
		/// </summary>
		LessEqualThan = LessOrEqualThan,
		/// <summary>
		/// Same as LessOrEqualThan.
		/// </summary>
		LessThanEqual = LessOrEqualThan,
		/// <summary>
		/// Same as StartsWith.
		/// </summary>
		Starts = StartsWith,
		/// <summary>
		/// Same as EndsWith.
		/// </summary>
		Ends = EndsWith,
		/// <summary>
		/// Same as IsNULL.
		/// </summary>
		Null = IsNULL,
		/// <summary>
		/// Same as IsNULL.
		/// </summary>
		IsNull = IsNULL,
		/// <summary>
		/// Same as IsNotNULL.
		/// </summary>
		NotNull = IsNotNULL
	}

	/// <summary>
	/// Specifies the conditions by which a subquery can be imposed upon a query. Very useful for
	///	having conditions as the following, where OrderHeader joins OrderDetail on OrderNumber:
	///	"WHERE ItemNo >= ALL (SELECT ItemNo FROM OrderDetail WHERE ItemNo > 0)": 
	///	with this definition, only the orders with an ItemNo that is greater than any ItemNo in the 
	///	OrderDetail table are selected.
	/// </summary>
	public enum SubqueryCondition
	{
		/// <summary>
		/// No condition is set for the comparison of the 2 values.
		/// </summary>
		[XmlEnum("")] None = 0,
		/// <summary>
		/// The 'ALL' condition for the comparison of 2 values. This specifies that every value in the
		/// indicated parameter must satisfy the defined condition.
		/// </summary>
		[XmlEnum("All")] All = 1,
		/// <summary>
		/// The 'ANY' condition for the comparison of 2 values. This specifies that at least one value
		/// in the indicated parameter must satisfy the defined condition.
		/// </summary>
		[XmlEnum("Any")] Any = 2,
		/// <summary>
		/// The 'SOME' condition for the comparison of 2 values. This specifies that at least one value
		/// in the indicated parameter must satisfy the defined condition.
		/// </summary>
		[XmlEnum("Some")] Some	= 3,
		/// <summary>
		/// Same as None: the subquery gives the value to compare with.
		/// </summary>
		Equal = None

	}

	/// <summary>
	/// Specifies the ordering type for ordering of the SELECT result values,in the ORDER BY clause.
	/// </summary>
	public enum OrderType
	{
		/// <summary>
		/// The Ascendent ordering. This is the Default.
		/// </summary>
		[XmlEnum("Ascendent")] Ascendent = 0,
		/// <summary>
		/// The Descendent ordering.
		/// </summary>
		[XmlEnum("Descendent")] Descendent = 1,
		/// <summary>
		/// Same as Ascendent.
		/// </summary>
		Ascending = Ascendent,
		/// <summary>
		/// Same as Ascendent.
		/// </summary>
		Asc = Ascendent,
		/// <summary>
		/// Same as Ascendent.
		/// </summary>
		ASC = Ascendent,
		/// <summary>
		/// Same as Descendent.
		/// </summary>
		Descending = Descendent,
		/// <summary>
		/// Same as Descendent.
		/// </summary>
		DESC = Descendent
	}

	/// <summary>
	/// Specifies the union operator applied between the queries of a QueryUnion.
	/// </summary>
	public enum UnionType
	{
		/// <summary>
		/// The union Distinct operator. This is the Default.
		/// </summary>
		Distinct = 0,
		/// <summary>
		/// The union All operator.
		/// </summary>
		All = 1,
		/// <summary>
		/// Same as Distinct: UNION.
		/// </summary>
		Union = Distinct,
		/// <summary>
		/// Same as All: UNION ALL.
		/// </summary>
		UnionAll = All
	}

	/// <summary>
	/// Specifies the content type of the column in the grid.
	/// </summary>
	public enum GridColumnType
	{
		/// <summary>
		/// Specifies that the content type is unknown.
		/// </summary>
		[XmlEnum("")] Unknown = 0,
		/// <summary>
		/// The Business Object View content type. All view definitions are ultimately opening another view,
		/// based on the selected content's BO type.
		/// </summary>
		[XmlEnum("ViewBO")] ViewBO = 1,
		/// <summary>
		/// A valid email address, hyperlinkable with the SMTP protocol.
		/// </summary>
		[XmlEnum("Email")] Email = 2,
		/// <summary>
		/// A string representation of a URL.
		/// </summary>
		[XmlEnum("Link")] Link = 3,
		/// <summary>
		/// Specifies that the column is of the 'date' type,and has to be displayed accordingly.
		/// </summary>
		[XmlEnum("DateTime")] DateTime = 4,
		/// <summary>
		/// The column represents an xslt string result that has to be displayed as is.
		/// </summary>
		[XmlEnum("Action")] Action = 5,
		/// <summary>
		/// The column represents a user value, and has to be dressed as such.
		/// </summary>
		[XmlEnum("User")] User=6,
		/// <summary>
		/// The column represents an image, in need of an image tag.
		/// </summary>
		[XmlEnum("Image")] Image=7,
		/// <summary>
		/// The column holds a boolean value, shown as its display flags say.
		/// </summary>
		[XmlEnum("Boolean")] Boolean = 8,
		/// <summary>
		/// Same as Unknown: the value is shown as text.
		/// </summary>
		None = Unknown,
		/// <summary>
		/// Same as Unknown: the value is shown as text.
		/// </summary>
		Text = Unknown,
		/// <summary>
		/// Same as ViewBO: a link to the business object named by the display flags.
		/// </summary>
		BindTo = ViewBO,
		/// <summary>
		/// Same as Link.
		/// </summary>
		Url = Link,
		/// <summary>
		/// Same as User.
		/// </summary>
		BindToUser = User,
		/// <summary>
		/// Same as Action: the column of row operations (display flags name them).
		/// </summary>
		Operation = Action,
		/// <summary>
		/// Same as Action.
		/// </summary>
		Menu = Action,
		/// <summary>
		/// Same as Action.
		/// </summary>
		MenuSelect = Action
	}
}
