/*
 * Builds the list of business object types the given user may import: one ListItem for each type
 * that UserActions.CanImport allows, in a fixed order from Lead to Product. Each item's value is
 * the type constant, and its text is the localized navigation label, or the resource key itself
 * when no resource manager is passed.
 */
using System;
using System.Web.UI.WebControls;
using mivilio.CRM.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web.utils
{
	public class ImportDataBOTypes
	{
		public const string Lead="Lead";
		public const string Contact="Contact";
		public const string Account="Account";
		public const string Opportunity="Opportunity";
		public const string Case="Case";
		public const string Product="Product";

		public static ListItem[] GetListItems(ICRMUser user,CRMWebResourceManager Res)
		{
			ListItemCollection items=new ListItemCollection();
			if (UserActions.CanImport(user, Lead) )
				items.Add(new ListItem(GetString(Res, "Navigation.Leads"), Lead));
			if (UserActions.CanImport(user, Contact) )
				items.Add(new ListItem(GetString(Res, "Navigation.Contacts"), Contact));
			if (UserActions.CanImport(user, Account) )
				items.Add(new ListItem(GetString(Res, "Navigation.Accounts"), Account));
			if (UserActions.CanImport(user, Opportunity) )
				items.Add(new ListItem(GetString(Res, "Navigation.Opportunities"),Opportunity));
			if (UserActions.CanImport(user, Case) )
				items.Add(new ListItem(GetString(Res, "Navigation.Cases"), Case));
			if (UserActions.CanImport(user, Product) )
				items.Add(new ListItem(GetString(Res, "Navigation.Products"), Product));

			// Copies the items into an array; when the user may import nothing, the result is an
			// empty array, not null.
			ListItem[] result=new ListItem[items.Count];
			items.CopyTo(result, 0);
			return result;
		}

		private static string GetString(CRMWebResourceManager Res, string key)
		{
			if( Res!=null )
				return Res.GetString(key);

			// Without a resource manager, the key itself becomes the display text, e.g.
			// "Navigation.Leads".
			return key;
		}

	}
}
