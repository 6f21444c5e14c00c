/*
 * Describes one data field by name, display label, optional property name and CLR type, plus
 * read-only and complex-type flags. Constructors chain so that each adds one value on top of the
 * shorter form, trimming the strings. Afterwards only the complex-type flag can change, and only
 * through an internal setter. The two "usable" properties are recomputed on each read from these
 * values.
 */
using System;

namespace mivilio.CRM.Data
{
    public class DataField : IDataField
    {
        #region Fields

        private Type _type;
        private string _name = string.Empty;
        private string _displayName = string.Empty;
        private string _propertyName = string.Empty;
        private bool _isUserDefined = false;
        private bool _isReadOnly = false;
        private bool _isComplexType = false;

        #endregion

        internal DataField(string name, string displayName, Type type)
        {
            // Trimming makes a whitespace-only name empty, which turns IsUsableAsViewFilter false;
            // a null argument throws here.
            _name = name.Trim();
            _displayName = displayName.Trim();
            _type = type;
        }

        internal DataField(string name, string displayName, string propertyName, Type type) : this(name, displayName, type)
        {
            // Without this overload the property name stays empty, so the field can never be a
            // view column.
            _propertyName = propertyName.Trim();
        }

        internal DataField(string name, string displayName, string propertyName, Type type, bool isReadOnly) : this(name, displayName, propertyName, type)
        {
            _isReadOnly = isReadOnly;
        }

        #region Public Properties

        public string Name { get { return _name; } }

        public string DisplayName 
        {
            get { return _displayName; } 
        }

        public string PropertyName { get { return _propertyName; } }

        public Type DataType { get { return _type; } }

        public bool IsUserDefined { get { return _isUserDefined; } }

        public bool IsReadOnly { get { return _isReadOnly; } }

        public bool IsComplexType { get { return _isComplexType; } }

        /// <summary>
        /// For example, property "Email" with complex type false gives true; calling
        /// SetIsComplexType(true) later makes it false.
        /// </summary>
        public bool IsUsableAsViewColumn { get { return _propertyName != string.Empty && !IsComplexType; } }

        /// <summary>
        /// Both strings were trimmed at construction, so "  " counts as empty here.
        /// </summary>
        public bool IsUsableAsViewFilter { get { return _name != string.Empty && _displayName != string.Empty; } }

        #endregion

        #region Methods

        internal void SetIsComplexType(bool isComplexType)
        {
            _isComplexType = isComplexType;
        }

        #endregion
    }
}
