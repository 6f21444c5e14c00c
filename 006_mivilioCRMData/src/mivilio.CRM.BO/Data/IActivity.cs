namespace mivilio.CRM.Data
{
	public interface IActivity
	{
		string Subject    {get;}
		System.DateTime DateDue     {get;}
	}
  
}
