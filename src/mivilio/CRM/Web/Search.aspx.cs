/*
 * Runs a free-text search across ten kinds of CRM records and shows each kind that has hits in its
 * own panel and grid. On the first request Page_Load checks the text length, then calls
 * CreateSearchUserViews with no type to query every kind, and then binds the grids. Later grid
 * requests come back through Grid_NeedDataSource, which maps the grid to its record type with
 * GridType and re-runs only that kind's query. The searchText field is read from the request on
 * every load and is the shared input for searching, refreshing and the delete handlers. Each
 * grid's DeleteIDs event goes through a thin wrapper to a per-type delete method that removes
 * records and rebinds that grid.
 */
using System;
using System.Web.UI.WebControls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.ServerControls;
using mivilio.CRM.Web.utils;
using Telerik.WebControls;

namespace mivilio.CRM.Web
{
	public class SearchResultsPage : alsaLixPage
	{
		/// <summary>
		/// Shortest query that is searched: "ab" is searched, while "a" or an empty value shows the
		/// too-short message instead.
		/// </summary>
		protected const int minSearchTextLength = 2;
		protected Panel _Contacts;
		protected Panel _Leads;
		protected Panel _Opportunities;
		protected Panel _Cases;
		protected Panel _Products;
		protected Panel _Documents;
		protected Panel _Accounts;
		protected CRMWebGrid _dgContacts;
		protected CRMWebGrid _dgLeads;
		protected CRMWebGrid _dgOpportunities;
		protected CRMWebGrid _dgCases;
		protected CRMWebGrid _dgProducts;
		protected CRMWebGrid _dgDocuments;
		protected CRMWebGrid _dgAccounts;
		protected Label _lblViewAccounts;
		protected Label _lblContacts;
		protected Label _lblViewLeads;
		protected Label _lblOpportunities;
		protected Label _lblCases;
		protected Label _lblProducts;
		protected Label _lblSearchResults;
		protected Label _lblDocuments;
		/// <summary>
		/// Search text from the request's stxt value after URL decoding, and never null once
		/// Page_Load has run. Grid_NeedDataSource and the delete methods reuse it, so a refresh or
		/// an "__All__" delete works on the same query the page was opened with.
		/// </summary>
		protected string searchText;
		protected global::System.Web.UI.WebControls.Label _lblCampaigns;
		protected global::mivilio.CRM.Web.ServerControls.CRMWebGrid _dgCampaigns;
		protected global::System.Web.UI.WebControls.Panel _Campaigns;
		protected global::System.Web.UI.WebControls.Label _lblTasks;
		protected global::mivilio.CRM.Web.ServerControls.CRMWebGrid _dgTasks;
		protected global::System.Web.UI.WebControls.Panel _Tasks;
		protected global::System.Web.UI.WebControls.Label _lblEvents;
		protected global::mivilio.CRM.Web.ServerControls.CRMWebGrid _dgEvents;
		protected global::System.Web.UI.WebControls.Panel _Events;
		protected global::System.Web.UI.WebControls.Label _lblAccounts;
		protected global::System.Web.UI.WebControls.Label _lblLeads;

		private void Page_Load(object sender, EventArgs e)
		{
			// Response.Redirect with a single argument ends the response, so an unauthenticated
			// request never reaches the search below.
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");
			searchText = Server.UrlDecode(Request["stxt"]);
			// A missing stxt value is treated as empty, so the length check needs no null test and
			// falls into the too-short branch.
			if(searchText == null)
				searchText = "";
			// Searching and binding happen here only on the first request; postbacks and grid
			// callbacks get their data through Grid_NeedDataSource instead.
			if(!IsPostBack)
			{
				if(searchText.Length >= minSearchTextLength)
				{
					// The query is HTML-encoded before going into the label, so it shows as typed
					// text rather than as markup.
					_lblSearchResults.Text = string.Format(Resources.GetString("SearchResultsPage.SeachResultsFor"), Server.HtmlEncode(searchText));
					// Passing null searches every kind and first hides all panels. A result of
					// zero means no kind had hits, so the no-items note is appended.
					if(CreateSearchUserViews(null) == 0)
						_lblSearchResults.Text += " " + Resources.GetString("SearchResultsPage.NoItems");
					// Binding happens after CreateSearchUserViews has set DataView and DataSource
					// on every grid whose kind had hits.
					_dgAccounts.DataBind();
					_dgContacts.DataBind();
					_dgLeads.DataBind();
					_dgCampaigns.DataBind();
					_dgOpportunities.DataBind();
					_dgCases.DataBind();
					_dgProducts.DataBind();
					_dgDocuments.DataBind();
					_dgTasks.DataBind();
					_dgEvents.DataBind();
				}
				else
				{
					_lblSearchResults.Text = string.Format(Resources.GetString("SearchResultsPage.SearchCriteriaToShort"), minSearchTextLength.ToString());
					_lblSearchResults.CssClass = "errorMessage";
				}
			}
		}

		protected override void OnInit(EventArgs e)
		{
			// InitializeComponent runs before base.OnInit, so the Load, DeleteIDs and
			// NeedDataSource handlers are attached before any of those events can fire.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// All ten grids share one NeedDataSource handler, which tells them apart by reference in
		/// GridType. Each DeleteIDs event gets its own wrapper because the delete logic is per
		/// type.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
			this._dgAccounts.DeleteIDs += new mivilio.CRM.Web.ServerControls.CRMWebGridDeleteIDs(this._dgAccounts_DeleteIDs);
			this._dgContacts.DeleteIDs += new mivilio.CRM.Web.ServerControls.CRMWebGridDeleteIDs(this._dgContacts_DeleteIDs);
			this._dgLeads.DeleteIDs += new mivilio.CRM.Web.ServerControls.CRMWebGridDeleteIDs(this._dgLeads_DeleteIDs);
			this._dgOpportunities.DeleteIDs += new mivilio.CRM.Web.ServerControls.CRMWebGridDeleteIDs(this._dgOpportunities_DeleteIDs);
			this._dgCases.DeleteIDs += new mivilio.CRM.Web.ServerControls.CRMWebGridDeleteIDs(this._dgCases_DeleteIDs);
			this._dgProducts.DeleteIDs += new mivilio.CRM.Web.ServerControls.CRMWebGridDeleteIDs(this._dgProducts_DeleteIDs);
			this._dgDocuments.DeleteIDs += new mivilio.CRM.Web.ServerControls.CRMWebGridDeleteIDs(this._dgDocuments_DeleteIDs);
			this._dgCampaigns.DeleteIDs += new mivilio.CRM.Web.ServerControls.CRMWebGridDeleteIDs(this._dgCampaigns_DeleteIDs);
			this._dgTasks.DeleteIDs += new mivilio.CRM.Web.ServerControls.CRMWebGridDeleteIDs(this._dgTasks_DeleteIDs);
			this._dgEvents.DeleteIDs += new mivilio.CRM.Web.ServerControls.CRMWebGridDeleteIDs(this._dgEvents_DeleteIDs);
			this._dgAccounts.NeedDataSource += new GridNeedDataSourceEventHandler(Grid_NeedDataSource);
			this._dgContacts.NeedDataSource += new GridNeedDataSourceEventHandler(Grid_NeedDataSource);
			this._dgLeads.NeedDataSource += new GridNeedDataSourceEventHandler(Grid_NeedDataSource);
			this._dgOpportunities.NeedDataSource += new GridNeedDataSourceEventHandler(Grid_NeedDataSource);
			this._dgCases.NeedDataSource += new GridNeedDataSourceEventHandler(Grid_NeedDataSource);
			this._dgProducts.NeedDataSource += new GridNeedDataSourceEventHandler(Grid_NeedDataSource);
			this._dgDocuments.NeedDataSource += new GridNeedDataSourceEventHandler(Grid_NeedDataSource);
			this._dgCampaigns.NeedDataSource += new GridNeedDataSourceEventHandler(Grid_NeedDataSource);
			this._dgTasks.NeedDataSource += new GridNeedDataSourceEventHandler(Grid_NeedDataSource);
			this._dgEvents.NeedDataSource += new GridNeedDataSourceEventHandler(Grid_NeedDataSource);
		}

		/// <summary>
		/// Maps a grid instance to the record type it lists by comparing references against the ten
		/// grid fields. A grid that is none of them yields null, which CreateSearchUserViews reads
		/// as a request to search every kind and hide all panels first.
		/// </summary>
		private Type GridType(CRMWebGrid grid)
		{
			Type type = null;
			if(_dgAccounts == grid)
				type = typeof(Account);
			else if(_dgContacts == grid)
				type = typeof(Contact);
			else if(_dgLeads == grid)
				type = typeof(Lead);
			else if(_dgCampaigns == grid)
				type = typeof(Campaign);
			else if(_dgOpportunities == grid)
				type = typeof(Opportunity);
			else if(_dgCases == grid)
				type = typeof(Case);
			else if(_dgProducts == grid)
				type = typeof(Product);
			else if(_dgDocuments == grid)
				type = typeof(Document);
			else if(_dgTasks == grid)
				type = typeof(Task);
			else if(_dgEvents == grid)
				type = typeof(Event);
			return type;
		}

		/// <summary>
		/// Builds and runs a search per record type and attaches the results to the matching grid;
		/// type limits the work to one kind, and null means all kinds. Returns the number of kinds
		/// shown, not the number of records. For example, with 3 accounts, 0 contacts and 2 tasks
		/// found on a normal request, the result is 2.
		/// </summary>
		private int CreateSearchUserViews(Type type)
		{
			if(type == null)
			{
				// Panels start hidden only for a full search, and each block below shows its panel
				// again when it has hits. A single-type refresh leaves the other panels as they
				// were.
				_Accounts.Visible = false;
				_Documents.Visible = false;
				_Products.Visible = false;
				_Cases.Visible = false;
				_Opportunities.Visible = false;
				_Leads.Visible = false;
				_Campaigns.Visible = false;
				_Contacts.Visible = false;
				_Tasks.Visible = false;
				_Events.Visible = false;
			}

			// A fresh Report is made for each kind, so the view and find XML of one kind never
			// carry into the next.
			Report rep = null;
			int RecordsFound = 0;
			// Each kind is gated first by the user's access right for it, then by the requested
			// type. Every block follows the same pattern: build the search view into the report,
			// fetch matches with the report's find XML, then hand both the view and the collection
			// to the grid.
			if(UserActions.CanAccess(User, "Account"))
				if(type == typeof(Account) || type == null)
				{
					rep = new Report(User);
					UserViewCreator.CreateSearchView(typeof(Account), searchText, rep);
					AccountsCollection accounts = Account.Find(User, rep.FindXml());
					// An Ajax request on this grid keeps the panel and the binding even with no
					// matches, so a grid refreshing through a callback still receives its possibly
					// empty data source and stays visible. A plain request shows the panel only
					// when something was found.
					if((accounts != null && accounts.Count > 0) || _dgAccounts.IsAjaxRequest)
					{
						_dgAccounts.DataView = rep.View;
						_dgAccounts.DataSource = accounts;
						_Accounts.Visible = true;
						RecordsFound++;
					}
				}
			if(UserActions.CanAccess(User, "Contact"))
				if(type == typeof(Contact) || type == null)
				{
					rep = new Report(User);
					UserViewCreator.CreateSearchView(typeof(Contact), searchText, rep);
					ContactsCollection contacts = Contact.Find(User, rep.FindXml());
					if((contacts != null && contacts.Count > 0) || _dgContacts.IsAjaxRequest)
					{
						_dgContacts.DataView = rep.View;
						_dgContacts.DataSource = contacts;
						_Contacts.Visible = true;
						RecordsFound++;
					}
				}
			if(UserActions.CanAccess(User, "Lead"))
				if(type == typeof(Lead) || type == null)
				{
					rep = new Report(User);
					UserViewCreator.CreateSearchView(typeof(Lead), searchText, rep);
					LeadsCollection leads = Lead.Find(User, rep.FindXml());
					if((leads != null && leads.Count > 0) || _dgLeads.IsAjaxRequest)
					{
						_dgLeads.DataView = rep.View;
						_dgLeads.DataSource = leads;
						_Leads.Visible = true;
						RecordsFound++;
					}
				}
			if(UserActions.CanAccess(User, "Campaign"))
				if(type == typeof(Campaign) || type == null)
				{
					rep = new Report(User);
					UserViewCreator.CreateSearchView(typeof(Campaign), searchText, rep);
					Data.Collections.CampaignCollection campaigns = Campaign.Find(User, rep.FindXml());
					if((campaigns != null && campaigns.Count > 0) || _dgCampaigns.IsAjaxRequest)
					{
						_dgCampaigns.DataView = rep.View;
						_dgCampaigns.DataSource = campaigns;
						_Campaigns.Visible = true;
						RecordsFound++;
					}
				}
			if(UserActions.CanAccess(User, "Opportunity"))
				if(type == typeof(Opportunity) || type == null)
				{
					rep = new Report(User);
					UserViewCreator.CreateSearchView(typeof(Opportunity), searchText, rep);
					OpportunitiesCollection opportunities = Opportunity.Find(User, rep.FindXml());
					if((opportunities != null && opportunities.Count > 0) || _dgOpportunities.IsAjaxRequest)
					{
						_dgOpportunities.DataView = rep.View;
						_dgOpportunities.DataSource = opportunities;
						_Opportunities.Visible = true;
						RecordsFound++;
					}
				}
			if(UserActions.CanAccess(User, "Case"))
				if(type == typeof(Case) || type == null)
				{
					rep = new Report(User);
					UserViewCreator.CreateSearchView(typeof(Case), searchText, rep);
					CasesCollection cases = Data.Case.Find(User, rep.FindXml());
					if((cases != null && cases.Count > 0) || _dgCases.IsAjaxRequest)
					{
						_dgCases.DataView = rep.View;
						_dgCases.DataSource = cases;
						_Cases.Visible = true;
						RecordsFound++;
					}
				}
			if(UserActions.CanAccess(User, "Product"))
				if(type == typeof(Product) || type == null)
				{
					rep = new Report(User);
					UserViewCreator.CreateSearchView(typeof(Product), searchText, rep);
					ProductsCollection products = Product.Find(User, rep.FindXml());
					if((products != null && products.Count > 0) || _dgProducts.IsAjaxRequest)
					{
						_dgProducts.DataView = rep.View;
						_dgProducts.DataSource = products;
						_Products.Visible = true;
						RecordsFound++;
					}
				}
			if(UserActions.CanAccess(User, "Document"))
				if(type == typeof(Document) || type == null)
				{
					rep = new Report(User);
					UserViewCreator.CreateSearchView(typeof(Document), searchText, rep);
					DocumentsCollection documents = Document.Find(User, rep.FindXml());
					if((documents != null && documents.Count > 0) || _dgDocuments.IsAjaxRequest)
					{
						_dgDocuments.DataView = rep.View;
						_dgDocuments.DataSource = documents;
						_Documents.Visible = true;
						RecordsFound++;
					}
				}
			// Tasks and events have no UserActions.CanAccess gate here and follow only the type
			// filter.
			if(type == typeof(Task) || type == null)
			{
				rep = new Report(User);
				UserViewCreator.CreateSearchView(typeof(Task), searchText, rep);
				TasksCollection tasks = Task.Find(User, rep.FindXml());
				if((tasks != null && tasks.Count > 0) || _dgTasks.IsAjaxRequest)
				{
					_dgTasks.DataView = rep.View;
					_dgTasks.DataSource = tasks;
					_Tasks.Visible = true;
					RecordsFound++;
				}
			}
			if(type == typeof(Event) || type == null)
			{
				rep = new Report(User);
				UserViewCreator.CreateSearchView(typeof(Event), searchText, rep);
				EventsCollection events = Event.Find(User, rep.FindXml());
				if((events != null && events.Count > 0) || _dgEvents.IsAjaxRequest)
				{
					_dgEvents.DataView = rep.View;
					_dgEvents.DataSource = events;
					_Events.Visible = true;
					RecordsFound++;
				}
			}
			return RecordsFound;
		}

		/// <summary>
		/// Handles data requests from every grid by re-running the search for that grid's type
		/// only. With text under the minimum nothing is assigned, matching Page_Load, which showed
		/// no results for such text.
		/// </summary>
		private void Grid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
		{
			if(searchText.Length >= minSearchTextLength)
				CreateSearchUserViews(GridType((CRMWebGrid)source));
		}

		/// <summary>
		/// Removes records of one type for the current search and then rebinds the grid. When the
		/// first ID is "__All__", every record the search currently matches is removed, found again
		/// with a freshly built search report. Any other array is a list of unique IDs removed one
		/// by one. A null or empty array removes nothing but still rebinds.
		/// </summary>
		private void _dgAccounts_Delete(string[] uniqueIDs)
		{
			Report _rep = new Report(User);
			UserViewCreator.CreateSearchView(typeof(Account), searchText, _rep);
			// The report is built before the ID check but is used only on the "__All__" path.
			if(uniqueIDs != null && uniqueIDs.Length > 0)
				if(uniqueIDs[0] == "__All__")
				{
					AccountsCollection accounts = Account.Find(User, _rep.FindXml());
					for(int i = 0; i < accounts.Count; i++)
						Account.Remove(User, accounts.UniqueID(i));
				}
				else
					for(int i = 0; i < uniqueIDs.Length; i++)
						Account.Remove(User, uniqueIDs[i]);
			// Rebind refreshes the grid after the removals; its data comes from the NeedDataSource
			// handler, which re-runs the search.
			_dgAccounts.Rebind();
		}

		/// <summary>
		/// Contacts use the same "__All__" or explicit-ID handling as accounts.
		/// </summary>
		private void _dgContacts_Delete(string[] uniqueIDs)
		{
			Report _rep = new Report(User);
			UserViewCreator.CreateSearchView(typeof(Contact), searchText, _rep);
			if(uniqueIDs != null && uniqueIDs.Length > 0)
				if(uniqueIDs[0] == "__All__")
				{
					ContactsCollection contacts = Contact.Find(User, _rep.FindXml());
					for(int i = 0; i < contacts.Count; i++)
						Contact.Remove(User, contacts.UniqueID(i));
				}
				else
					for(int i = 0; i < uniqueIDs.Length; i++)
						Contact.Remove(User, uniqueIDs[i]);
			_dgContacts.Rebind();
		}

		private void _dgLeads_Delete(string[] uniqueIDs)
		{
			Report _rep = new Report(User);
			UserViewCreator.CreateSearchView(typeof(Lead), searchText, _rep);
			if(uniqueIDs != null && uniqueIDs.Length > 0)
				if(uniqueIDs[0] == "__All__")
				{
					LeadsCollection leads = Lead.Find(User, _rep.FindXml());
					for(int i = 0; i < leads.Count; i++)
						Lead.Remove(User, leads.UniqueID(i));
				}
				else
					for(int i = 0; i < uniqueIDs.Length; i++)
						Lead.Remove(User, uniqueIDs[i]);
			_dgLeads.Rebind();
		}

		/// <summary>
		/// On "__All__" the match list is fetched once before the loop, and each entry is removed
		/// by its unique ID.
		/// </summary>
		private void _dgOpportunities_Delete(string[] uniqueIDs)
		{
			Report _rep = new Report(User);
			UserViewCreator.CreateSearchView(typeof(Opportunity), searchText, _rep);
			if(uniqueIDs != null && uniqueIDs.Length > 0)
				if(uniqueIDs[0] == "__All__")
				{
					OpportunitiesCollection opportunities = Opportunity.Find(User, _rep.FindXml());
					for(int i = 0; i < opportunities.Count; i++)
						Opportunity.Remove(User, opportunities.UniqueID(i));
				
				}
				else
					for(int i = 0; i < uniqueIDs.Length; i++)
						Opportunity.Remove(User, uniqueIDs[i]);
			_dgOpportunities.Rebind();
		}

		private void _dgCases_Delete(string[] uniqueIDs)
		{
			Report _rep = new Report(User);
			UserViewCreator.CreateSearchView(typeof(Case), searchText, _rep);
			if(uniqueIDs != null && uniqueIDs.Length > 0)
				if(uniqueIDs[0] == "__All__")
				{
					CasesCollection cases = Data.Case.Find(User, _rep.FindXml());
					for(int i = 0; i < cases.Count; i++)
						Data.Case.Remove(User, cases.UniqueID(i));
				
				}
				else
					for(int i = 0; i < uniqueIDs.Length; i++)
						Data.Case.Remove(User, uniqueIDs[i]);
			_dgCases.Rebind();
		}

		private void _dgProducts_Delete(string[] uniqueIDs)
		{
			Report _rep = new Report(User);
			UserViewCreator.CreateSearchView(typeof(Product), searchText, _rep);
			if(uniqueIDs != null && uniqueIDs.Length > 0)
				if(uniqueIDs[0] == "__All__")
				{
					ProductsCollection products = Product.Find(User, _rep.FindXml());
					for(int i = 0; i < products.Count; i++)
						Product.Remove(User, products.UniqueID(i));
				}
				else
					for(int i = 0; i < uniqueIDs.Length; i++)
						Product.Remove(User, uniqueIDs[i]);
			_dgProducts.Rebind();
		}

		/// <summary>
		/// Each document's stored file is removed through DocumentsPage.RemoveFromDisk before its
		/// record is removed, on both the "__All__" path and the explicit-ID path.
		/// </summary>
		private void _dgDocuments_Delete(string[] uniqueIDs)
		{
			Report _rep = new Report(User);
			UserViewCreator.CreateSearchView(typeof(Document), searchText, _rep);
			if(uniqueIDs != null && uniqueIDs.Length > 0)
				if(uniqueIDs[0] == "__All__")
				{
					DocumentsCollection Documents = Document.Find(User, _rep.FindXml());
					for(int i = 0; i < Documents.Count; i++)
					{
						DocumentsPage.RemoveFromDisk(User, Documents.UniqueID(i));
						Document.Remove(User, Documents.UniqueID(i));
					}
				}
				else
					for(int i = 0; i < uniqueIDs.Length; i++)
					{
						DocumentsPage.RemoveFromDisk(User, uniqueIDs[i]);
						Document.Remove(User, uniqueIDs[i]);
					}
			_dgDocuments.Rebind();
		}

		private void _dgCampaigns_Delete(string[] uniqueIDs)
		{
			Report _rep = new Report(User);
			UserViewCreator.CreateSearchView(typeof(Campaign), searchText, _rep);
			if(uniqueIDs != null && uniqueIDs.Length > 0)
				if(uniqueIDs[0] == "__All__")
				{
					CampaignCollection campaigns = Campaign.Find(User, _rep.FindXml());
					for(int i = 0; i < campaigns.Count; i++)
						Campaign.Remove(User, campaigns.UniqueID(i));
				}
				else
					for(int i = 0; i < uniqueIDs.Length; i++)
						Campaign.Remove(User, uniqueIDs[i]);
			_dgCampaigns.Rebind();
		}

		/// <summary>
		/// Tasks follow the same pattern, with the search view built from typeof(Task) so "__All__"
		/// matches the tasks grid's query.
		/// </summary>
		private void _dgTasks_Delete(string[] uniqueIDs)
		{
			Report _rep = new Report(User);
			UserViewCreator.CreateSearchView(typeof(Task), searchText, _rep);
			if(uniqueIDs != null && uniqueIDs.Length > 0)
				if(uniqueIDs[0] == "__All__")
				{
					TasksCollection tasks = Task.Find(User, _rep.FindXml());
					for(int i = 0; i < tasks.Count; i++)
						Task.Remove(User, tasks.UniqueID(i));
				}
				else
					for(int i = 0; i < uniqueIDs.Length; i++)
						Task.Remove(User, uniqueIDs[i]);
			_dgTasks.Rebind();
		}

		/// <summary>
		/// Events use the same "__All__" and explicit-ID handling, followed by a rebind of the
		/// events grid.
		/// </summary>
		private void _dgEvents_Delete(string[] uniqueIDs)
		{
			Report _rep = new Report(User);
			UserViewCreator.CreateSearchView(typeof(Event), searchText, _rep);
			if(uniqueIDs != null && uniqueIDs.Length > 0)
				if(uniqueIDs[0] == "__All__")
				{
					EventsCollection events = Event.Find(User, _rep.FindXml());
					for(int i = 0; i < events.Count; i++)
						Event.Remove(User, events.UniqueID(i));
				}
				else
					for(int i = 0; i < uniqueIDs.Length; i++)
						Event.Remove(User, uniqueIDs[i]);
			_dgEvents.Rebind();
		}

		/// <summary>
		/// Each wrapper only unpacks the unique IDs from the grid's DeleteIDs event and passes them
		/// to the matching per-type delete method.
		/// </summary>
		private void _dgAccounts_DeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			_dgAccounts_Delete(e.UniqueIDs);
		}

		private void _dgContacts_DeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			_dgContacts_Delete(e.UniqueIDs);
		}

		private void _dgLeads_DeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			_dgLeads_Delete(e.UniqueIDs);
		}

		private void _dgOpportunities_DeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			_dgOpportunities_Delete(e.UniqueIDs);
		}

		private void _dgCases_DeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			_dgCases_Delete(e.UniqueIDs);
		}

		private void _dgProducts_DeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			_dgProducts_Delete(e.UniqueIDs);
		}

		private void _dgDocuments_DeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			_dgDocuments_Delete(e.UniqueIDs);
		}

		private void _dgCampaigns_DeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			_dgCampaigns_Delete(e.UniqueIDs);
		}

		private void _dgTasks_DeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			_dgTasks_Delete(e.UniqueIDs);
		}

		private void _dgEvents_DeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e)
		{
			_dgEvents_Delete(e.UniqueIDs);
		}

	}
}
