using System;
using System.Data;

namespace mivilio.CRM.Security
{
	/// <summary>
	/// ObjectManager and Object will implement this class
	/// </summary>
	public interface IObjectDAO
	{
		/// <summary>
		/// return a newly created object
		/// </summary>
		/// <returns>a dataset</returns>
		DataSet Create(DataSet ds);

		/// <summary>
		/// Update the data into SQL server
		/// </summary>
		/// <param name="ds"></param>
		void Update(DataSet ds);

		/// <summary>
		/// Returns the requested object
		/// </summary>
		/// <param name="ID">the Unique ID</param>
		/// <returns>A dataset that contains all the data of that object</returns>
		DataSet GetData(string ID);

		/// <summary>
		/// Returns the requested object
		/// </summary>
		/// <param name="ID">the Unique ID</param>
		/// <returns>A dataset that contains all the data of that object</returns>
		DataSet GetData(long ID);

		/// <summary>
		/// Remove an object by it's unique ID
		/// </summary>
		/// <param name="ID">the Unique ID</param>
		void Remove(string ID);
	}

}
