/*
 * Holds one process-wide set of data access objects and hands them out. The single instance is
 * made when the class is first used. Its constructor builds the SQL Server database, the custom
 * properties store and one Common DAO per business object. The properties return those same
 * instances to every caller, so any state a DAO keeps is shared. Only the licence is looked up
 * again on each request.
 */
using mivilio.CRM.Licensing;

namespace mivilio.CRM.Data.DAO
{
    /// <summary>
    /// Factory that builds the Data Access Objects for the CRM server. 
    /// </summary>
    public class DAOManager
    {
        #region Fields
        
        /// <summary>
        /// Set by the static initializer before GetInstance can first run, so GetInstance needs no
        /// lock and never returns null.
        /// </summary>
        private static DAOManager   _instance = new DAOManager();

        protected IDatabase         _database;
        protected ICustomProperties _customProperties;
        protected IAccountDAO         _accountDAO;
        protected IContactDAO         _contactDAO;
        protected ILeadDAO            _leadDAO;
        protected ITaskDAO            _taskDAO;
        protected IEventDAO           _eventDAO;
        protected INoteDAO            _noteDAO;
        protected IDocumentDAO        _documentDAO;
        protected IOpportunityDAO     _opportunityDAO;
        protected IOrderDAO           _orderDAO;
        protected ICampaignDAO        _campaignDAO;
        protected ICaseDAO            _caseDAO;
        protected IProductDAO         _productDAO;
        protected IPriceListDAO       _priceListDAO;
        protected IReportDAO          _reportDAO;
        protected IPageLayoutDAO      _pageLayoutDAO;
        protected ISolutionDAO        _solutionDAO;
        protected ISurveyDAO          _surveyDAO;
        protected ISurveyQuestionDAO  _surveyQuestionDAO;
        protected ISurveyResponseDAO  _surveyResponseDAO;
        protected IMetaDataDAO        _metaDataDAO;
        protected IEmailTemplateDAO   _emailTemplateDAO;

        #endregion

        #region Constructors
        
        /// <summary>
        /// Private, so _instance is the only instance. Every field is assigned here and nowhere
        /// else in the class. An exception thrown here would surface as a type initialization
        /// failure the first time the class is used.
        /// </summary>
        private DAOManager() 
        {
            _database = new MSSQL.Database();
            _customProperties = new MSSQL.CustomProperties();
            _accountDAO = new Common.AccountDAO();
            _contactDAO = new Common.ContactDAO();
            _leadDAO = new Common.LeadDAO();
            _taskDAO = new Common.TaskDAO();
            _eventDAO = new Common.EventDAO();
            _noteDAO = new Common.NoteDAO();
            _documentDAO = new Common.DocumentDAO();
            _opportunityDAO = new Common.OpportunityDAO();
            _orderDAO = new Common.OrderDAO();
            _campaignDAO = new Common.CampaignDAO();
            _caseDAO = new Common.CaseDAO();
            _productDAO = new Common.ProductDAO();
            _priceListDAO = new Common.PriceListDAO();
            _reportDAO = new Common.ReportDAO();
            _pageLayoutDAO = new Common.PageLayoutDAO();
            _solutionDAO = new Common.SolutionDAO();
            _surveyDAO = new Common.SurveyDAO();
            _surveyQuestionDAO = new Common.SurveyQuestionDAO();
            _surveyResponseDAO = new Common.SurveyResponseDAO();
            _metaDataDAO = new Common.MetaDataDAO();
            _emailTemplateDAO = new Common.EmailTemplateDAO();
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// The one DAOManager of the application.
        /// </summary>
        public static DAOManager GetInstance()
        {
            return _instance;
        }

		/// <summary>
		/// Calls CRMWebLicenseProvider on every use. Nothing is cached here, so License returns
		/// whatever the provider gives at that moment.
		/// </summary>
		public CRMWebLicense GetLicense()
		{
			return CRMWebLicenseProvider.GetLicense();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The SQL Server database every DAO reads and writes through.
		/// </summary>
		public IDatabase Database
		{
			get { return _database; }
		}

		/// <summary>
		/// The licence in force (the limits of accounts and leads).
		/// </summary>
		public CRMWebLicense License
		{
			// Each read makes a provider call through GetLicense, so read it once into a local if
			// it is needed several times.
			get { return GetLicense(); }
		}

		/// <summary>
		/// Reads and writes the custom properties of every business object.
		/// </summary>
		public ICustomProperties CustomProperties
		{
			get { return _customProperties; }
		}

		/// <summary>
		/// This property and the DAO properties below it return the instance built in the
		/// constructor, so callers get the same object every time.
		/// </summary>
		public IAccountDAO AccountDAO
		{
			get { return _accountDAO; }
		}

		public IContactDAO ContactDAO
		{
			get { return _contactDAO; }
		}

		public ILeadDAO LeadDAO
		{
			get { return _leadDAO; }
		}

		public ITaskDAO TaskDAO
		{
			get { return _taskDAO; }
		}

		public IEventDAO EventDAO
		{
			get { return _eventDAO; }
		}

		public INoteDAO NoteDAO
		{
			get { return _noteDAO; }
		}

		public IDocumentDAO DocumentDAO
		{
			get { return _documentDAO; }
		}

		public IOpportunityDAO OpportunityDAO
		{
			get { return _opportunityDAO; }
		}

		public IOrderDAO OrderDAO
		{
			get { return _orderDAO; }
		}

		public ICampaignDAO CampaignDAO
		{
			get { return _campaignDAO; }
		}

		public ICaseDAO CaseDAO
		{
			get { return _caseDAO; }
		}

		public IProductDAO ProductDAO
		{
			get { return _productDAO; }
		}

		public IPriceListDAO PriceListDAO
		{
			get { return _priceListDAO; }
		}

		public IReportDAO ReportDAO
		{
			get { return _reportDAO; }
		}

		public IPageLayoutDAO PageLayoutDAO
		{
			get { return _pageLayoutDAO; }
		}

		public ISolutionDAO SolutionDAO
		{
			get { return _solutionDAO; }
		}

		public ISurveyDAO SurveyDAO
		{
			get { return _surveyDAO; }
		}

		public ISurveyQuestionDAO SurveyQuestionDAO
		{
			get { return _surveyQuestionDAO; }
		}

		public ISurveyResponseDAO SurveyResponseDAO
		{
			get { return _surveyResponseDAO; }
		}

		public IMetaDataDAO MetaDataDAO
		{
			get { return _metaDataDAO; }
		}

		public IEmailTemplateDAO EmailTemplateDAO
		{
			get { return _emailTemplateDAO; }
		}

		#endregion
	}
}
