using System.Configuration;

using mivilio.CRM.Security;
using mivilio.CRM.Licensing;
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Data.Utilities.Access;
using mivilio.CRM.Data.Utilities.MSSQL;

using mivilio.CRM.Data.View.DAO;

using mivilio.CRM.Mail.DAO;

namespace mivilio.CRM.Data.DAO
{
    /// <summary>
    /// Factory that builds the Data Access Objects for the CRM server. 
    /// </summary>
    public class DAOManager
    {
        #region Fields
        
        protected IAccountDAO           _accountDAO;
        protected IContactDAO           _contactDAO;
        protected IMetaDataDAO          _metadataDAO;
        protected ILeadDAO              _leadDAO;
        protected INoteDAO              _noteDAO;
        protected ITaskDAO              _taskDAO;
        protected IEventDAO             _eventDAO;
        protected IOpportunityDAO       _opportunityDAO;
        protected ICaseDAO              _caseDAO;
        protected IReportDAO            _reportDAO;
        protected IDocumentDAO          _documentDAO;
        protected IEmailTemplateDAO     _emailTemplateDAO;
        protected IProductDAO           _productDAO;
        protected ISolutionDAO          _solutionDAO;
		protected ISurveyDAO			_surveyDAO;
		protected ISurveyQuestionDAO	_surveyQuestionDAO;
		protected ICampaignDAO			_campaignDAO;
		protected IPriceListDAO			_pricelistDAO;
    
        protected string            _connectionStr;
        protected Database          _database;

        #endregion

        #region Constructors
        
        public DAOManager() 
        {
            _connectionStr = ConfigurationSettings.AppSettings["ConnectionString"];
            _database = DatabaseProviderFactory.GetDatabase();
        }
        
        #endregion

        #region Methods

        public virtual IAccountDAO GetAccountDAO(ICRMUser user) 
        {
            if (_accountDAO == null)
            {
                if (_database is SQLDatabase)
                    _accountDAO = new AccountDAO(_database, user);
                else
                    _accountDAO = new AccountMSADAO(_connectionStr, user);
            }
                
            return _accountDAO;
        }

        public virtual IContactDAO GetContactDAO(ICRMUser user)
        {
            if (_contactDAO == null)
            {
                if (_database is SQLDatabase)
                    _contactDAO = new ContactDAO(_database, user);
                else
                    _contactDAO = new ContactMSADAO(_connectionStr, user);
            }

            return _contactDAO;
        }

        public virtual IMetaDataDAO GetMetaDataDAO() 
        {
            if (_metadataDAO == null)
            {
                if (_database is SQLDatabase)
                    _metadataDAO = new MetaDataDAO(_database);
                else
                    _metadataDAO = new MetaDataMSADAO(_connectionStr);
            }

            return _metadataDAO;
        }

        public ILeadDAO GetLeadDAO(ICRMUser user) 
        {
            if (_leadDAO == null)
            {
                if (_database is SQLDatabase)
                    _leadDAO = new LeadDAO(_database, user);
                else
                    _leadDAO = new LeadMSADAO(_connectionStr, user);
            }
                
            return _leadDAO;
        }

        public INoteDAO GetNoteDAO(ICRMUser user)
        {
            if (_noteDAO == null)
            {
                if (_database is SQLDatabase)
                    _noteDAO = new NoteDAO(_database, user);
                else
                    _noteDAO = new NoteMSADAO(_connectionStr, user);
            }

            return _noteDAO;
        }

        public ITaskDAO GetTaskDAO(ICRMUser user) 
        {
            if (_taskDAO == null)
            {
                if (_database is SQLDatabase)
                    _taskDAO = new TaskDAO(_database, user);
                else
                    _taskDAO = new TaskMSADAO(_connectionStr, user);
            }
            
            return _taskDAO;
        }

        public IEventDAO GetEventDAO(ICRMUser user)
        {
            if (_eventDAO == null)
            {
                if (_database is SQLDatabase)
                    _eventDAO = new EventDAO(_database, user);
                else
                    _eventDAO = new EventMSADAO(_connectionStr, user);
            }

            return _eventDAO;
        }

        public IOpportunityDAO GetOpportunityDAO(ICRMUser user)
        {
            if (_opportunityDAO == null)
            {
                if (_database is SQLDatabase)
                    _opportunityDAO = new OpportunityDAO(_database, user);
                else
                    _opportunityDAO = new OpportunityMSADAO(_connectionStr, user);
            }

            return _opportunityDAO;
        }

        public ICaseDAO GetCaseDAO(ICRMUser user)
        {
            if (_caseDAO == null)
            {
                if (_database is SQLDatabase)
                    _caseDAO = new CaseDAO(_database, user);
                else
                    _caseDAO = new CaseMSADAO(_connectionStr, user);
            }

            return _caseDAO;
        }

        public IEmailTemplateDAO GetEmailTemplateDAO(ICRMUser user) 
        {
            if (_emailTemplateDAO == null)
            {
                if (_database is SQLDatabase)
                    _emailTemplateDAO = new EmailTemplateDAO(_database, user);
                else
                    _emailTemplateDAO = new EmailTemplateMSADAO(_connectionStr, user);
            }

            return _emailTemplateDAO;
        }

        public IDocumentDAO GetDocumentDAO(ICRMUser user) 
        {
            if (_documentDAO == null)
            {
                if (_database is SQLDatabase)
                    _documentDAO = new DocumentDAO(_database, user);
                else
                    _documentDAO = new DocumentMSADAO(_connectionStr, user);
            }

            return _documentDAO;
        }
        
        public IProductDAO GetProductDAO(ICRMUser user)
        {
            if (_productDAO == null)
            {
                if (_database is SQLDatabase)
                    _productDAO = new ProductDAO(_database, user);
                else
                    _productDAO = new ProductMSADAO(_connectionStr, user);
            }

            return _productDAO;
        }
      
        public ISolutionDAO GetSolutionDAO(ICRMUser user)
        {
			if (_solutionDAO == null)
                
                _solutionDAO = null;
            
           return _solutionDAO;
        }

		public ISurveyDAO GetSurveyDAO(ICRMUser user)
		{
			if (_surveyDAO == null)

                if (_database is SQLDatabase)
                    _surveyDAO = new SurveyDAO(_database, user);
                else
                    _surveyDAO = null;
			return _surveyDAO;
		}

		public ISurveyQuestionDAO GetSurveyQuestionDAO(ICRMUser user)
		{
			if (_surveyQuestionDAO == null)
                if (_database is SQLDatabase)
                    _surveyQuestionDAO = new SurveyQuestionDAO(_database, user);
                else
                    _surveyQuestionDAO = null;
			return _surveyQuestionDAO;
		}

		public ISurveyResponseDAO GetSurveyResponseDAO(ICRMUser user)
		{
			return null;
		}


		public ICampaignDAO GetCampaignDAO(ICRMUser user)
		{
			if (_campaignDAO == null)
                if (_database is SQLDatabase)
                    _campaignDAO = new CampaignDAO(_database, user);
                else
                    _campaignDAO = null;
				
			return _campaignDAO;
		}




		public CRMWebLicense GetLicense()
		{
			return CRMWebLicenseProvider.GetLicense();
		}

		public IReportDAO GetReportDAO(ICRMUser user)
		{
			if (_reportDAO == null)
                if (_database is SQLDatabase)
                    _reportDAO = new ReportDAO(_database, user);
                else
                    _reportDAO = null;
			
			return _reportDAO;
		}

		public IPriceListDAO GetPriceListDAO(ICRMUser user)
		{
			if (_pricelistDAO == null)
                if (_database is SQLDatabase)
                    _pricelistDAO = new PriceListDAO(_database, user);
                else
                    _pricelistDAO = null;
			return _pricelistDAO;
		}
		
		#endregion
	}
}
