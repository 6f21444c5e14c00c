using System;
using System.Collections;
using System.Xml.Serialization;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// The parameters of a query. A filter value "[ID]" refers to the parameter of that ID.
	/// </summary>
	public sealed class Parameters : ICollection
	{
		private ArrayList parameters = new ArrayList();

		/// <summary>
		/// Adds a parameter.
		/// </summary>
		public int Add(Parameter parameter)
		{
			if (parameter == null)
				throw new ArgumentNullException("parameter");

			return this.parameters.Add(parameter);
		}

		/// <summary>
		/// Tells whether a parameter with the given ID is defined.
		/// </summary>
		public bool Contains(string id)
		{
			// IDs are compared with ordinal string equality, so case matters; Add accepts
			// duplicates, so true means at least one match.
			foreach (Parameter parameter in this.parameters)
				if (parameter.ID == id)
					return true;

			return false;
		}

		/// <summary>
		/// Removes all parameters.
		/// </summary>
		public void Clear()
		{
			this.parameters.Clear();
		}

		/// <summary>
		/// Gets a parameter by its index.
		/// </summary>
		public Parameter this[int index]
		{
			get { return (Parameter)this.parameters[index]; }
		}

		#region ICollection Members

		/// <summary>
		/// The number of parameters.
		/// </summary>
		public int Count
		{
			get { return this.parameters.Count; }
		}

		bool ICollection.IsSynchronized
		{
			get { return this.parameters.IsSynchronized; }
		}

		object ICollection.SyncRoot
		{
			get { return this.parameters.SyncRoot; }
		}

		void ICollection.CopyTo(Array array, int index)
		{
			this.parameters.CopyTo(array, index);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.parameters.GetEnumerator();
		}

		#endregion
	}

	/// <summary>
	/// A named, typed query parameter; its value is set before the query runs.
	/// </summary>
	public sealed class Parameter
	{
		string id;
		string name;
		Type type;
		object val;

		/// <summary>
		/// Creates an empty parameter.
		/// </summary>
		public Parameter()
		{
		}

		/// <summary>
		/// Creates a parameter of the given ID and type.
		/// </summary>
		public Parameter(string id, Type type)
		{
			this.id = id;
			// The display name starts equal to the ID.
			this.name = id;
			this.type = type;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the ID.
		/// </summary>
		[XmlAttribute("id")]
		public string ID
		{
			get { return this.id; }
			set { this.id = value; }
		}

		/// <summary>
		/// Gets or sets the name shown to the user.
		/// </summary>
		[XmlAttribute("name")]
		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		/// <summary>
		/// Gets or sets the type of the value.
		/// </summary>
		[XmlIgnore]
		public Type Type
		{
			// XmlSerializer cannot write a System.Type, so TypeName carries it instead.
			get { return this.type; }
			set { this.type = value; }
		}

		/// <summary>
		/// The type as it is written to XML.
		/// </summary>
		[XmlAttribute("type")]
		public string TypeName
		{
			// Written as the full name plus the simple assembly name, with no version or key;
			// typeof(string) gives "System.String, " followed by its assembly's name.
			get { return this.type == null ? null : this.type.FullName + ", " + this.type.Assembly.GetName().Name; }
			// Type.GetType returns null for a name it cannot resolve, so an unknown type in the
			// XML leaves Type null instead of failing.
			set { this.type = value == null ? null : Type.GetType(value); }
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		[XmlElement("Value")]
		public object Value
		{
			get { return this.val; }
			set { this.val = value; }
		}

		#endregion
	}
}
