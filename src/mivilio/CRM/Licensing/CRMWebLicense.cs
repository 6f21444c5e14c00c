/*
 * Holds the terms read from a license XML document, exposed as read-only properties. The
 * constructor walks the root element's children and stores each one that has both "name" and
 * "value" attributes into the field matching its name. The provider creates it only after the
 * document's signature has been verified, so the values are not checked again here. Dispose does
 * nothing, so replacing a cached instance releases no resources.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace mivilio.CRM.Licensing
{
    [Serializable]
    public sealed class CRMWebLicense : License
    {
        string _licenseKey = null;
        bool _isDemo = false;

        /// <summary>
        /// Each limit stays -1 when its entry is missing or its value is empty or only whitespace.
        /// </summary>
        int _leadsLimit = -1;
        int _accountsLimit = -1;
        int _usersLimit = -1;

        internal CRMWebLicense(XmlDocument xmlDoc)
        {
            // Children lacking either attribute are skipped, and unknown names are ignored. If a
            // name appears twice, the later value overwrites the earlier one.
            foreach (XmlNode node in xmlDoc.DocumentElement)
            {
                XmlAttribute attrName = node.Attributes["name"];
                XmlAttribute attrValue = node.Attributes["value"];

                if (attrName != null && attrValue != null)
                {
                    switch (attrName.Value)
                    {
                        case "Signature":
                            _licenseKey = attrValue.Value;
                            break;
                        case "IsDemo":
                            // Convert.ToBoolean accepts "true" or "false" in any case and throws
                            // FormatException otherwise. Inside the provider's try block, that
                            // surfaces as InvalidLicenseException with the FormatException as its
                            // inner exception.
                            _isDemo = Convert.ToBoolean(attrValue.Value);
                            break;
                        case "LeadsLimit":
                            // A blank value keeps the -1 default. A non-numeric or out-of-range
                            // value throws from Convert.ToInt32 instead.
                            if (attrValue.Value.Trim().Length > 0)
                                _leadsLimit = Convert.ToInt32(attrValue.Value);
                            break;
                        case "AccountsLimit":
                            if (attrValue.Value.Trim().Length > 0)
                                _accountsLimit = Convert.ToInt32(attrValue.Value);
                            break;
                        case "UsersLimit":
                            if (attrValue.Value.Trim().Length > 0)
                                _usersLimit = Convert.ToInt32(attrValue.Value);
                            break;
                    }
                }
            }
        }

        #region Properties

        /// <summary>
        /// This is the Base64 signature text from the Signature entry, or null if the document has
        /// none.
        /// </summary>
        public override string LicenseKey
        {
            get
            {
                return _licenseKey;
            }
        }

        public bool IsDemo
        {
            get
            {
                return _isDemo;
            }
        }

        public int LeadsLimit
        {
            get
            {
                return _leadsLimit;
            }
        }

        public int AccountsLimit
        {
            get
            {
                return _accountsLimit;
            }
        }

        public int UsersLimit
        {
            get
            {
                return _usersLimit;
            }
        }

        #endregion

        #region Dispose

        public override void Dispose()
        {
        }

        #endregion
    }
}
