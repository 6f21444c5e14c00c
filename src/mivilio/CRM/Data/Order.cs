/*
 * Represents a sales order as a business object backed by a data row (DR) and a data set (DS) held
 * by the base class. Static Find methods run queries through a shared order DAO and turn the rows
 * of the "OrdersGUIDs" table into an OrdersCollection. Related accounts, contacts, opportunities,
 * users and child collections load lazily on first access and are then cached on the instance.
 * Product lines are kept as four index-aligned lists: products, price lists, prices and
 * quantities. Save writes these lists back into the "MSCRMPRODUCT2ORDER" table before the base
 * class saves.
 */
namespace mivilio.CRM.Data
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Data;
	using System.Resources;
	using System.Runtime;
	
	using log4net;
	using mivilio.CRM.Security;

	using mivilio.CRM.Data.DAO;
	using mivilio.CRM.Data.Collections;
	using mivilio.CRM.Data.View;
	using mivilio.CRM.Data.MetaData;

	/// <summary>
	/// An order is new until its row has an "orderID" value (see IsNew). Relationship getters cache
	/// the objects they build, so a later direct change to an ID column in DR is not seen through a
	/// cached property.
	/// </summary>
	public class Order: BusinessObject
	{
		/// <summary>
		/// Static, so a single DAO instance is shared by every Order. It is filled on first use by
		/// the OrderDAO property.
		/// </summary>
		protected static IOrderDAO _orderDAO;
		protected Account					_account;
		protected Contact					_contact;
		protected Opportunity				_opportunity;
		protected DateTime					_deliveryDate;
		protected DateTime					_fulfilledDate;
		protected ICRMUser					_owner;
		protected ICRMUser					_createdBy;
		protected ICRMUser					_updatedBy;
		protected ActivitiesCollection		_completedActivities;
		protected ActivitiesCollection		_openActivities;
		protected NotesCollection			_notes;
		protected DocumentsCollection		_attachments;
		protected ProductsCollection		_products;
		protected PriceListCollection		_pricelists;
		/// <summary>
		/// Boxed doubles at the same index as the matching product in _products. The unboxing casts
		/// in Save and GetProductSalesPrice need each stored object to be exactly a double.
		/// </summary>
		protected ArrayList					_prices;
		/// <summary>
		/// Boxed ints, index-aligned with _products the same way. Missing trailing entries are read
		/// as 0.
		/// </summary>
		protected ArrayList					_quantities;

		public Order(ICRMUser user): base(user)
		{
		}

		public Order(ICRMUser user, String id): this(user)
		{
			// Load is a base-class method that fills DR and DS for the given unique ID before any
			// property is read.
			Load(id);
		}

		
		/// <summary>
		/// The caller argument is not used. Only the new owner is checked and stored.
		/// </summary>
		public void SetOwner(ICRMUser user, ICRMUser newOwner)
		{
			if(newOwner == null)
				throw new NoNullAllowedException();
			if(newOwner.UniqueID.Length == 0)
				throw new Exception("Invalid CRMUser!");

			// The cached owner and the "ownerID" column are set together, so the Owner getter
			// returns this object without building a new CRMUser.
			_owner		= newOwner;
			DR["ownerID"] = _owner.UniqueID;
		}

		// ==============
		// == FACTORIZED ==
		internal static OrdersCollection FillOrders(ICRMUser user, DataSet ds)
		{
			try
			{
				ArrayList	IDs		= new ArrayList();
				// Only the "uniqueID" column is read here. OrdersCollection receives the IDs and
				// does any further loading itself.
				foreach(DataRow dr in ds.Tables["OrdersGUIDs"].Rows)
					IDs.Add(dr["uniqueID"]);
				
				return new OrdersCollection(user, IDs);
			}
			catch(Exception x)
			{
				throw x;
			}
		}

		public new static OrdersCollection Find(ICRMUser user)
		{
			try
			{
				// With no where, order-by or parameters, this is an unfiltered quick-mode search
				// as the user.
				DataSet		ds = OrderDAO.Find(user, null, null, null, LoadMode.Quick);
				return FillOrders(user, ds);
			}
			catch(Exception x)
			{
				throw(x);
			}
		}

		public new static OrdersCollection Find(ICRMUser user, string findXml)
		{
			// Deleted orders are left out unless the three-argument overload is called with true.
			return Find(user, findXml, false);
		}

		public new static OrdersCollection Find(ICRMUser user, string findXml, bool includeDeleted)
		{
			if(user == null)
				throw new ArgumentNullException("Null 'user'!");
			if(findXml == null)
				throw new ArgumentNullException("Null 'findXml'!");

			try
			{
				// The XML is parsed into a Query, whose Where, OrderBy and Parameters are passed
				// to the DAO unchanged.
				Query query =  Query.LoadFromXml(findXml);
				DataSet	ds = OrderDAO.Find(user, query.Where, query.OrderBy, query.Parameters, LoadMode.Quick, includeDeleted);

				return FillOrders(user, ds);
			}
			catch(Exception x)
			{
				throw(x);
			}
		}
		// Factorized ==
		// ==============

		public override void  Reactivate(ICRMUser user)
		{
			// Only the in-memory row flag is cleared. The change reaches storage only when Save is
			// called.
			DR["isDeleted"] = false;
		}

		public static new void Remove(ICRMUser user, String id)
		{
			try
			{
				OrderDAO.Remove(user, id);
			}
			catch(Exception x)
			{
				throw(x);
			}
		}

		public override void Save()
		{
			// The link table is cleared and then fully rebuilt from the in-memory lists, so the
			// saved product lines are exactly the current non-deleted entries.
			DataTable tblProducts	= DS.Tables["MSCRMPRODUCT2ORDER"];
			tblProducts.Rows.Clear();

			// Reading Products here loads the product lists from the DAO if they have not been
			// loaded yet. This also fills _pricelists, _prices and _quantities, which the loop
			// below needs.
			if(Products != null && Products.Count > 0)
			{
				foreach(Product p in _products)
					p.Save();

				// This check runs after the products have been saved. A product added without a
				// price list therefore fails here. Set* methods pad _pricelists with nulls, and
				// the padded slots count toward this total.
				if(_pricelists.Count < _products.Count)
					throw new Exception("You should provide a pricelist for every product in an order");
				
				double	price	= 0;
				int		qty		= 0;
				for (int i = 0; i < _products.Count; i++)
				{
					if(_products.IsDeleted(i))
						continue;

					// Slots past the end of the lists default to 0. For example, with three
					// products and only one stored quantity, products 1 and 2 are written with
					// quantity 0.
					qty		= i < _quantities.Count ? (int)_quantities[i] : 0;
					price	= i < _prices.Count ? (double)_prices[i] : 0;
					// DataRowCollection.Add with an object array fills columns by position. The
					// order here is product ID, order ID, price list ID, quantity and price, and
					// it must match the table's column order.
					tblProducts.Rows.Add(
						new object[] {
							_products.UniqueID(i),
							UniqueID,
							_pricelists.UniqueID(i),
							qty,
							price
						});
				}
			}
		
			base.Save ();
		}

		// Implement SalesOrder Business Logic

		internal int ID
		{
			get 
			{
				object val = DR["orderID"];
				// -1 marks a row with no "orderID" value yet, and IsNew relies on this value.
				return val == DBNull.Value? -1 : (int) val;
			}
		}

		public override string UniqueID 
		{
			get	
			{
				object val = DR["uniqueID"];
				return val == DBNull.Value ? string.Empty : (string) val;
			}
		}

		[
		StaticPropertyMaxLengthAttribute(150),
		StaticPropertyDatatypeAttribute(DatatypeCodes.String)
		]
		public override string DisplayName 
		{
			get { return this.Name;}
		}

		[
		StaticPropertyDatatypeAttribute(DatatypeCodes.String),
		StaticPropertyMaxLengthAttribute(50),
		StaticPropertyFieldNameAttribute("name"),
		StaticPropertyIsMandatoryAttribute
		]
		public String Name 
		{
			get
			{
				object val = DR["name"];
				return val == DBNull.Value ? String.Empty : (String)val;
			}
			set {DR["name"] = value;}
		}

		[StaticPropertyDatatypeAttribute(DatatypeCodes.Relationship)]
		public Account Account
		{
			get
			{
				// The related Account is built once from "accountID" and cached. A null column
				// returns null and leaves the cache empty.
				if(_account == null)
				{
					Object val = DR["accountID"];
					if(val == DBNull.Value)
						return null;
					_account = new Account(User, (String)val);
				}
				return _account;
			}
			set
			{
				// The object is cached even when it has no unique ID, but in that case the column
				// is set to DBNull.
				_account = value;
				if(_account != null && _account.UniqueID.Length > 0)
					DR["accountID"] = _account.UniqueID;
				else
					DR["accountID"] = DBNull.Value;
			}
		}

		[StaticPropertyDatatypeAttribute(DatatypeCodes.Relationship)]
		public Contact Contact
		{
			get 
			{
				if(_contact == null)
				{
					object val = DR["contactID"];
					if(val == DBNull.Value)
						return null;
					_contact = new Contact(User, (String) val);
				}				
				return _contact;
			}
			set 
			{
				_contact = value;
				if(_contact != null && _contact.UniqueID.Length > 0)
					DR["contactID"] = _contact.UniqueID;
				else
					DR["contactID"] = DBNull.Value;
			}
		}

		[StaticPropertyDatatypeAttribute(DatatypeCodes.Relationship)]
		public Opportunity Opportunity
		{
			get
			{
				if(_opportunity == null)
				{
					Object val = DR["opportunityID"];
					if(val == DBNull.Value)
						return null;
					_opportunity = new Opportunity(User, (String)val);
				}				
				return _opportunity;
			}
			set 
			{
				// Products are copied from the opportunity only when the order has none. The check
				// reads the _opportunity field, not the getter, so an opportunity that is stored
				// in the row but not yet loaded still counts as none.
				if(Products == null || Products.Count == 0)
				{
					if(_opportunity == null && value != null)
					{
						// Each product is added to Products first, because every Set* call looks
						// up the product's index and throws ArgumentException if it is not found.
						foreach(Product p in value.Products)
						{
							Products.Add(p.UniqueID);
							SetProductPriceList(p.UniqueID,value.GetProductPriceList(p.UniqueID));
							SetProductSalesPrice(p.UniqueID,value.GetProductSalesPrice(p.UniqueID));
							SetProductSalesQuantity(p.UniqueID,value.GetProductSalesQuantity(p.UniqueID));
						}
					}
					else if(value != null && _opportunity.UniqueID != value.UniqueID)
					{
						foreach(Product p in value.Products)
						{
							Products.Add(p.UniqueID);
							SetProductPriceList(p.UniqueID,value.GetProductPriceList(p.UniqueID));
							SetProductSalesPrice(p.UniqueID,value.GetProductSalesPrice(p.UniqueID));
							SetProductSalesQuantity(p.UniqueID,value.GetProductSalesQuantity(p.UniqueID));
						}
					}
				}
				_opportunity = value;
				if(_opportunity != null && _opportunity.UniqueID.Length > 0)
					DR["opportunityID"] = _opportunity.UniqueID;
				else
					DR["opportunityID"] = DBNull.Value;
			}
		}

		[StaticPropertyDatatypeAttribute(DatatypeCodes.DateTime), StaticPropertyFieldNameAttribute ("deliveryDate")]
		public DateTime DeliveryDate
		{
			get
			{
				object val = DR["deliveryDate"];
				return val == DBNull.Value ? DateTime.MinValue : (DateTime) val;
			}
			set 
			{
				// DateTime.MinValue stands for "no date" in both directions: the getter returns it
				// for DBNull, and the setter stores it as DBNull.
				if(value == DateTime.MinValue)
					DR["deliveryDate"] = DBNull.Value;
				else
					DR["deliveryDate"] = value;
			}
		}

		[StaticPropertyDatatypeAttribute(DatatypeCodes.DateTime),StaticPropertyFieldNameAttribute ("fulfilledDate")]
		public DateTime FulfilledDate
		{
			get
			{
				object val = DR["fulfilledDate"];
				return val == DBNull.Value ? DateTime.MinValue : (DateTime)val;
			}
			set 
			{
				if(value == DateTime.MinValue)
					DR["fulfilledDate"] = DBNull.Value;
				else
					DR["fulfilledDate"] = value;
			}
		}

		[
		StaticPropertyDatatypeAttribute(DatatypeCodes.String),
		StaticPropertyFieldNameAttribute ("description"),
		StaticPropertyMaxLengthAttribute(3999)
		]
		public String Description
		{
			get 
			{
				object val = DR["description"];
				return val == DBNull.Value ? String.Empty : (String)val;
			}
			set 
			{
				DR["description"] = value;
			}
		}

		[
		StaticPropertyFieldNameAttribute ("ownerID"), 
		StaticPropertyDatatypeAttribute(DatatypeCodes.Relationship)
		]
		public ICRMUser Owner
		{
			get
			{
				object val = DR["ownerID"];
				// When the row has no owner, the current user is returned as the owner.
				if(val == DBNull.Value)
					_owner = User;
				if(_owner == null && ((string)val).Length > 0)
					_owner = new CRMUser(User, (string)val);

				return _owner;
			}

		}

		[StaticPropertyDatatypeAttribute(DatatypeCodes.DateTime), StaticPropertyFieldNameAttribute ("createDate")]
		public DateTime CreateDate
		{
			get 
			{
				object val = DR["createDate"];
				return val == DBNull.Value ? DateTime.MinValue : (DateTime)val;
			}
		}

		[StaticPropertyDatatypeAttribute(DatatypeCodes.Relationship)]
		public ICRMUser CreatedBy
		{
			get
			{
				object val = DR["createdByID"];
				if(val == DBNull.Value)
					return null;
				else
				{
					// An empty ID string leaves the cache null, so the getter then returns null.
					if(_createdBy == null && ((string)val).Length > 0)
						_createdBy = new CRMUser(User, (string)val);
					return _createdBy;
				}
			}
		}

		[StaticPropertyDatatypeAttribute(DatatypeCodes.DateTime), StaticPropertyFieldNameAttribute ("updateDate")]
		public DateTime UpdateDate
		{
			get 
			{
				object val = DR["updateDate"];
				return val == DBNull.Value ? DateTime.MinValue : (DateTime)val;
			}
		}

		[StaticPropertyDatatypeAttribute(DatatypeCodes.Relationship)]
		public ICRMUser UpdatedBy
		{
			get
			{
				object val = DR["updatedByID"];
				if(val == DBNull.Value)
					return null;
				else
				{
					if(_updatedBy == null && ((string)val).Length > 0)
						_updatedBy = new CRMUser(User, (string)val);
					return _updatedBy;
				}
			}
		}

		[StaticPropertyFieldNameAttribute ("isDeleted")]
		public override bool IsDeleted
		{
			get 
			{
				object val = DR["isDeleted"];
				// A DBNull flag is read as false.
				return val != DBNull.Value && (bool) val;
			}
		}

		[StaticPropertyFieldNameAttribute ("isDelivered"), StaticPropertyDatatypeAttribute(DatatypeCodes.Bool)]
		public bool IsDelivered
		{
			// This is read-only. The flag changes only through the Status setter.
			get 
			{
				object val = DR["isDelivered"];
				return val != DBNull.Value && (bool) val;
			}
		}

		[
		StaticPropertyFieldNameAttribute ("status"), 
		StaticPropertyDatatypeAttribute(DatatypeCodes.String),
		StaticPropertyIsMandatoryAttribute,
		StaticPropertyMaxLengthAttribute(100),
		StaticPropertyIsEnumerationAttribute(typeof(OrderStatusValuesManager))
		]
		public String Status
		{
			get 
			{
				object val = DR["status"];
				return val == DBNull.Value ? String.Empty : (String)val;
			}
			set 
			{
				DR["status"] = value;
				// Every status change also recomputes "isDelivered", so the two columns stay
				// consistent.
				DR["isDelivered"] = OrderStatusValuesManager.MeansDelivered(value);
			}
		}

		[StaticPropertyDatatypeAttribute(DatatypeCodes.Relationship), StaticPropertyIsCollectionAttribute]
		public ActivitiesCollection CompletedActivities
		{
			get
			{
				if(_completedActivities == null)
				{
					// Open and completed activities are fetched by separate DAO calls. Each result
					// is cached on its own, so loading one does not load the other.
					DataSet ds = OrderDAO.GetCompletedActivities(User, UniqueID);
					_completedActivities = new ActivitiesCollection(User);
					foreach(DataRow dr in ds.Tables["ActivitiesGUIDs"].Rows)
						_completedActivities.Add((string)dr["uniqueID"], (string)dr[1]);
				}
				return _completedActivities;
			}
		}

		[StaticPropertyDatatypeAttribute(DatatypeCodes.Relationship), StaticPropertyIsCollectionAttribute]
		public ActivitiesCollection OpenActivities
		{
			get
			{
				if(_openActivities == null)
				{
					DataSet ds = OrderDAO.GetOpenActivities(User, UniqueID);
					_openActivities = new ActivitiesCollection(User);
					foreach(DataRow dr in ds.Tables["ActivitiesGUIDs"].Rows)
						_openActivities.Add((string)dr["uniqueID"], (string)dr[1]);
				}
				return _openActivities;
			}
		}

		[StaticPropertyIsCollectionAttribute, StaticPropertyDatatypeAttribute(DatatypeCodes.Relationship)]
		public NotesCollection Notes
		{
			get
			{
				if(_notes == null)
				{
					// Only note IDs are collected here. NotesCollection is built from them.
					DataSet	ds		= OrderDAO.GetNotes(User, UniqueID);
					ArrayList		ids		= new ArrayList();
					foreach(DataRow dr in ds.Tables["NotesGUIDs"].Rows)
						ids.Add(dr["uniqueID"]);
					_notes	= new NotesCollection(User, ids);
				}

				return _notes;
			}
		}

		[StaticPropertyDatatypeAttribute(DatatypeCodes.Relationship), StaticPropertyIsCollectionAttribute]
		public DocumentsCollection Attachments
		{
			get
			{
				if(_attachments == null)
				{
					DataSet	ds		= OrderDAO.GetAttachments(User, UniqueID);
					ArrayList		ids		= new ArrayList();
					foreach(DataRow dr in ds.Tables["DocumentsGUIDs"].Rows)
						ids.Add(dr["uniqueID"]);
					_attachments	= new DocumentsCollection(User, ids);
				}

				return _attachments;
			}
		}

		[StaticPropertyIsCollectionAttribute, StaticPropertyDatatypeAttribute(DatatypeCodes.Relationship)]
		public ProductsCollection Products
		{
			get
			{
				if(_products == null)
				{
					DataSet		products	= OrderDAO.GetProducts(User, UniqueID);
					DataRowCollection		rows		= products.Tables["MSCRMPRODUCT2ORDER"].Rows;

					// The four lists are filled in a single pass over the same rows, so index i
					// refers to the same product line in each of them.
					var IDs		= new ArrayList(rows.Count);
					var pltIDs	= new ArrayList(rows.Count);
					_prices		= new ArrayList(rows.Count);
					_quantities	= new ArrayList(rows.Count);
					foreach(DataRow dr in rows)
					{
						IDs.Add(dr["productID"]);
						pltIDs.Add(dr["pricelistID"]);
						_prices.Add(dr["salesPrice"]);
						_quantities.Add(dr["quantity"]);
					}

					_products		= new ProductsCollection(User, IDs);
					_pricelists		= new PriceListCollection(User, pltIDs);
				}
				return _products;
			}
		}

		public PriceList GetProductPriceList(string productID)
		{
			// FindProduct gives the product's position, which is also its index into the parallel
			// price list, price and quantity lists.
			int i = Products.FindProduct(productID);
			if(i < 0)
				throw new ArgumentException("The specified item does not exist in the products list", "productID");

			PriceList ret = null;
			// A product with no price list slot yet returns null rather than throwing.
			if(i < _pricelists.Count)
				ret = _pricelists[i];
			
			return ret;
		}
		
		public void SetProductPriceList(string productID, PriceList pricelist)
		{
			int i = Products.FindProduct(productID);
			if(i < 0)
				throw new ArgumentException("The specified item does not exist in the products list", "productID");

			while (i >= _pricelists.Count) _pricelists.Add(null);
			// The list is padded with nulls up to index i, so the index stays aligned with
			// Products. For example, with one entry, setting index 2 adds two nulls and then
			// replaces the one at index 2.
			_pricelists[i] = pricelist;
		}

		public int GetProductSalesQuantity(string productID)
		{
			int i = Products.FindProduct(productID);
			if(i < 0)
				throw new ArgumentException("The specified item does not exist in the products list", "productID");

			int ret = 0;
			// A quantity that has not been stored yet reads as 0.
			if(i < _quantities.Count)
				ret = (int)_quantities[i];
			
			return ret;
		}
		
		public void SetProductSalesQuantity(string productID, int quantity)
		{
			int i = Products.FindProduct(productID);
			if(i < 0)
				throw new ArgumentException("The specified item does not exist in the products list", "productID");

			while (i >= _quantities.Count) _quantities.Add(0);
			// Padding with 0 keeps the list aligned with Products, so Save can read quantities by
			// the same index.
			_quantities[i] = quantity;
		}
		
		public double GetProductSalesPrice(string productID)
		{
			int i = Products.FindProduct(productID);
			if(i < 0)
				throw new ArgumentException("The specified item does not exist in the products list", "productID");

			double ret = 0;
			// A price that has not been stored yet reads as 0.
			if(i < _prices.Count)
				ret = (double)_prices[i];
			
			return ret;
		}
		
		public void SetProductSalesPrice(string productID, double price)
		{
			int i = Products.FindProduct(productID);
			if(i < 0)
				throw new ArgumentException("The specified item does not exist in the products list", "productID");

			while (i >= _prices.Count) _prices.Add(0d);
			// For example, with three products and one stored price, setting the price of the
			// third product adds 0d twice and then stores the new price at index 2.
			_prices[i] = price;
		}

		protected override Stream ObjectSchema
		{
			// The schema is looked up by runtime type, so a subclass gets its own schema, not the
			// Order schema.
			get { return CRMMetaDataManager.GetObjectSchema(this.GetType());}
		}

		protected override IDataObject DataObject 
		{
			// Gives the base class the same shared DAO that the static methods use, for loading
			// and saving.
			get {return OrderDAO;}
		}

		protected static IOrderDAO OrderDAO
		{
			get
			{
				// DAOManager.GetInstance() supplies the DAO once, and the static field caches it
				// after that.
				if(_orderDAO == null)
					_orderDAO = DAOManager.GetInstance().OrderDAO;

				return _orderDAO;
			}
		}

		public override bool IsNew
		{
			// Depends on ID returning -1 when "orderID" is DBNull.
			get { return ID < 0;}
		}
	}
}
