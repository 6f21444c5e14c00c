/*
 * Represents a price list as a business object that reads its fields from a data row and keeps the
 * prices of its products in a relation table of the data set. The first read of Products fetches
 * that relation from the DAO into two lists, the product IDs and their prices, kept in the same
 * order. GetProductPrice and SetProductPrice reach a price through the product's index in that
 * order. Save then rebuilds the relation table from both lists before the base save. The static
 * finders turn the GUID rows returned by the DAO into a PriceListCollection.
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
	public class PriceList:BusinessObject
	{

		#region Fields

		/// <summary>
		/// One DAO shared by every instance; it is fetched on first use through the PriceListDAO
		/// property.
		/// </summary>
		protected static IPriceListDAO _pricelistDAO;

		protected ICRMUser _owner=null;
		protected ICRMUser _createdBy=null;
		protected ICRMUser _updatedBy=null;
		protected ProductsCollection _products=null;
		/// <summary>
		/// Holds one price per entry of _products at the same index, and may be shorter than the
		/// product list; a missing entry counts as 0. It is filled only by the Products getter, so
		/// it must be loaded before it is indexed.
		/// </summary>
		protected ArrayList _prices=null;
			#endregion

		#region Constructors

		public PriceList(ICRMUser user):base(user)
		{
		}

		public PriceList(ICRMUser user,string id):this(user)
		{
			Load(id);
		}
		#endregion

		#region Methods

		/// <summary>
		/// Rows are cleared first, so the relation ends up holding only what the lists hold now.
		/// Reading Products here loads them from the DAO if they were not loaded yet. Example: with
		/// 3 live products and 2 stored prices, the third product is written with price 0.
		/// </summary>
		public override void Save()
		{
			DataTable dtRel = DS.Tables["MSCRMPRICE2PRODUCT"];
			dtRel.Rows.Clear();

			if(Products!=null)
			{
				foreach(Product p in _products)
					p.Save();

				double price=0;
				for(int i=0;i<_products.Count;i++)
					if(!_products.IsDeleted(i))
					{
						price= i>=_prices.Count ?0: (double)_prices[i];

						dtRel.Rows.Add(new object[] {this.UniqueID,_products.UniqueID(i),price});
					}
			}

			base.Save ();
		}


		#endregion

		#region Properties

		/// <summary>
		/// Returns -1 when pricelistID is DBNull, which is how IsNew tells an unsaved price list.
		/// </summary>
		internal int ID
		{
			get
			{
				object id=DR["pricelistID"];
				return id==DBNull.Value ? -1:(int)id;
			}
		}

		public override string UniqueID
		{
			get
			{
				return DR["uniqueID"].ToString();
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.String)]
		public override string DisplayName
		{
			get
			{
				return Name;
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.String)]
		public string Name
		{
			get
			{
				return DR["name"].ToString();
			}
			set
			{
				DR["name"]=value;
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.String)]
		public string Description
		{
			get
			{
				return DR["description"].ToString();
			}
			set
			{
				DR["description"]=value;
			}
		}

		/// <summary>
		/// Builds both lists from the same rows in one pass, so that index i of a product lines up
		/// with _prices[i]. GetProductPrice, SetProductPrice and Save all rely on FindProduct
		/// returning that same index.
		/// </summary>
		public ProductsCollection Products
		{
			get
			{
				if(_products==null)
				{
					DataSet ds=PriceListDAO.GetProducts(User,UniqueID);

					DataRowCollection rows=ds.Tables["MSCRMPRICE2PRODUCT"].Rows;

					ArrayList guids =new ArrayList(rows.Count);
					_prices =new ArrayList(rows.Count);

					foreach(DataRow r in rows)
					{
						guids.Add(r["productID"]);
						_prices.Add(r["price"]);
					}
					
					_products=new ProductsCollection(User,guids);
				}

				return _products;
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.Bool)]
		public bool IsDefault
		{
			get
			{
				object val=DR["isDefault"];

				if(val==DBNull.Value)return false;

				return Convert.ToBoolean(val);
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.DateTime)]
		public DateTime CreateDate
		{
			get
			{
				object val=DR["createDate"];
				return val==DBNull.Value ? DateTime.MinValue : (DateTime)val;
			}
		}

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
		public ICRMUser Owner
		{
			get
			{
				object id=DR["ownerID"];

				// A null ownerID makes the current user the owner each time this is read; a stored
				// ID is turned into a CRMUser only once and then cached.
				if(id==DBNull.Value)_owner=User;

				if(_owner==null && ((string)id).Length>0)
					_owner=new CRMUser(User,(string)id);

				return _owner;
			}
		}
		/// <summary>
		/// Rejects a null owner and an owner whose UniqueID is empty, then updates both the cache
		/// and the ownerID column.
		/// </summary>
		public void SetOwner(ICRMUser user, ICRMUser newOwner)
		{
			if(newOwner==null)
				throw new NoNullAllowedException();

			if(newOwner.UniqueID.Length==0)
				throw new Exception("Invalid CRMUser!");

			_owner=newOwner;
			DR["ownerID"]=_owner.UniqueID;
		}

		[StaticPropertyDatatype(DatatypeCodes.Object)]
		public ICRMUser CreatedBy
		{
			get
			{
				object id=DR["createdByID"];

				if(id==DBNull.Value)return null;

				if(_createdBy==null && ((string)id).Length>0)
					_createdBy=new CRMUser(User,(string)id);

				return _createdBy;
			}
		}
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
		[StaticPropertyFieldName("isDeleted")]
		public override bool IsDeleted
		{
			get
			{
				object val=DR["isDeleted"];
				return val!=DBNull.Value && (bool)val;
			}
		}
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
				return PriceListDAO;
			}
		}

		/// <summary>
		/// Fetches the DAO from DAOManager only once, then reuses it for every later call.
		/// </summary>
		protected static IPriceListDAO PriceListDAO
		{
			get
			{
				if(_pricelistDAO==null)
					_pricelistDAO=DAOManager.GetInstance().PriceListDAO;

				return _pricelistDAO;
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
		/// <summary>
		/// Reads only the uniqueID column of the PriceListGUIDs table; the collection is built from
		/// those IDs.
		/// </summary>
		internal static PriceListCollection FillPriceLists(ICRMUser user, DataSet ds)
		{
			try
			{
				ArrayList guids = new ArrayList();

				foreach(DataRow dr in ds.Tables["PriceListGUIDs"].Rows)
					guids.Add(dr["uniqueID"]);

				PriceListCollection products = new PriceListCollection(user,guids);

				return products;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Passing null for the where, order and parameter arguments asks the DAO for every price
		/// list, with no filter.
		/// </summary>
		public static PriceListCollection Find(ICRMUser user)
		{
			try
			{
				LoadMode mode = LoadMode.DataDefinition;
				DataSet ds = PriceListDAO.Find(user,null,null,null,mode);
				return FillPriceLists(user,ds);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public static PriceListCollection Find(ICRMUser user, string findXml)
		{
			if(user==null)throw new ArgumentNullException("Null 'user'!");
			if(findXml==null)throw new ArgumentNullException("Null 'findXml'!");

			try
			{
				Query query=Query.LoadFromXml(findXml);
				DataSet ds=PriceListDAO.Find(user,query.Where,query.OrderBy,query.Parameters,LoadMode.DataDefinition);
				return FillPriceLists(user,ds);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public static PriceListCollection Find(ICRMUser user, string findXml, bool includeDeleted)
		{
			return Find(user, findXml);
		}
		#endregion

		#region Operations
		/// <summary>
		/// Only clears the flag in the in-memory row; nothing is written to the store here.
		/// </summary>
		public override void Reactivate(ICRMUser user)
		{
			DR["isDeleted"]=false;
		}
		#endregion

		#region Logical Operations
		public static void Remove(ICRMUser user, string id)
		{
			try
			{
				PriceListDAO.Remove(user,id);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Two steps: the DAO supplies the ID of the default list, and the constructor then loads
		/// that row.
		/// </summary>
		public static PriceList GetDefaultPriceList(ICRMUser user)
		{
			try
			{
				string id=PriceListDAO.GetDefaultPriceListID(user);

				return new PriceList(user,id);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		#endregion

		#region Products

		/// <summary>
		/// Throws if the product is not in the list. A product whose index is past the end of
		/// _prices costs 0. For example, with 3 products and 2 prices, index 2 returns 0.
		/// </summary>
		public double GetProductPrice(string productID)
		{
			int i=Products.FindProduct(productID);

			if(i<0)
				throw new ArgumentException("The specified item does not exist in the products list","productID");

			double retVal=0;

			if(i<_prices.Count)
				retVal=(double)_prices[i];

			return retVal;
		}

		/// <summary>
		/// Pads _prices with zeros until index i exists. Example: i=4 with 2 prices adds zeros at
		/// 2, 3 and 4, then sets index 4. The change reaches the store only when Save rebuilds the
		/// relation.
		/// </summary>
		public void SetProductPrice(string productID, double price)
		{
			int i=Products.FindProduct(productID);

			if(i<0)
				throw new ArgumentException("The specified item does not exist in the products list","productID");

			while(i>=_prices.Count)
				_prices.Add(0d);

			_prices[i]=price;

		}
		#endregion
	}
}
