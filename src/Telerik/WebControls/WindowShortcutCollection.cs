using System;
using System.Collections;
using System.Text;
using System.Web.UI;
using System.Xml;

namespace Telerik.WebControls
{
    [Serializable]
    public class WindowShortcutCollection : CollectionBase
    {
        #region ..ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowShortcutCollection"/> class.
        /// </summary>
        public WindowShortcutCollection()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowShortcutCollection"/> class containing elements copied from another collection.
        /// </summary>
        /// <param name="coll">The WindowShortcutCollection whose elements are copied to the new collection.</param>
        public WindowShortcutCollection(WindowShortcutCollection coll)
        {
            // The items are shared with coll, not cloned. Adding through InnerList skips
            // OnValidate, and a null coll throws.
            this.InnerList.AddRange(coll);
        }
        #endregion

        #region WindowShortcut type-specific members
        /// <summary>
        ///  Gets or sets the <see cref="WindowShortcut"/> at the specified index.
        /// </summary>
        public WindowShortcut this[int index]
        {
            get
            {
                return (WindowShortcut)List[index];
            }

            set
            {
                // Setting through List runs OnValidate, so null or non-WindowShortcut values are
                // rejected.
                List[index] = value;
            }
        }

        /// <summary>
        /// Adds an item the to the end of the WindowShortcutCollection.
        /// </summary>
        public virtual void Add(WindowShortcut windowShortcut)
        {
            this.List.Add(windowShortcut);
        }

        /// <summary>
        ///  Removes the specified WindowShortcut from the WindowShortcutCollection instance.
        /// </summary>
        public virtual void Remove(WindowShortcut windowShortcut)
        {
            // CollectionBase throws ArgumentException when the item is not in the list. Matching
            // uses reference equality, because WindowShortcut does not override Equals.
            this.List.Remove(windowShortcut);
        }

        /// <summary>
        /// Determines whether a specified item is in the WindowShortcutCollection instance.
        /// </summary>
        public bool Contains(WindowShortcut windowShortcut)
        {
            return this.List.Contains(windowShortcut);
        }

        /// <summary>
        /// Determines the index of a specified item in the WindowShortcutCollection instance.
        /// </summary>
        public int IndexOf(WindowShortcut windowShortcut)
        {
            return this.List.IndexOf(windowShortcut);
        }
        #endregion

        #region Base Collection overrides
        /// <summary>
        /// Ensures that only WindowShortcut objects are stored in the collection.
        /// </summary>
        protected override void OnValidate(object value)
        {
            // The base check throws for null first, and this line throws for any other type.
            base.OnValidate(value);
            if (!(value is WindowShortcut))
                throw new ArgumentException("Collection only supports WindowShortcut objects.");
        }
        #endregion
		
		#region Serialization
		internal void WriteTo(XmlWriter writer)
		{
			for (int i = 0; i < this.Count; i++)
			{
				this[i].WriteTo(writer);
			}
		}
		
		/// <summary>
		/// Builds a JavaScript array literal for InitScript. For example, two items give
		/// "[['A','B'],['C','D']]", and an empty collection gives "[]".
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("[");
			bool requireComma = false;
			for (int i=0; i < this.Count; i++)
			{
				if (requireComma)
				{
					sb.Append(",");
				}
				sb.Append(this[i].ToString());
				requireComma = true;
			}			
			sb.Append("]");
			
			return sb.ToString();
		}
		#endregion
	}

}
