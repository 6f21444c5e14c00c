using System;

namespace Telerik.WebControls.Ide.IntelliSense.RadAjax
{
	/// <summary>
	/// Detects whether the RadControlAutoIntelliSenser class is compiled or referenced.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
	internal class RadControlAutoIntelliSenseAttribute : Attribute
	{
		string _ControlSpecifficNamespace = string.Empty;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="RadControlAutoIntelliSenseAttribute">RadControlAutoIntelliSenseAttribute</see> class.
		/// </summary>
		/// <param name="intellisenseNamespace">The namespace of the IntelliSense comment classes.</param>
		public RadControlAutoIntelliSenseAttribute(string intellisenseNamespace)
		{
			// Stored exactly as given. A null argument replaces the initial empty string with
			// null.
			_ControlSpecifficNamespace = intellisenseNamespace;
		}

		/// <summary>
		/// Gets the namespace control specific intellisense comments classes.
		/// </summary>
		public string ControlSpecifficNamespace
		{
			get
			{
				return _ControlSpecifficNamespace;
			}
		}
	}
}
