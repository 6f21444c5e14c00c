namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// An item of the 'SELECT' clause: a SelectColumn, a SelectTable or a SelectValue.
	/// </summary>
	public interface ISelectObject
	{
	}
}
