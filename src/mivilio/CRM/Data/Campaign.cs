using System;
using System.Data;
using System.Data.SqlTypes;
using System.IO;
using System.Collections;
using log4net;
using mivilio.CRM.Security;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Data.MetaData;

namespace mivilio.CRM.Data {
///<summary> 
///Campaign инкапсулирует работу с одноименной сущностью
///Класс предоставляет функотонал CRUD для сущности Campaign и свойств сущности 
///@see mivilio.CRM.Data.DAO.ICampaignDAO
///@see mivilio.CRM.Data.BusinessObject
///</summary>
public class Campaign : BusinessObject {
    
    protected ICRMUser _owner;
    protected ICRMUser _createdBy;
    protected ICRMUser _updatedBy;

    protected static ICampaignDAO _campaignDAO;

    protected ActivitiesCollection _completedActivities;
    protected ActivitiesCollection _openActivities;
    protected DocumentsCollection _attachments;

    /// <summary>
    /// Конструктор класса, устанавливает пользователя, от имени которого проводятся операции с сущностью
    /// Этот пользователь используется при проверке наличия прав, для системного его создавать не надо
    /// Для простых взаимодействий, передавайте текущего пользователя
    /// Для административных действий пользователь должен быть в роли Admin
    /// </summary>
    public Campaign(ICRMUser user) : base(user) {}

    /// <summary>
    /// Конструктор класса, устанавливает пользователя, от имени которого проводятся операции с сущностью
    /// Этот пользователь используется при проверке наличия прав, для системного его создавать не надо
    /// Для простых взаимодействий, передавайте текущего пользователя
    /// Для административных действий пользователь должен быть в роли Admin
    /// Загружает информацию о существующем объекте по его идентификатору uniqueID
    /// Если объект не существует, выбрасывается исключение
    /// </summary>
    /// <param name="id">Уникальный идентификатор</param>
    public Campaign(ICRMUser user, string id) : this(user){ this.Load(id); }

    /// <summary>
    /// Вернет true, если необходимо вставить новую запись в таблицу соответствующую сущности
    /// ID устанавливается системой.
    /// </summary>
    public override bool IsNew {
        get {
            return ID < 0;
        }
    }

    protected static ICampaignDAO CampaignDAO{
        get {
            if(_campaignDAO == null) _campaignDAO = DAOManager.GetInstance().CampaignDAO;
      
            return _campaignDAO;
        }
    }

    protected override IDataObject DataObject{
        get{ return CampaignDAO; }
    }

    protected override Stream ObjectSchema {
        get {
            return CRMMetaDataManager.GetObjectSchema( this.GetType() );
        }
    }

    /// <summary>
    /// Возвращает коллекцию завершенных Activity, связанных с кампанией
    /// </summary>
    [StaticPropertyIsCollectionAttribute]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Document)]
    public ActivitiesCollection CompletedActivities 
    {
        get 
        {
            if(_completedActivities == null) 
            {
                DataSet ds = ((IActivityOperations)CampaignDAO).GetCompletedActivities(User, UniqueID);
                _completedActivities = new ActivitiesCollection(User);
                foreach(DataRow row in ds.Tables["ActivitiesGUIDs"].Rows)
                _completedActivities.Add((string)row["uniqueID"], (string)row[1]);
            }
            return _completedActivities;
        }
    }

    /// <summary>
    /// Возвращает коллекцию открытых Activity, связанных с кампанией
    /// </summary>
    [StaticPropertyIsCollectionAttribute]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Document)]
    public ActivitiesCollection OpenActivities
    {
        get
        {
            if(_openActivities == null) 
            {
                DataSet ds = ((IActivityOperations)CampaignDAO).GetOpenActivities(User, UniqueID);
                _openActivities = new ActivitiesCollection(User);
                foreach(DataRow row in ds.Tables["ActivitiesGUIDs"].Rows)
                _openActivities.Add((string)row["uniqueID"], (string)row[1]);
            }
            return _openActivities;
        }
    }

    /// <summary>
    /// Возвращает коллекцию документов, связанных с кампанией
    /// </summary>
    [StaticPropertyIsCollectionAttribute]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Document)]
    public DocumentsCollection Attachments {
        get {
            if(_attachments == null) 
            {
                DataSet ds = ((IAttachmentsSupport)CampaignDAO).GetAttachments(User, UniqueID);
                ArrayList documents = new ArrayList();
                foreach(DataRow row in ds.Tables["DocumentsGUIDs"].Rows)
                    documents.Add(row["uniqueID"]);

                _attachments = new DocumentsCollection(User, documents);
            }

            return _attachments;
        }
    }


    /// <summary>
    /// Удаление кампании
    /// </summary>
    /// <param name="user">Пользователь от имени которого планируется удаление</param>
    /// <param name="id">Идентификатор кампании, которую нужно удалить</param>
    public static void Remove(ICRMUser user, string id){
        try{
            CampaignDAO.Remove(user, id); 
        }catch(Exception exp){
            throw exp;
        }
    }

    /// <summary>
    /// Статическая реализация, поиск всех кампаний
    /// </summary>
    /// <param name="user">Пользователь от имени которого проводится поиск кампаний</param>
    public static CampaignCollection Find(ICRMUser user){
        try{
            DataSet ds = ((IFindOperations)CampaignDAO).Find(user, null, null, null, LoadMode.SummaryInfo);
            return Campaign.FillCampaigns(user, ds);
        }catch(Exception exp){
            throw exp;
        }
    }

	/// <summary>
	/// Статическая реализация, поиск кампаний по критериям, описанным в запросе
	/// </summary>
	/// <param name="user">Пользователь от имени которого проводится поиск кампаний</param>
    /// <param name="findXml">XML представление результата редактирования запроса</param>
    /// @see mivilio.CRM.Data.View.Query
    public static CampaignCollection Find(ICRMUser user, string findXml){
        return Find(user, findXml, false);
    }

    /// <summary>
    /// Статическая реализация, поиск кампаний по критериям, описанным в запросе
    /// </summary>
    /// <param name="user">Пользователь от имени которого проводится поиск кампаний</param>
    /// <param name="findXml">XML представление результата редактирования запроса</param>
    /// <param name="includeDeleted">Включать удаленные объекты в результат запроса</param>
    /// @see mivilio.CRM.Data.View.Query
    public static CampaignCollection Find(ICRMUser user, string findXml, bool includeDeleted){
        if(user == null) throw new ArgumentNullException("Null 'user'!");
        if(findXml == null) throw new ArgumentNullException("Null 'findXml'!");
      
        try{
            Query query = Query.LoadFromXml(findXml);
            DataSet ds = ((IFindOperations)CampaignDAO).Find(user, query.Where, query.OrderBy, query.Parameters, LoadMode.SummaryInfo, includeDeleted);
            return Campaign.FillCampaigns(user, ds);
        }catch(Exception exp){
            throw exp;
        }
    }

    internal static CampaignCollection FillCampaigns(ICRMUser user, DataSet ds){
        try{
            DataTable table = ds.Tables["CampaignsGUIDs"]; 
            ArrayList campaigns = new ArrayList(table.Rows.Count);
            foreach(DataRow row in table.Rows){ campaigns.Add(row["uniqueID"]); }
            return new CampaignCollection(user, campaigns);
        }catch(Exception exp){
            throw exp;
        }
    }

    internal int ID{
        get{
            object id = this.DR["campaignID"];
            return (id == DBNull.Value)  ? -1 : (int)id;
        }
    }

    /// <summary>
    /// Уникальный идентификатор сущности
    /// </summary>
    public override string UniqueID{
        get{
            object id = this.DR["uniqueID"];
            return (id == DBNull.Value)? String.Empty : (string)id;
        }
    }

    /// <summary>
    /// Строковое представление 
    /// </summary>
    public override string DisplayName{
        get{ return this.Name; }
    }

    /// <summary>
    /// Возвращает или устанавливает значение свойcтва "Name"
    /// </summary>
    [StaticPropertyFieldNameAttribute("name")]
    [StaticPropertyMaxLengthAttribute(150)]
    [StaticPropertyIsMandatoryAttribute()]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.String)]
    public string Name{
        get{
            object name = this.DR["name"];
            return (name == DBNull.Value)? String.Empty : (string)name;
        }
        set{
            this.DR["name"] = value;
        }
    }
    /// <summary>
    /// Возвращает или устанавливает значение свойcтва "Status"
    /// </summary>
    [StaticPropertyFieldNameAttribute("status")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.String)]
    [StaticPropertyMaxLengthAttribute(50)]
    [StaticPropertyIsEnumerationAttribute(typeof(CampaignStatusValuesManager))]
    public string Status
    {
        get
        {
            object status = this.DR["status"];
            return (status == DBNull.Value)? String.Empty : (string)status;
        }
        set
        {
            this.DR["status"] = value;
        }
    }
    /// <summary>
    /// Возвращает или устанавливает значение свойcтва "StartDate"
    /// </summary>
    [StaticPropertyFieldNameAttribute("startDate")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Date)]
    public DateTime StartDate
    {
        get
        {
            object date = this.DR["startDate"];
            return (date == DBNull.Value) ? DateTime.MinValue : (DateTime)date;
        }
        set
        {
            if (value == DateTime.MinValue)
                this.DR["startDate"] = DBNull.Value;
            else
                this.DR["startDate"] = value;
        }
    }
    /// <summary>
    /// Возвращает или устанавливает значение свойcтва "EndDate"
    /// </summary>
    [StaticPropertyFieldNameAttribute("endDate")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Date)]
    public DateTime EndDate
    {
        get
        {
            object date = this.DR["endDate"];
            return (date == DBNull.Value) ? DateTime.MinValue : (DateTime)date;
        }
        set
        {
            if (value == DateTime.MinValue)
                this.DR["endDate"] = DBNull.Value;
            else
                this.DR["endDate"] = value;
        }
    }
    /// <summary>
    /// Возвращает или устанавливает значение свойcтва "Type"
    /// </summary>
    [StaticPropertyFieldNameAttribute("type")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.String)]
    [StaticPropertyMaxLengthAttribute(50)]
    [StaticPropertyIsEnumerationAttribute(typeof(CampaignTypeValuesManager))]
    public string Type
    {
        get
        {
            object type = this.DR["type"];
            return (type == DBNull.Value)? String.Empty : (string)type;
        }
        set
        {
            this.DR["type"] = value;
        }
    }
    /// <summary>
    /// Возвращает или устанавливает значение свойcтва "Budget"
    /// </summary>
    [StaticPropertyFieldNameAttribute("budget")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Int)]
    public int Budget
    {
        get
        {
            object budget = this.DR["budget"];
            return (budget == DBNull.Value)? Int32.MinValue: (int)budget;
        }
        set
        {
            this.DR["budget"] = value;
        }
    }
    /// <summary>
    /// Возвращает или устанавливает значение свойcтва "ExpectedCost"
    /// </summary>
    [StaticPropertyFieldNameAttribute("expectedCost")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Int)]
    public int ExpectedCost
    {
        get
        {
            object cost = this.DR["expectedCost"];
            return (cost == DBNull.Value)? Int32.MinValue: (int)cost;
        }
        set
        {
            this.DR["expectedCost"] = value;
        }
    }
    /// <summary>
    /// Возвращает или устанавливает значение свойcтва "ActualCost"
    /// </summary>
    [StaticPropertyFieldNameAttribute("actualCost")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Int)]
    public int ActualCost
    {
        get
        {
            object cost = this.DR["actualCost"];
            return (cost == DBNull.Value)? Int32.MinValue: (int)cost;
        }
        set
        {
            this.DR["actualCost"] = value;
        }
    }
    /// <summary>
    /// Возвращает или устанавливает значение свойcтва "ExpectedRevenue"
    /// </summary>
    [StaticPropertyFieldNameAttribute("expectedRevenue")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Int)]
    public int ExpectedRevenue
    {
        get
        {
            object revenue = this.DR["expectedRevenue"];
            return (revenue == DBNull.Value)? Int32.MinValue: (int)revenue;
        }
        set
        {
            this.DR["expectedRevenue"] = value;
        }
    }
    /// <summary>
    /// Возвращает или устанавливает значение свойcтва "Objectives"
    /// </summary>
    [StaticPropertyFieldNameAttribute("objectives")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.String)]
    [StaticPropertyMaxLengthAttribute(3999)]
    public string Objectives
    {
        get
        {
            object objectives = this.DR["objectives"];
            return (objectives == DBNull.Value)? String.Empty : (string)objectives;
        }
        set
        {
            this.DR["objectives"] = value;
        }
    }
    /// <summary>
    /// Возвращает или устанавливает значение свойcтва "Description"
    /// </summary>
    [StaticPropertyFieldNameAttribute("description")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.String)]
    [StaticPropertyMaxLengthAttribute(3999)]
    public string Description{
        get{
            object description = this.DR["description"];
            return (description == DBNull.Value)? String.Empty : (string)description;
        }
        set{
            this.DR["description"] = value;
        }
    }

    /// <summary>
    /// Возвращает или устанавливает значение свойcтва "IsActive"
    /// </summary>
    [StaticPropertyFieldNameAttribute("isActive")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Bool)]
    public bool IsActive {
        get{
            object val = this.DR["isActive"];
            return (val != DBNull.Value) && (bool)val;
        }
        set{
            this.DR["isActive"] = value;
        }
    }

    /// <summary>
    /// Возвращает значение свойcтва "CreateDate"
    /// </summary>
    [StaticPropertyFieldNameAttribute("createDate")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Date)]
    public DateTime CreateDate{
        get{
            object date = this.DR["createDate"];
            return (date == DBNull.Value) ? DateTime.MinValue : (DateTime)date;
        }
    }

    /// <summary>
    /// Возвращает значение свойcтва "CreatedBy"
    /// </summary>
    [StaticPropertyFieldNameAttribute("createdByID")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Document)]
    public ICRMUser CreatedBy{
        get{
            if(_createdBy == null){
                object id = this.DR["createdByID"];
                if(id != DBNull.Value && ((string)id).Length > 0 )
                    _createdBy = new CRMUser(User, (string)id);
            }
            return _createdBy;
        }
    }

    /// <summary>
    /// Возвращает значение свойcтва "UpdateDate"
    /// </summary>
    [StaticPropertyFieldNameAttribute("updateDate")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Date)]
    public DateTime UpdateDate{
        get{
            object date = this.DR["updateDate"];
            return (date == DBNull.Value) ? DateTime.MinValue : (DateTime)date;
        }
    }
    /// <summary>
    /// Возвращает значение свойcтва "UpdatedBy"
    /// </summary>
    [StaticPropertyFieldNameAttribute("updatedByID")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Document)]
    public ICRMUser UpdatedBy{
        get{
           if(_updatedBy == null){
                object id = this.DR["updatedByID"];
                if(id != DBNull.Value   && ((string)id).Length > 0 )
                    _updatedBy = new CRMUser(User, (string)id);
            }
            return _updatedBy;
        }
    }


    /// <summary>
    /// Возвращает значение свойcтва "IsDeleted"
    /// </summary>
    [StaticPropertyFieldNameAttribute("isDeleted")]
    public override bool IsDeleted{
        get{
            object val = this.DR["isDeleted"];
            return (val != DBNull.Value) && (bool)val;
        }
    }

    /// <summary>
    /// Возвращает значение свойcтва "Owner"
    /// </summary>
    [StaticPropertyFieldNameAttribute("ownerID")]
    [StaticPropertyDatatypeAttribute(DatatypeCodes.Document)]
    public ICRMUser Owner{
        get{
            object id= this.DR["ownerID"];
            if(id == DBNull.Value)
                _owner = User;

            if(_owner == null && ((string)id).Length > 0 ){
                _owner = new CRMUser(User, (string)id);
            }

            return _owner;
        }
    }

    /// <summary>
    /// Устанавливает владельца сущности
    /// </summary>
    /// <param name="user">Пользователь, от имени которого идет операция</param>
    /// <param name="newOwner">Новый владелец сущности</param>
    public void SetOwner(ICRMUser user, ICRMUser newOwner){
        if(newOwner == null) throw new NoNullAllowedException();
        if(newOwner.UniqueID.Length == 0) throw new Exception("Invalid CRMUser!");
        _owner = newOwner;
        this.DR["ownerID"] = _owner.UniqueID;
    }

    public override void Reactivate(ICRMUser user){
        this.DR["isDeleted"] = false;
    }
  }
}
