using System;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Security;
using mivilio.CRM.UO.Collections;

namespace mivilio.CRM.UO
{
	/// <summary>
	/// This type identifies the screen type of the layout.
	/// </summary>
	public enum PageLayoutType
	{
		View,
		AddEdit
	}


	/// <summary>
	/// Scalar fields live in DR, while the layout tree is stored as XML in DR["xml"] and parsed
	/// only on first access.
	/// </summary>
	public class PageLayout : UtilityObject
	{
		private static IPageLayoutDAO _pageLayoutDAO;

		private Layout _layout = null;

		/// <summary>
		/// Constructor that gets an existing page layout.
		/// </summary>
		public PageLayout(ICRMUser user, string id) : base(user)
		{
			 Load(id);
		}

		/// <summary>
		/// Constructor that creates a new blank page layout.
		/// </summary>
		public PageLayout(ICRMUser user, PageLayoutType layoutType, Type boType, string name) : base(user)
		{
			if(boType == null)
				throw new ArgumentNullException("boType");
			if(name == null)
				throw new ArgumentNullException("name");
			DR["layoutType"] = layoutType.ToString();
			DR["boType"] = boType.FullName;
			// Reading Layout creates the tree here; BOType is kept on the tree, while DR holds
			// only its full name.
			this.Layout.BOType = boType;
			DR["name"] = name;
		}

		/// <returns>The layout for the given type and screen, or null</returns>
		public static PageLayout GetLayout(ICRMUser user, Type boType, PageLayoutType layoutType)
		{
			string layoutID = PageLayoutDAO.GetLayoutID(user, boType, layoutType.ToString());
			// An empty ID is treated the same as no stored layout.
			if(layoutID != null && layoutID != string.Empty)
				return new PageLayout(user, layoutID);
			return null;
		}

		/// <summary>
		/// Vine in calitate de override pentru metoda din clasa de baza
		/// </summary>
		public override void Save()
		{
			// The XML is rewritten only when the tree was loaded or created, otherwise DR["xml"]
			// is saved unchanged; this must precede base.Save so the current tree is persisted.
			if(_layout != null)
				DR["xml"] = _layout.ToString();

			base.Save();
		}

		protected override Stream ObjectSchema
		{
			get
			{
				return CRMMetaDataManager.GetObjectSchema(this.GetType());
			}
		}

		private Layout Layout
		{
			get
			{
				// DBNull converts to an empty string, so a NULL xml column also yields a new empty
				// Layout.
				if(_layout == null)
				{
					if(DR["xml"] != null && DR["xml"].ToString() != string.Empty)
						_layout = Layout.LoadFromXml(DR["xml"].ToString());
					else
						_layout = new Layout();
				}
				return _layout;
			}
		}

		/// <summary>
		/// Gets the modifiable collection of groups in this layout.
		/// </summary>
		public GroupCollection Groups
		{
			get
			{
				return this.Layout.Groups;
			}
		}

		/// <summary>
		/// Gets the name
		/// </summary>
		public override string DisplayName
		{
			get
			{
                return Name;
			}
		}

		/// <summary>
		/// Gets the ID
		/// </summary>
		internal int ID
		{
			get
			{
				object val = DR["layoutID"];
				// An unsaved row has no ID yet; -1 marks that state and IsNew depends on it.
				if(val == System.DBNull.Value)
					return -1;
				return (int)val;
			}
		}

		/// <summary>
		/// Gets UID
		/// </summary>
		public override string UniqueID
		{
			get
			{
				return DR["uniqueID"].ToString();
			}
		}

		/// <summary>
		/// Gets or sets Name
		/// </summary>
		public string Name
		{
			get
			{
				return DR["name"].ToString();
			}
			set
			{
				DR["name"] = value;
			}
		}

		/// <summary>
		/// Gets or sets IsDefault
		/// </summary>
		public bool IsDefault
		{
			get
			{
				return Convert.ToBoolean(DR["isDefault"]); 
			}
			set
			{
				DR["isDefault"] = value;
			}
		}

		/// <summary>
		/// Gets Layout boType
		/// </summary>
		public Type BOType
		{
			get
			{
				return Layout.BOType;
			}
		}
	
		/// <summary>
		/// Gets Layout type
		/// </summary>
		public PageLayoutType LayoutType
		{
			get
			{
                String layoutType = DR["layoutType"].ToString();
				// Compared case-insensitively; any other value, including empty, maps to AddEdit.
				if(layoutType.ToUpper().Equals("VIEW"))
					return PageLayoutType.View;
				else 
					return PageLayoutType.AddEdit;
			}
		}

		//  UO DAO interface
		protected override IDataObject DataObject
		{
			get
			{
				return PageLayoutDAO;
			}
		}

		//  PageLayout DAO interface
		protected static IPageLayoutDAO PageLayoutDAO
		{
			get
			{
				// Cached in a static field, so every PageLayout shares the DAO fetched on first
				// use.
				if(_pageLayoutDAO == null)
					_pageLayoutDAO = DAOManager.GetInstance().PageLayoutDAO;
		
				return _pageLayoutDAO;
			}
		}

		//	UO class specific
		protected override bool IsNew
		{
			get
			{
				return ID < 0;
			}
		}

		//	Static methods
		internal static PageLayoutsCollection FillPageLayouts(ICRMUser user, DataSet ds)
		{
			try
			{
				//  Fill in an collection
				System.Collections.ArrayList UIDs = new System.Collections.ArrayList();
				// Only the uniqueID column of the "PageLayoutsGUIDs" table is read; the collection
				// is built from those IDs.
				foreach(DataRow row in ds.Tables["PageLayoutsGUIDs"].Rows)
					UIDs.Add(row["uniqueID"]);
				PageLayoutsCollection pageLayoutCol = new PageLayoutsCollection(user, UIDs);
				return pageLayoutCol;
			}
			catch(Exception e){throw e;}
		}

		public static PageLayoutsCollection Find(ICRMUser user, Type boType)
		{
			try
			{
				DataSet ds = PageLayoutDAO.Find(user, boType);
				return FillPageLayouts(user, ds);
			}
			catch(Exception e){throw e;}
		}

		/// <summary>
		/// Searches entire PageLayout for a property, to determine if it is used.
		/// </summary>
		/// <param name="propKey">The key for the property in question.</param>
		/// <returns>False if the property is not used in the PageLayout, otherwise True.</returns>
		public bool IsPropertyUsed(string propKey)
		{
			// A throwaway location serves callers who need only the yes or no answer.
			PropertyLocation location = new PropertyLocation();
			return IsPropertyUsed(propKey, ref location);
		}

		/// <summary>
		/// Searches entire PageLayout for a property, to determine if it is used.
		/// </summary>
		/// <param name="propKey">The key for the property in question.</param>
		/// <param name="location">Ref to PropertyLocation object.</param>
		/// <returns>False if the property is not used in the PageLayout, otherwise True.</returns>
		public bool IsPropertyUsed(string propKey, ref PropertyLocation location)
		{
			return this.Layout.IsPropertyUsed(propKey, ref location);
		}
	}
}
