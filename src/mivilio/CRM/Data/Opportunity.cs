/*
 * Represents one sales opportunity whose properties read and write columns of the row DR, turning
 * DBNull into empty strings, false or MinValue and turning MinValue back into DBNull. The account,
 * users, activities, notes, attachments and products are loaded on first access through the shared
 * static DAO and then cached in fields. Products come with parallel lists of price lists, sales
 * prices and quantities, matched by position in the products collection; the per-product methods
 * find that position with FindProduct. While products are attached, Amount is computed from those
 * lists, and Save rebuilds the product link table from them before calling the base save. The
 * static Find and Remove methods go through the same DAO and wrap the returned GUIDs in
 * collections.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Data.MetaData;

namespace mivilio.CRM.Data
{
	/// <summary>
	/// An opportunity record backed by the base row DR and the data set DS, with lazily loaded
	/// related objects cached in the fields below.
	/// </summary>
	public class Opportunity:BusinessObject
	{
        /// <summary>
        /// Static and therefore shared by every instance; it is created on first use by the
        /// OpportunityDAO property.
        /// </summary>
        protected static IOpportunityDAO _opportunityDAO;
        /// <summary>
        /// Cached user objects; _owner is also replaced by SetOwner so that Owner stays in step
        /// with the ownerID column.
        /// </summary>
        protected ICRMUser _owner;
        protected ICRMUser _createdBy;
        protected ICRMUser _updatedBy;
        /// <summary>
        /// Filled on the first read of Account or by its setter; it is not re-read afterwards even
        /// if accountID changes.
        /// </summary>
        protected Account _account;

        /// <summary>
        /// These collections are built once on first access; nothing in this class resets them.
        /// </summary>
        protected ActivitiesCollection _completedActivities;
        protected ActivitiesCollection _openActivities;
        protected NotesCollection _notes;
        protected DocumentsCollection _attachments;
        protected ProductsCollection _products;
        /// <summary>
        /// _pricelists, _prices and _quantities run parallel to Products: entry i belongs to
        /// product i. They are created only when Products first loads, so code that uses them reads
        /// Products first.
        /// </summary>
        protected PriceListCollection _pricelists;
        protected ArrayList _prices;
        protected ArrayList _quantities;

        public Opportunity(ICRMUser user):base(user) {}

        /// <summary>
        /// Creates the object and loads the record with the given id through the base Load.
        /// </summary>
        public Opportunity(ICRMUser user,string id):this(user)
        {
            Load(id);
        }

        #region Class attributes
        /// <summary>
        /// Returns -1 when opportunityID is null, which IsNew treats as an unsaved record.
        /// </summary>
        internal int ID
        {
            get 
            {				
                object idObj = DR["opportunityID"];
                return (idObj == DBNull.Value)?-1:(int)idObj;
            }
        }
        /// <summary>
        /// An empty string when the column is null; this value is the key passed to every DAO
        /// lookup below.
        /// </summary>
        public override string UniqueID
        {
            get 
            {				
                object guidObj = DR["uniqueID"];
                return (guidObj ==  DBNull.Value)?string.Empty:(string)guidObj;
            }
        }
        public override string DisplayName
        {
            get { return Name; }
        }
        #endregion

        #region Static attributes
        [StaticPropertyDatatype(DatatypeCodes.CRMString)]
        [StaticPropertyIsMandatory]
        [StaticPropertyMaxLength(50)]
		[StaticPropertyFieldName("name")]
		public string Name
		{
			get
			{
				object valueObj = DR["name"];
				return (valueObj == System.DBNull.Value)?string.Empty:(string)valueObj; 
			}
			set
			{
				DR["name"] = value;
			}
		}

        /// <summary>
        /// Read-only here; the flag changes only through the Stage setter.
        /// </summary>
        [StaticPropertyFieldName("isClosed")]
        [StaticPropertyDatatype(DatatypeCodes.CRMBoolean)]
        public bool IsClosed
        {
            get 
            {
				object valueObj = DR["isClosed"];
				return (valueObj ==  DBNull.Value)?false:(bool)valueObj; 
            }
        }

        [StaticPropertyFieldName("isWon")]
        [StaticPropertyDatatype(DatatypeCodes.CRMBoolean)]
        public bool IsWon
        {
            get
            {
                object valueObj = DR["isWon"];
                return (valueObj ==  DBNull.Value)?false:(bool)valueObj; 
            }
        }

        /// <summary>
        /// Returns null without caching when accountID is null, so the column is checked again on
        /// the next read.
        /// </summary>
        [StaticPropertyDatatype(DatatypeCodes.CRMLookup)]
        public Account Account
        {
            get
            {
                if(_account == null)
                {
                    object valueObj = DR["accountID"];
                    if(valueObj == DBNull.Value)
                        return null;
                    // accountID holds the account's unique ID string, as the setter writes it.
                    _account = new Account(this.User,(string)valueObj);
                }

                return _account;
            }

            // Rejects null with NoNullAllowedException, then updates the cache and the column
            // together.
            set
            {
                if(value == null)
                    throw new NoNullAllowedException();

                _account = value;
                DR["accountID"] =  _account.UniqueID;
            }
        }

        /// <summary>
        /// There is no setter, so the column is written only outside this class.
        /// </summary>
        [StaticPropertyFieldName("createDate")]
        [StaticPropertyDatatype(DatatypeCodes.CRMDateTime)]
        public DateTime CreateDate
		{
			get
			{
				object valueObj = DR["createDate"];
				return (valueObj == System.DBNull.Value)?
				System.DateTime.MinValue:(System.DateTime)valueObj; 
			}
		}

        [StaticPropertyFieldName("updateDate")]
        [StaticPropertyDatatype(DatatypeCodes.CRMDateTime)]
        public DateTime UpdateDate
        {
			get
			{
				object valueObj = DR["updateDate"];
				return (valueObj == System.DBNull.Value)?
				System.DateTime.MinValue:(System.DateTime)valueObj; 
			}
		}

        [StaticPropertyFieldName("lastActivityDate")]
        [StaticPropertyDatatype(DatatypeCodes.CRMDateTime)]
        public DateTime LastActivity
        {
			get
			{
				object valueObj = DR["lastActivityDate"];
				return (valueObj == System.DBNull.Value)?
				System.DateTime.MinValue:(System.DateTime)valueObj; 
			}
        }

        /// <summary>
        /// When ownerID is null, the current User is cached and returned as the owner. When the
        /// column is an empty string and nothing is cached, the result is null.
        /// </summary>
        [StaticPropertyFieldName("ownerID")]
        [StaticPropertyDatatype(DatatypeCodes.CRMLookup)]
        public ICRMUser Owner
        {
            get
            {
                object strValue = DR["ownerID"];
 
                if(strValue == DBNull.Value)
                    _owner = User;
 
                // Example: ownerID "a1" with no cached owner creates a CRMUser once; later reads
                // return that cached instance until SetOwner replaces it.
                if(_owner == null && ((string)strValue).Length > 0)
                    _owner = new CRMUser(User,(string)strValue);

                return _owner;
            }
        }

        /// <summary>
        /// Rejects a null owner or one with an empty UniqueID, then sets the cache and the column
        /// so that the Owner getter returns the new owner.
        /// </summary>
        public void SetOwner(ICRMUser user,ICRMUser newOwner)
        {
            if(newOwner == null)
                throw new NoNullAllowedException();

            if(newOwner.UniqueID.Length == 0)
                throw new Exception("Invalid CRMUser!");

            _owner = newOwner;
            DR["ownerID"] = _owner.UniqueID;
        }

        /// <summary>
        /// Returns null when the column is null or is an empty string and nothing has been cached
        /// yet.
        /// </summary>
        [StaticPropertyDatatype(DatatypeCodes.CRMLookup)]
        public ICRMUser CreatedBy
        {
            get
            {
                object strValue = DR["createdByID"];
                if(strValue == DBNull.Value)
                    return null;

                if(_createdBy == null && ((string)strValue).Length > 0)
                    _createdBy = new CRMUser(User,(string)strValue);

                return _createdBy;
            }
        }

        [StaticPropertyDatatype(DatatypeCodes.CRMLookup)]
        public ICRMUser UpdatedBy
        {
            get
            {
                object strValue = DR["updatedByID"];
                if(strValue == DBNull.Value)
                    return null;

                if(_updatedBy == null && ((string)strValue).Length > 0)
                    _updatedBy = new CRMUser(User,(string)strValue);

                return _updatedBy;
            }
        }

        /// <summary>
        /// The 3999 limit is metadata in the attribute; the setter writes the value unchecked.
        /// </summary>
        [StaticPropertyDatatype(DatatypeCodes.CRMString)]
        [StaticPropertyMaxLength(3999)]
        [StaticPropertyFieldName("description")]
        public string Description
        {
            get
            {
                object valueObj = DR["description"];
                return (valueObj == System.DBNull.Value)?string.Empty:(string)valueObj; 
            }
            set
            {
                DR["description"] = value;
            }
        }

        /// <summary>
        /// While products are attached, the value is computed from the product prices and
        /// quantities rather than read from the column. decimal.MinValue stands for "no amount".
        /// </summary>
        [StaticPropertyDatatype(DatatypeCodes.CRMMoney)]
        [StaticPropertyFieldName("amount")]
        public decimal Amount
        {
            get 
            {
                if(Products != null && Products.Count > 0)
                    return Convert.ToDecimal(CalculateProductAmount());
                
                object valueObj = DR["amount"];
                return (valueObj == DBNull.Value)?decimal.MinValue:Convert.ToDecimal(valueObj); 
            }
            set
            {
                // A stored amount would be overwritten by the computed one, so writes are refused
                // while products are attached.
                if(Products != null && Products.Count > 0)
                    throw new InvalidOperationException("Cannot modifiy amount if products are attached to opportunity");

                // Round trip: setting decimal.MinValue clears the column to DBNull, and reading a
                // null column returns decimal.MinValue.
                if(value == decimal.MinValue)
                    DR["amount"] = DBNull.Value;
                else
                    DR["amount"] = value;
            }
        }

        /// <summary>
        /// int.MinValue means "no probability" in both directions; no range is enforced here.
        /// </summary>
        [StaticPropertyFieldName("probability")]
        [StaticPropertyDatatype(DatatypeCodes.CRMInteger)]
        public int Probability
        {
            get 
            {
                object valueObj = DR["probability"];
                return (valueObj == DBNull.Value)?int.MinValue:(int)valueObj; 
            }
            set
            {
                if(value == int.MinValue)
                    DR["probability"] = DBNull.Value;
                else
                    DR["probability"] = value;
            }
        }

        /// <summary>
        /// Mandatory according to metadata; DateTime.MinValue maps to and from DBNull.
        /// </summary>
        [StaticPropertyFieldName("closeDate")]
        [StaticPropertyDatatype(DatatypeCodes.CRMDateTime)]
        [StaticPropertyIsMandatory]
        public DateTime CloseDate
        {
            get 
            {
                object valueObj = DR["closeDate"];
                return (valueObj == DBNull.Value)?DateTime.MinValue:(DateTime)valueObj; 
            }
            set
            {
                if(value == DateTime.MinValue)
                    DR["closeDate"] = DBNull.Value;
                else
                    DR["closeDate"] = value;
            }
        }
        [StaticPropertyMaxLength(255)]
        [StaticPropertyIsEnumeration(typeof(LeadSourceValuesManager))]
        [StaticPropertyDatatype(DatatypeCodes.CRMString)]
        [StaticPropertyFieldName("leadSource")]
        public string LeadSource
        {
            get 
            {
                object valueObj = DR["leadSource"];
                return (valueObj == System.DBNull.Value)?string.Empty:(string)valueObj; 
            }
            set
            {
                DR["leadSource"] = value;
            }
        }

        /// <summary>
        /// The getter uses ToString, so a null column reads as an empty string.
        /// </summary>
        [StaticPropertyDatatype(DatatypeCodes.CRMString)]
        [StaticPropertyIsEnumeration(typeof(OpportunityStageValuesManager))]
        [StaticPropertyMaxLength(50)]
        [StaticPropertyFieldName("stage")]
        public string Stage
        {
            get 
            {
                return DR["stage"].ToString(); 
            }
            set
            {
                DR["stage"] = value;
                // Setting the stage also derives isWon and isClosed from it, so the two read-only
                // flags cannot drift from the stage.
                DR["isWon"] = OpportunityStageValuesManager.MeansWon(value);
                DR["isClosed"] = OpportunityStageValuesManager.MeansClosed(value);
            }
        }

        [StaticPropertyMaxLength(50)]
        [StaticPropertyDatatype(DatatypeCodes.CRMString)]
        [StaticPropertyFieldName("type")]
        [StaticPropertyIsEnumeration(typeof(OpportunityTypeValuesManager))]
        public string Type
        {
            // Like Stage, a null column reads as an empty string through ToString.
            get 
            {
                return DR["type"].ToString(); 
            }
            set
            {
                DR["type"] = value; 
            }
        }

        [StaticPropertyMaxLength(150)]
        [StaticPropertyFieldName("nextStep")]
        [StaticPropertyDatatype(DatatypeCodes.CRMString)]
        public string NextStep
        {
            get 
            {
                object valueObj = DR["nextStep"];
                return (valueObj == System.DBNull.Value)?string.Empty:(string)valueObj; 
            }
            set
            {
                DR["nextStep"] = value;
            }
        }

        /// <summary>
        /// The first read queries the DAO through IActivityOperations; the cast fails with
        /// InvalidCastException if the DAO lacks that interface.
        /// </summary>
        [StaticPropertyIsCollection]
        [StaticPropertyDatatype(DatatypeCodes.CRMLookup)]
        public ActivitiesCollection CompletedActivities
        {
            get 
            {
                if(_completedActivities == null)
                {
                    DataSet ds = ((IActivityOperations)OpportunityDAO).GetCompletedActivities(User,UniqueID);
                    _completedActivities = new ActivitiesCollection(User);

                    foreach (DataRow dr in ds.Tables["ActivitiesGUIDs"].Rows)
                        _completedActivities.Add((string)dr["uniqueID"],(string)dr[1]);		
                } 

                return _completedActivities;		
            }
        }

        /// <summary>
        /// Same loading pattern as CompletedActivities, but it uses the open-activities query.
        /// </summary>
        [StaticPropertyIsCollection]
        [StaticPropertyDatatype(DatatypeCodes.CRMLookup)]
        public ActivitiesCollection OpenActivities
        {
            get 
            {
                if(_openActivities == null)
                {
                    DataSet ds = ((IActivityOperations)OpportunityDAO).GetOpenActivities(User,UniqueID);
                    _openActivities = new ActivitiesCollection(User);

                    foreach (DataRow dr in ds.Tables["ActivitiesGUIDs"].Rows)
                        _openActivities.Add((string)dr["uniqueID"],(string)dr[1]);		
                } 

                return _openActivities;		
            }
        }

        /// <summary>
        /// Only the note GUIDs are collected here; the collection is built from that list.
        /// </summary>
        [StaticPropertyDatatype(DatatypeCodes.CRMLookup)]
        [StaticPropertyIsCollection]
        public NotesCollection Notes
        {
            get 
            {
                if(_notes == null)
                {
                    DataSet ds =  ((IActivityOperations)OpportunityDAO).GetNotes(User,UniqueID);
                    ArrayList notesGuids = new ArrayList();

                    foreach(DataRow dr in (ds.Tables["NotesGUIDs"]).Rows)
                        notesGuids.Add(dr["uniqueID"]);

                    _notes = new NotesCollection(User,notesGuids);
                }

                return _notes;
            }
        }

        /// <summary>
        /// Uses the DAO as IAttachmentsSupport and wraps the document GUIDs from the DocumentsGUIDs
        /// table.
        /// </summary>
        [StaticPropertyDatatype(DatatypeCodes.CRMLookup)]
        [StaticPropertyIsCollection]
        public DocumentsCollection Attachments
        {
            get 
            {
				if(_attachments == null)
				{
					DataSet ds =  ((IAttachmentsSupport)(OpportunityDAO)).GetAttachments(User,UniqueID);
					ArrayList documentsGuids = new ArrayList();
                    
					foreach(DataRow dr in ds.Tables["DocumentsGUIDs"].Rows)
						documentsGuids.Add(dr["uniqueID"]);

					_attachments = new DocumentsCollection(User,documentsGuids);
				}

				return _attachments;
            }
        }

        /// <summary>
        /// A single query fills four parallel lists. Row i of the link table supplies product i,
        /// price list i, price i and quantity i. Example: two rows give two products, with
        /// _prices[1] holding the second row's salesPrice.
        /// </summary>
        [StaticPropertyIsCollection]
        [StaticPropertyDatatype(DatatypeCodes.CRMLookup)]
        public ProductsCollection Products
        {
            get
            {
                if(_products == null)
                {
                    DataSet ds = OpportunityDAO.GetProducts(User,UniqueID);
                    DataRowCollection rows = ds.Tables["MSCRMPRODUCT2OPPORTUNITY"].Rows;

                    ArrayList productIds = new ArrayList(rows.Count);
                    ArrayList priceListIds = new ArrayList(rows.Count);
                    // The values are kept as boxed column values; later (double) and (int)
                    // unboxing casts require exactly those types and fail on DBNull.
                    _prices = new ArrayList(rows.Count);
                    _quantities = new ArrayList(rows.Count);

                    foreach(DataRow row in rows)
                    {
                        productIds.Add(row["productID"]);
                        priceListIds.Add(row["pricelistID"]);
                        _prices.Add(row["salesPrice"]);
                        _quantities.Add(row["quantity"]);						
                    }

                    _products = new ProductsCollection(User,productIds);
                    _pricelists = new PriceListCollection(User,priceListIds);
                }

                return _products;					
            }
        }

        /// <summary>
        /// Set back to false by Reactivate.
        /// </summary>
        [StaticPropertyFieldName("isDeleted")]
        public override bool IsDeleted
        {
            get 
            {
                object valueObj = DR["isDeleted"];
                return (valueObj == System.DBNull.Value)?false:(bool)valueObj; 
            }
        }
        #endregion

        #region Overriden methods
        /// <summary>
        /// The schema is looked up by the runtime type, so a subclass gets its own schema.
        /// </summary>
        protected override System.IO.Stream ObjectSchema
        {
            get { return CRMMetaDataManager.GetObjectSchema(this.GetType());}
        }

        /// <summary>
        /// Hands the shared DAO to the base class for its data operations.
        /// </summary>
        protected override IDataObject DataObject
        {
            get {return OpportunityDAO ;}
        }

        /// <summary>
        /// Fetched from DAOManager once and then reused by every instance.
        /// </summary>
        protected static IOpportunityDAO OpportunityDAO
        {
            get
            {
                if(_opportunityDAO == null)
                    _opportunityDAO = DAOManager.GetInstance().OpportunityDAO;

                return _opportunityDAO;
            }
        }

        /// <summary>
        /// True while opportunityID is null, because ID then returns -1.
        /// </summary>
        public override bool IsNew
        {
            get {return ID < 0;}
        }

        #endregion

        #region Other fill objects operations
        /// <summary>
        /// Copies the uniqueID of each row in OpportunitiesGUIDs and builds the collection from
        /// those GUIDs.
        /// </summary>
        internal static OpportunitiesCollection FillOpportunities(ICRMUser user,DataSet ds)
        {
            try
            {				
                ArrayList uniqueIds = new ArrayList();
                foreach(DataRow dr in ds.Tables["OpportunitiesGUIDs"].Rows)
                    uniqueIds.Add(dr["uniqueID"]);

                OpportunitiesCollection opportunities = new OpportunitiesCollection(user,uniqueIds);			

                return opportunities;
            }
            catch(Exception e)
            {			
                throw e;
            }		
        }
        #endregion

        #region Static operations
        /// <summary>
        /// Loads all opportunities, with no filter, ordering or parameters, in full load mode.
        /// </summary>
        public static OpportunitiesCollection Find(ICRMUser user)
        {
            try
            {								
                DataSet ds = ((IFindOperations)OpportunityDAO).Find(user,(FilterBase)null,(OrderBy)null,(Parameters)null,LoadMode.Full);
                return FillOpportunities(user,ds);				
            }
            catch(Exception e)
            {
                throw e;
            }			
        }

        /// <summary>
        /// Deleted records are excluded.
        /// </summary>
        public static OpportunitiesCollection Find(ICRMUser user,string findXml)
        {            
            return Find(user,findXml,false);
        }

        /// <summary>
        /// Both arguments are checked for null before the XML is parsed into a Query whose where
        /// clause, ordering and parameters go to the DAO.
        /// </summary>
        public static OpportunitiesCollection Find(ICRMUser user,string findXml,bool includeDeleted)
        {			
            if(user == null)
                throw new ArgumentNullException("Null 'user'!");

            if(findXml == null)
                throw new ArgumentNullException("Null 'findXml'!");

            try
            {				
                Query findQuery = Query.LoadFromXml(findXml);				
                DataSet ds = ((IFindOperations)OpportunityDAO).Find(user,(FilterBase)findQuery.Where,findQuery.OrderBy,findQuery.Parameters,LoadMode.Full,includeDeleted);
				
                return FillOpportunities(user,ds);				
            }
            catch(Exception e)
            {
                throw e;
            }			
        }

        /// <summary>
        /// Only clears the isDeleted flag in the row.
        /// </summary>
        public override void Reactivate(ICRMUser user)
        {
            DR["isDeleted"] = false;
        }

        /// <summary>
        /// Removes the record with the given id through the DAO's IDataObject interface.
        /// </summary>
        public static void Remove(ICRMUser user,string id)
        {
            try
            {
                ((IDataObject)OpportunityDAO).Remove(user,id);
            }
            catch(Exception e)
            {
                throw e;
            }			
        }
        #endregion

        #region Methods


        /// <summary>
        /// Reading Products first ensures that _prices exists. A product with no price entry, for
        /// example one added after loading, yields 0.
        /// </summary>
        public double GetProductSalesPrice(string productID)
        {
            int i = Products.FindProduct(productID);

            if(i < 0)
                throw new ArgumentException("The specified item does not exist in the products list","productID");

            double sp = 0;
            if(i < _prices.Count)
                sp = (double)_prices[i];

            return sp;
        }

        /// <summary>
        /// Pads _prices with zeros up to the product's index. Example: with two prices and the
        /// product at index 4, zeros are added at 2, 3 and 4, then index 4 is set.
        /// </summary>
        public void SetProductSalesPrice(string productID,double price)
        {
            int i = Products.FindProduct(productID);

            if(i < 0)
                throw new ArgumentException("The specified item does not exist in the products list","productID");

            while(i >= _prices.Count)
                _prices.Add((double)0);

            _prices[i] = price;
        }

        /// <summary>
        /// Returns 0 when the quantity list is shorter than the product's index.
        /// </summary>
        public int GetProductSalesQuantity(string productID)
        {
            int i = Products.FindProduct(productID);

            if(i < 0)
                throw new ArgumentException("The specified item does not exist in the products list","productID");

            int q = 0;
            if(i < _quantities.Count)
                q = (int)_quantities[i];

            return q;

        }

        /// <summary>
        /// Pads with zero quantities the same way SetProductSalesPrice pads prices.
        /// </summary>
        public void SetProductSalesQuantity(string productID,int quantity)
        {
            int i = Products.FindProduct(productID);

            if(i < 0)
                throw new ArgumentException("The specified item does not exist in the products list","productID");

            while(i >= _quantities.Count)
                _quantities.Add((int)0);

            _quantities[i] = quantity;
        }

        /// <summary>
        /// Returns null when no price list entry exists yet for that position.
        /// </summary>
        public PriceList GetProductPriceList(string productID)
        {
            int i = Products.FindProduct(productID);

            if(i < 0)
                throw new ArgumentException("The specified item does not exist in the products list","productID");

            PriceList pl = null;
            if(i < _pricelists.Count)
                pl = _pricelists[i];

            return pl;
        }

        /// <summary>
        /// Pads with null entries so the price list lands at the product's index.
        /// </summary>
        public void SetProductPriceList(string productID,PriceList pricelist)
        {
            int i = Products.FindProduct(productID);

            if(i < 0)
                throw new ArgumentException("The specified item does not exist in the products list","productID");

            while(i >= _pricelists.Count)
                _pricelists.Add(null);

            _pricelists[i] = pricelist;
        }

        /// <summary>
        /// Sums price times quantity over the non-deleted products that have both entries. Example:
        /// prices [10.0, 2.5], quantities [3, 4], product 1 deleted gives 30.
        /// </summary>
        protected double CalculateProductAmount()
        {
            double amount = 0;

            if(Products != null && Products.Count > 0)
            {
                for(int i=0;i < Products.Count;i++)
                    if(!Products.IsDeleted(i) && i < _prices.Count && i < _quantities.Count)
                        amount += ((double)_prices[i]) * ((int)_quantities[i]);
            }

            return amount;
        }   
     
        /// <summary>
        /// Reading Products here loads the products if needed, so the computed amount and the link
        /// rows rebuilt below come from the loaded data.
        /// </summary>
        public override void Save()
        {
            if(Products != null && Products.Count > 0)            
                DR["amount"] = CalculateProductAmount();

            DataTable productsToOpp = DS.Tables["MSCRMPRODUCT2OPPORTUNITY"];
            // Every link row is removed and rewritten from the in-memory lists, so the table
            // mirrors the current products.
            productsToOpp.Rows.Clear();

            if(_products != null)
            {
                //Save products
                foreach(Product p in _products)
                    p.Save();

                // Padded null entries count toward this check as well.
                if(_pricelists.Count < _products.Count)
                    throw new Exception("You should provide a pricelist for every product in an opportunity");

                double price;
                int quantity;
                for(int i=0;i < _products.Count;i++)
                    if(!_products.IsDeleted(i))
                    {
                        // A missing quantity or price is written as 0.
                        quantity = (i < _quantities.Count)?(int)_quantities[i]:0;
                        price = (i < _prices.Count)?(double)_prices[i]:0;

                        // The value order must match the link table's columns: product GUID,
                        // opportunity GUID, price list GUID, quantity, price.
                        productsToOpp.Rows.Add(new object[]{_products.UniqueID(i),UniqueID,_pricelists.UniqueID(i),quantity,price});
                    }            
            }

            // The base save runs only after the amount and the link rows are prepared.
            base.Save ();
        }
        #endregion
	}
}
