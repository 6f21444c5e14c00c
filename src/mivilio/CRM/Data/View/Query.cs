using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// Defines a SELECT query: select list, joins, conditions, grouping, ordering and parameters.
	/// Used as a subquery when it is the value of a Filter (see Condition).
	/// This object can be serialized to XML, in order to be stored for later use.
	/// </summary>
	[XmlRootAttribute("Query", Namespace="http://www.dataview.example")]
	public sealed class Query
	{
		/// <summary>
		/// Creates the Query object.
		/// </summary>
		public Query() : this(SubqueryCondition.None)
		{
		}

		/// <summary>
		/// Creates a Query used as a subquery with the given condition.
		/// </summary>
		public Query(SubqueryCondition condition)
		{
			this.condition = condition;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the 'SELECT' list; when empty, all columns are selected.
		/// </summary>
		[XmlElementAttribute("Select")]
		public Select Select
		{
			get { return this.select; }
			set { this.select = value; }
		}

		/// <summary>
		/// Gets the joins of the 'FROM' clause.
		/// </summary>
		[XmlArray("Join"), XmlArrayItem("JoinKey")]
		public Join Join
		{
			get { return this.join; }
		}

		/// <summary>
		/// Gets or sets the 'WHERE' conditions.
		/// </summary>
		[XmlElementAttribute("Where")]
		public Filters Where
		{
			get { return this.where; }
			set { this.where = value; }
		}

		/// <summary>
		/// Gets the 'GROUP BY' columns.
		/// </summary>
		[XmlArray("GroupBy"), XmlArrayItem("GroupByColumn")]
		public GroupBy GroupBy
		{
			get { return this.groupBy; }
		}

		/// <summary>
		/// Gets or sets the 'HAVING' conditions.
		/// </summary>
		[XmlElementAttribute("Having")]
		public Filters Having
		{
			get { return this.having; }
			set { this.having = value; }
		}

		/// <summary>
		/// Gets or sets the 'ORDER BY' columns.
		/// </summary>
		[XmlArray("OrderBy"), XmlArrayItem("OrderByColumn")]
		public OrderBy OrderBy
		{
			get { return this.orderBy; }
			set { this.orderBy = value; }
		}

		/// <summary>
		/// Gets or sets the query parameters.
		/// </summary>
		[XmlArray("Parameters"), XmlArrayItem("Parameter")]
		public Parameters Parameters
		{
			get { return this.parameters; }
			set { this.parameters = value; }
		}

		/// <summary>
		/// Gets or sets the condition applied when this query is a subquery.
		/// </summary>
		[XmlAttribute("condition")]
		public SubqueryCondition Condition
		{
			get { return this.condition; }
			set { this.condition = value; }
		}

		#endregion

		/// <summary>
		/// Creates a Query object by processing an XML.
		/// </summary>
		public static Query LoadFromXml(string xml)
		{
			//first check for valid XML
			if (xml == null)
				throw new ArgumentNullException("xml");

			// Only an XmlException from Load yields an empty Query; errors that Deserialize wraps
			// in InvalidOperationException, and an unknown find operator, propagate.
			Query result = null;
			try
			{
				//then generate a query from the xml
				XmlSerializer ser = new XmlSerializer(typeof(Query));
				StringReader stringReader = new StringReader(xml);
				XmlTextReader textReader = new XmlTextReader(stringReader);
				// Keeps the document from resolving external entities or DTDs while it loads.
				textReader.XmlResolver = null;

				XmlDocument doc = new XmlDocument();
				doc.Load(textReader);
				// The string is parsed once to read the root name; the serializer then reads it
				// again from a new reader, since the first one is consumed.
				if (doc.DocumentElement.LocalName == "crmweb_find")
					result = LoadFromFindXml(doc.DocumentElement);
				else
					result = ser.Deserialize(new StringReader(xml)) as Query;
			}
			catch (XmlException)
			{
				//an error occured in parsing the xml
				//return an empty query
				result = new Query();
			}

			return result;
		}

		/// <summary>
		/// Reads the find XML of the web pages: the first child holds the filters
		/// (&lt;Filter field="a,b" operator="EQUAL" value="..."/&gt;, several fields are ORed), the last child,
		/// when there are two, the ordering (&lt;Order name="..." direction="ASCENDENT|DESCENDENT"/&gt;).
		/// </summary>
		private static Query LoadFromFindXml(XmlElement find)
		{
			Query result = new Query();
			// The first and last child nodes are taken as they are; with a single child, orders
			// equals filters and no ordering is read.
			XmlNode filters = find.FirstChild;
			if (filters != null)
			{
				foreach (XmlNode node in filters.ChildNodes)
				{
					XmlElement filter = node as XmlElement;
					if (filter == null)
						continue;

					// A missing operator attribute reads as "" and, like any unknown name, throws
					// ArgumentException.
					Operator op = FindOperator(filter.GetAttribute("operator"));
					// Each Filter element becomes one OR group over its fields, e.g. field="name,
					// email" with EQUAL gives name = value OR email = value; a field list with no
					// names adds an empty group.
					Filters fields = new Filters(Operator.Or);
					foreach (string field in filter.GetAttribute("field").Split(','))
						if (field.Trim().Length > 0)
							fields.Add(new Filter(field.Trim(), op, filter.GetAttribute("value")));
					result.Where.Add(fields);
				}
			}

			XmlNode orders = find.LastChild;
			if (orders != null && orders != filters)
			{
				foreach (XmlNode node in orders.ChildNodes)
				{
					XmlElement order = node as XmlElement;
					if (order != null)
						result.OrderBy.Add(new OrderByColumn(order.GetAttribute("name").Trim(),
							order.GetAttribute("direction").ToUpper() == "DESCENDENT" ? OrderType.Descendent : OrderType.Ascendent));
				}
			}
			return result;
		}

		/// <summary>
		/// The operator of a find XML filter.
		/// </summary>
		private static Operator FindOperator(string op)
		{
			switch (op.ToUpper())
			{
				case "STARTS WITH":
					return Operator.StartsWith;
				case "EQUAL":
					return Operator.Equal;
				case "NOT EQUAL":
					return Operator.NotEqual;
				case "GREATER THAN":
					return Operator.GreaterThan;
				case "LESS THAN":
					return Operator.LessThan;
				case "GREATER OR EQUAL":
					return Operator.GreaterOrEqualThan;
				case "LESS OR EQUAL":
					return Operator.LessOrEqualThan;
				case "CONTAINS":
					return Operator.Contains;
				case "IN":
					return Operator.In;
				default:
					throw new ArgumentException("Unknown find operator: " + op, "op");
			}
		}

		/// <summary>
		/// Overriden ToString method to generate the XML for the query, read back by LoadFromXml.
		/// </summary>
		public override string ToString()
		{
			//serialize the entire query to XML
			XmlSerializer ser = new XmlSerializer(typeof(Query));
			StringWriter stringWriter = new StringWriter();
			XmlTextWriter textWriter = new XmlTextWriter(stringWriter);
			ser.Serialize(textWriter, this);
			// Close flushes the writer before the StringWriter's text is read.
			textWriter.Close();

			//return the xml string
			return stringWriter.ToString();
		}

		/// <summary>
		/// Every part starts non-null; Join and GroupBy have no setter, so the serializer fills
		/// these instances.
		/// </summary>
		private Select select = new Select();
		private Join join = new Join();
		private Filters where = new Filters();
		private GroupBy groupBy = new GroupBy();
		private Filters having = new Filters();
		private OrderBy orderBy = new OrderBy();
		private Parameters parameters = new Parameters();
		private SubqueryCondition condition;
	}
}
