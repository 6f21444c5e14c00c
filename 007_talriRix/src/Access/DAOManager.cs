using mivilio.CRM.Licensing;

namespace mivilio.CRM.Data.DAO
{
    /// <summary>
    /// Factory that builds the Data Access Objects for the CRM server. 
    /// </summary>
    public class DAOManager
    {
        #region Fields
        
        private static DAOManager   _instance = new DAOManager();

        protected IDatabase         _database;

        #endregion

        #region Constructors
        
        private DAOManager() 
        {
            _database = new MSSQL.Database();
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
			get { return GetLicense(); }
		}

		#endregion
	}
}
