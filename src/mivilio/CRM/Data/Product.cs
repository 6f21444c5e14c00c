/*
 * Represents a product record whose properties read and write named columns of the inherited data
 * row DR, turning DBNull into a default value on read. Related objects (creator, updater, price
 * lists and attachments) are loaded on first access through the shared static DAO and then cached
 * in instance fields. The static finders turn a DataSet of unique IDs into a ProductsCollection
 * through FillProducts. The price is read from or staged against the default price list, and Save
 * writes the product row first and then stores a staged price that is zero or more into that list.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using log4net;

using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data
{
	public class Product:BusinessObject
	{
		#region Fields

		/// <summary>
		/// One DAO instance is shared by all products; the ProductDAO getter fills it on first use.
		/// </summary>
		protected static IProductDAO _productDAO;

		protected ICRMUser _createdBy=null;
		protected ICRMUser _updatedBy=null;
		protected DocumentsCollection _attachments=null;

		protected PriceList _defaultPriceList=null;
		protected PriceListCollection _pricelists=null;
		/// <summary>
		/// -1 means no price is known; Save writes the price into the price list only when this
		/// value is zero or more.
		/// </summary>
		protected double _price=-1;
		#endregion

		#region Constructors

		public Product(ICRMUser user):base(user)
		{
		}

		/// <summary>
		/// The chained constructor runs first, and Load then fills the row for the given id.
		/// </summary>
		public Product(ICRMUser user,string id):this(user)
		{
			Load(id);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Returns -1 when productID is DBNull, so IsNew treats a row without a database key as
		/// new.
		/// </summary>
		internal int ID
		{
			get
			{
				object id=DR["productID"];
				return id==DBNull.Value ? -1:(int)id;
			}
		}

		public override string UniqueID
		{
			get
			{
				object id=DR["uniqueID"];
				return id==DBNull.Value ? string.Empty:(string)id;
			}
		}

		public override string DisplayName
		{
			get
			{
				return Name;
			}
		}

		[StaticPropertyMaxLength(200)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyIsMandatory]
		[StaticPropertyFieldName("name")]
		public string Name
		{
			get
			{
				object val=DR["name"];
				return val==DBNull.Value ? string.Empty : (string)val;
			}
			set
			{
				DR["name"]=value;
			}
		}

		[StaticPropertyMaxLength(100)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyFieldName("code")]
		public string Code
		{
			get
			{
				object val=DR["code"];
				return val==DBNull.Value ? string.Empty : (string)val;
			}
			set
			{
				DR["code"]=value;
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.Bool)]
		[StaticPropertyFieldName("isActive")]
		public bool IsActive
		{
			get
			{
				object val=DR["isActive"];
				// A null column reads as active, so an unset row counts as active.
				return val==DBNull.Value ? true:(bool)val;
			}
			set
			{
				DR["isActive"]=value;
			}
		}

		[StaticPropertyMaxLength(3999)]
		[StaticPropertyFieldName("description")]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		public string Description
		{
			get
			{
				object val=DR["description"];

				return val==DBNull.Value ? string.Empty : (string)val;
			}
			set
			{
				DR["description"]=value;
			}
		}
		[StaticPropertyDatatype(DatatypeCodes.DateTime)]
		[StaticPropertyFieldName("createDate")]
		public DateTime CreateDate
		{
			get
			{
				object val=DR["createDate"];
				return val==DBNull.Value ? DateTime.MinValue : (DateTime)val;
			}
		}

		[StaticPropertyFieldName("updateDate")]
		[StaticPropertyDatatype(DatatypeCodes.DateTime)]
		public DateTime UpdateDate
		{
			get
			{
				object val=DR["updateDate"];
				return val==DBNull.Value ? DateTime.MinValue : (DateTime)val;
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.Object)]
		public ICRMUser CreatedBy
		{
			get
			{
				object id=DR["createdByID"];

				if(id==DBNull.Value)return null;

				// A non-empty id builds the user once and caches it. An empty id string leaves the
				// cache null, so the getter returns null.
				if(_createdBy==null && ((string)id).Length>0)
					_createdBy=new CRMUser(User,(string)id);

				return _createdBy;
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.Object)]
		public ICRMUser UpdatedBy
		{
			get
			{
				object id=DR["updatedByID"];

				if(id==DBNull.Value)return null;

				if(_updatedBy==null && ((string)id).Length>0)
					_updatedBy=new CRMUser(User,(string)id);

				return _updatedBy;
			}
		}

		[StaticPropertyIsCollection]
		[StaticPropertyDatatype(DatatypeCodes.Object)]
		public PriceListCollection PriceLists
		{
			get
			{
				if(_pricelists==null)
				{
					// The pricelistID column of the PriceListGUIDs table supplies the IDs, and the
					// collection is built from them once and then reused.
					DataSet ds=ProductDAO.GetPriceLists(User,this.UniqueID);
					ArrayList guids =new ArrayList();
					foreach(DataRow dr in ds.Tables["PriceListGUIDs"].Rows)
						guids.Add(dr["pricelistID"]);

					_pricelists=new PriceListCollection(User,guids);
				}

				return _pricelists;
			}
		}		
		#region IAttachmentsSupport Members

		[StaticPropertyDatatype(DatatypeCodes.Object)]
		[StaticPropertyIsCollection]
		public DocumentsCollection Attachments
		{
			get
			{
				if(_attachments==null)
				{
					// The uniqueID column of the DocumentsGUIDs table lists the attached documents
					// for this product's UniqueID.
					DataSet ds=ProductDAO.GetAttachments(User,this.UniqueID);
					ArrayList guids =new ArrayList();
					foreach(DataRow dr in ds.Tables["DocumentsGUIDs"].Rows)
						guids.Add(dr["uniqueID"]);

					_attachments=new DocumentsCollection(User,guids);
				}

				return _attachments;
			}
		}
		#endregion

		[StaticPropertyFieldName("isDeleted")]
		public override bool IsDeleted
		{
			get
			{
				object val=DR["isDeleted"];
				// A null column reads as not deleted.
				return val!=DBNull.Value && (bool)val;
			}
		}
		#endregion

		#region Abstract Properties Implementation
		protected override System.IO.Stream ObjectSchema
		{
			get
			{
				return CRMMetaDataManager.GetObjectSchema(this.GetType());
			}
		}

		protected override IDataObject DataObject
		{
			get
			{
				return ProductDAO;
			}
		}

		protected static IProductDAO ProductDAO
		{
			get
			{
				// The DAO is fetched from DAOManager on the first call and reused by every later
				// call.
				if(_productDAO==null)
					_productDAO=DAOManager.GetInstance().ProductDAO;

				return _productDAO;
			}
		}

		public override bool IsNew
		{
			get
			{
				return this.ID<0;
			}
		}
		#endregion

		#region Finders		
		internal static ProductsCollection FillProducts(ICRMUser user, DataSet ds)
		{
			try
			{
				ArrayList guids = new ArrayList();

				// The uniqueID column of the ProductsGUIDs table is collected, and these IDs
				// become the members of the returned collection.
				foreach(DataRow dr in ds.Tables["ProductsGUIDs"].Rows)
					guids.Add(dr["uniqueID"]);

				ProductsCollection products = new ProductsCollection(user,guids);

				return products;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public static ProductsCollection Find(ICRMUser user)
		{
			try
			{
				LoadMode mode = LoadMode.DataDefinition;
				// With no where clause, order or parameters, the DAO is asked for every product in
				// DataDefinition mode.
				DataSet ds = ProductDAO.Find(user,null,null,null,mode);
				return FillProducts(user,ds);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public static ProductsCollection Find(ICRMUser user, string findXml)
		{
			// Deleted products are left out by passing false.
			return Find(user,findXml,false);
		}

		public static ProductsCollection Find(ICRMUser user, string findXml, bool includeDeleted)
		{
			if(user==null)throw new ArgumentNullException("Null 'user'!");
			if(findXml==null)throw new ArgumentNullException("Null 'findXml'!");

			try
			{
				// The parsed query supplies the where clause, the ordering and the parameters
				// passed to the DAO.
				Query query=Query.LoadFromXml(findXml);
				DataSet ds=ProductDAO.Find(user,query.Where,query.OrderBy,query.Parameters,LoadMode.DataDefinition,includeDeleted);
				return FillProducts(user,ds);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		#endregion

		#region Operations
		public override void Reactivate(ICRMUser user)
		{
			// Only the flag in the row is cleared here, and the user argument is not used.
			DR["isDeleted"]=false;
		}
		#endregion

		#region Logical Operations
		public static void Remove(ICRMUser user, string id)
		{
			try
			{
				// The product is removed by id without being loaded first.
				ProductDAO.Remove(user,id);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public double Price
		{
			get
			{
				// The first read loads the default list and looks the product up in it. If
				// FindProduct returns a negative index, the price stays -1. Later reads return the
				// cached value until Save clears the list reference.
				if(_defaultPriceList==null)
				{
					this._defaultPriceList=PriceList.GetDefaultPriceList(User);
					this._price=-1;

					if(this._defaultPriceList.Products.FindProduct(this)>=0)
						this._price=this._defaultPriceList.GetProductPrice(this.UniqueID);

				}

				return this._price;
			}
			set
			{
				// The default list is loaded here so that Save has a target. The new value is only
				// held in memory until Save.
				if(_defaultPriceList==null)
					this._defaultPriceList=PriceList.GetDefaultPriceList(User);
				this._price=value;
			}
		}

		public override void Save()
		{
			base.Save();
			// The row is saved first, and the price list is updated only afterwards. Clearing the
			// field makes the next Price read fetch the list again and pick up the stored price.
			PriceList priceList=this._defaultPriceList;
			if(priceList !=null && this._price>=0)
			{
				// the list saves its products: this one as itself, once
				this._defaultPriceList=null;
				// Removing the product before adding it leaves exactly one entry for this product
				// in the list.
				priceList.Products.Remove(this);
				priceList.Products.Add(this);
				priceList.SetProductPrice(this.UniqueID,this._price);
				priceList.Save();
			}

		}
		#endregion
	}
}
