/*
 * Loads a license XML file and rebuilds the signed text from its name/value entries. It then
 * verifies the Signature entry with RSA over SHA-1 against an embedded public key before building
 * a CRMWebLicense. The static GetLicense finds the file beside the executing assembly and caches
 * the result in static fields shared by all callers. It parses the file again only when the file's
 * write time is later or its size differs. Failures inside parsing and verification reach the
 * caller as InvalidLicenseException.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Security.Cryptography;
using mivilio.CRM.Licensing.Exceptions;

namespace mivilio.CRM.Licensing
{
    public class CRMWebLicenseProvider : LicenseProvider
    {
        #region Instance variables

        static CRMWebLicense _license = null;

        /// <summary>
        /// These start at MinValue and 0, so the first call to the static GetLicense loads the
        /// file.
        /// </summary>
        static DateTime _fileCreateDate = DateTime.MinValue;
        static long _fileSize = 0;

        byte[] _pk = (new UnicodeEncoding()).GetBytes(
            "<RSAKeyValue><Modulus>PUBLIC_KEY_MODULUS_PLACEHOLDER</Modulus><Exponent>PUBLIC_KEY_EXPONENT_PLACEHOLDER</Exponent></RSAKeyValue>");

        #endregion

        #region Constructors

        /// <summary>Creates a new instance.</summary>
        internal CRMWebLicenseProvider()
        {
        }

        #endregion

        #region License Checking

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            CRMWebLicense license = null;
            // The instance argument must be the file path. A non-string throws
            // InvalidCastException outside the try block, and a null path makes File.Exists false.
            string lfilename = (string)instance;

            if (File.Exists(lfilename))
            {
                XmlDocument doc = null;
                XmlTextReader tmpReader = null;

                try
                {
                    doc = new XmlDocument();
                    tmpReader = new XmlTextReader(lfilename);
                    // With no resolver, the reader does not fetch external DTDs or entities that
                    // the file refers to.
                    tmpReader.XmlResolver = null;
                    doc.Load(tmpReader);

                    System.Text.StringBuilder sb = new System.Text.StringBuilder();

                    //Read all data
                    string signature = string.Empty;
                    // The signed text is "name#value#" for each entry except Signature, in
                    // document order. For example, IsDemo=false then UsersLimit=5 gives
                    // "IsDemo#false#UsersLimit#5#". Reordering entries or changing any value
                    // breaks verification.
                    foreach (XmlNode node in doc.DocumentElement)
                    {
                        XmlAttribute attrName = node.Attributes["name"];
                        XmlAttribute attrValue = node.Attributes["value"];

                        if (attrName != null && attrValue != null)
                        {
                            if (attrName.Value.Equals("Signature"))
                                signature = attrValue.Value;
                            else
                            {
                                sb.Append(attrName.Value);
                                sb.Append("#");
                                sb.Append(attrValue.Value);
                                sb.Append("#");
                            }
                        }
                    }

                    //Check key
                    if (IsKeyValid(sb.ToString(), signature))
                        license = new CRMWebLicense(doc);
                    else
                        throw new InvalidLicenseException("Invalid license!");
                }
                catch (Exception ex)
                {
                    // This also catches the "Invalid license!" exception thrown just above.
                    // Callers therefore see "Unexpected error!", with the specific cause kept as
                    // the inner exception.
                    throw new InvalidLicenseException("Unexpected error!", ex);
                }
                finally
                {
                    doc = null;
                    if (tmpReader != null)
                    {
                        tmpReader.Close();
                        tmpReader = null;
                    }
                }
            }
            else
            {
                throw new InvalidLicenseException("No license available!");
            }

            return license;
        }

        protected virtual bool IsKeyValid(string data, string signature)
        {
            // The key bytes were produced with UnicodeEncoding, so decoding them the same way
            // restores the XML key string.
            string publicKey = (new UnicodeEncoding()).GetString(_pk);

            CspParameters cspParams = new CspParameters();
            // This makes the crypto provider use the machine-level key store rather than the
            // current user's.
            cspParams.Flags = CspProviderFlags.UseMachineKeyStore;
            RSACryptoServiceProvider rsa = null;

            rsa = new RSACryptoServiceProvider(cspParams);
            rsa.FromXmlString(publicKey);

            // The data is hashed as UTF-16 bytes with SHA-1 and checked against the decoded
            // signature. A signature that is not valid Base64 throws FormatException, which
            // GetLicense wraps.
            return rsa.VerifyData(
                ConvertStringToByteArray(data),
                new SHA1CryptoServiceProvider(),
                Convert.FromBase64String(signature));
        }

        /// <summary>
        /// UnicodeEncoding yields UTF-16 little-endian bytes with no byte-order mark from GetBytes.
        /// A signer must encode the same text the same way for signatures to match.
        /// </summary>
        internal static byte[] ConvertStringToByteArray(string s)
        {
            return (new UnicodeEncoding()).GetBytes(s);
        }

        #endregion

        #region Static Methods

        public static CRMWebLicense GetLicense()
        {
            // CodeBase is a file URI, and LocalPath turns it into a file-system path for
            // Path.GetDirectoryName.
            Uri codeBase = new Uri(Assembly.GetExecutingAssembly().CodeBase);
            string licenseLocation = Path.Combine(Path.GetDirectoryName(codeBase.LocalPath), "mivilio.crmweb.lic");

            if (File.Exists(licenseLocation))
            {
                FileInfo tmp = new FileInfo(licenseLocation);

                // A replacement file that has the same size and a write time no later than the
                // cached one is not detected, and the cached license keeps being returned.
                if (tmp.LastWriteTime > _fileCreateDate || tmp.Length != _fileSize)
                {
                    if (_license != null) _license.Dispose();
                    // If verification throws, the cached date and size below stay unchanged, so
                    // the next call tries the file again.
                    _license = new CRMWebLicenseProvider().GetLicense(null, null, licenseLocation, false) as CRMWebLicense;

                    // Remember the file only once it has been verified.
                    _fileCreateDate = tmp.LastWriteTime;
                    _fileSize = tmp.Length;
                }

                tmp = null;
            }
            else
            {
                // A missing file throws even when a license from an earlier call is still cached.
                throw new InvalidLicenseException("No license available!");
            }

            return _license;
        }

        #endregion
    }
}
