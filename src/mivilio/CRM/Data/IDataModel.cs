/*
 * Contract for a model's schema stream and field metadata, which DataModel implements.
 */
using System.IO;
using mivilio.CRM.Data.Collections;

namespace mivilio.CRM.Data
{
	public interface IDataModel
	{
		Stream ObjectSchema {get;}
		DataFieldsCollection Fields { get;}
	}
}
