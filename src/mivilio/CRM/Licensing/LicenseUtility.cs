/*
 * Reads the license through the DAOManager singleton and wraps it in a LicenseInfo that exposes
 * only whether the license is a demo.
 */
namespace mivilio.CRM.Licensing
{
    public sealed class LicenseUtility
    {
        public static LicenseInfo GetLicenseInfo()
        {
            return new LicenseInfo(Data.DAO.DAOManager.GetInstance().GetLicense());
        }
    }
    public sealed class LicenseInfo
    {
        /// <summary>
        /// Internal, so only this assembly, for example GetLicenseInfo, can create one.
        /// </summary>
        internal LicenseInfo (CRMWebLicense crmLicense)
        {
            this._license = crmLicense;
        }
        private CRMWebLicense _license = null;
        public bool IsDemo
        {
            get
            {
                return this._license.IsDemo;
            }    
        }
    }
}
