/*
 * Read-only contract exposing an activity's identifier, subject and due date.
 */
namespace mivilio.CRM.Data
{
	public interface IActivity
	{
		string UniqueID   {get;}
		string Subject    {get;}
		System.DateTime DateDue     {get;}
	}
  
}
