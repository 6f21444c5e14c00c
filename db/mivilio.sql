-- 008 AccountDAO, 006 Account
CREATE TABLE [accounts] (
	[accountID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[name] nvarchar(150) NULL,
	[code] nvarchar(100) NULL,
	[parentID] nvarchar(50) NULL,
	[webpage] nvarchar(100) NULL,
	[telefon] nvarchar(50) NULL,
	[fax] nvarchar(50) NULL,
	[address] nvarchar(200) NULL,
	[city] nvarchar(100) NULL,
	[state] nvarchar(100) NULL,
	[postcode] nvarchar(20) NULL,
	[country] nvarchar(100) NULL,
	[address2] nvarchar(200) NULL,
	[city2] nvarchar(100) NULL,
	[state2] nvarchar(100) NULL,
	[postcode2] nvarchar(20) NULL,
	[country2] nvarchar(100) NULL,
	[type] nvarchar(255) NULL,
	[industry] nvarchar(255) NULL,
	[noOfEmployees] int NULL,
	[annualRevenue] int NULL,
	[sicCode] nvarchar(20) NULL,
	[rating] nvarchar(50) NULL,
	[ownership] nvarchar(50) NULL,
	[description] nvarchar(4000) NULL,
	[lastActivityDate] datetime NULL,
	[isDeleted] bit NULL DEFAULT (0),
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 008 ContactDAO, 006 Contact
CREATE TABLE [contacts] (
	[contactID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[accountID] nvarchar(50) NULL,
	[reportsToID] nvarchar(50) NULL,
	[salutation] nvarchar(25) NULL,
	[firstName] nvarchar(100) NULL,
	[lastName] nvarchar(100) NULL,
	[birthdate] datetime NULL,
	[position] nvarchar(100) NULL,
	[department] nvarchar(150) NULL,
	[email] nvarchar(100) NULL,
	[acceptsEmail] bit NULL,
	[acceptsCall] bit NULL,
	[telefon] nvarchar(50) NULL,
	[handy] nvarchar(50) NULL,
	[homePhone] nvarchar(50) NULL,
	[fax] nvarchar(50) NULL,
	[assistant] nvarchar(100) NULL,
	[assistantPhone] nvarchar(50) NULL,
	[address] nvarchar(200) NULL,
	[city] nvarchar(100) NULL,
	[state] nvarchar(100) NULL,
	[postcode] nvarchar(20) NULL,
	[country] nvarchar(100) NULL,
	[address2] nvarchar(200) NULL,
	[city2] nvarchar(100) NULL,
	[state2] nvarchar(100) NULL,
	[postcode2] nvarchar(20) NULL,
	[country2] nvarchar(100) NULL,
	[leadSource] nvarchar(255) NULL,
	[description] nvarchar(4000) NULL,
	[isDeleted] bit NULL DEFAULT (0),
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 008 LeadDAO, 006 Lead
CREATE TABLE [leads] (
	[leadID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[salutation] nvarchar(25) NULL,
	[firstName] nvarchar(100) NULL,
	[lastName] nvarchar(100) NULL,
	[companyName] nvarchar(150) NULL,
	[title] nvarchar(50) NULL,
	[email] nvarchar(100) NULL,
	[webpage] nvarchar(100) NULL,
	[address] nvarchar(200) NULL,
	[city] nvarchar(100) NULL,
	[state] nvarchar(100) NULL,
	[postcode] nvarchar(20) NULL,
	[country] nvarchar(100) NULL,
	[telefon] nvarchar(50) NULL,
	[cellphone] nvarchar(50) NULL,
	[fax] nvarchar(50) NULL,
	[status] nvarchar(50) NULL,
	[acceptsEmail] bit NULL,
	[acceptsCall] bit NULL,
	[leadSource] nvarchar(255) NULL,
	[industry] nvarchar(255) NULL,
	[noOfEmployees] int NULL,
	[annualRevenue] int NULL,
	[rating] nvarchar(50) NULL,
	[description] nvarchar(4000) NULL,
	[lastActivityDate] datetime NULL,
	[convertDate] datetime NULL,
	[accountID] nvarchar(50) NULL,
	[contactID] nvarchar(50) NULL,
	[isDeleted] bit NULL DEFAULT (0),
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 008 OpportunityDAO, 006 Opportunity
CREATE TABLE [opportunities] (
	[opportunityID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[name] nvarchar(50) NULL,
	[accountID] nvarchar(50) NULL,
	[amount] money NULL,
	[probability] int NULL,
	[closeDate] datetime NULL,
	[stage] nvarchar(50) NULL,
	[type] nvarchar(50) NULL,
	[leadSource] nvarchar(255) NULL,
	[nextStep] nvarchar(150) NULL,
	[description] nvarchar(4000) NULL,
	[isClosed] bit NULL,
	[isWon] bit NULL,
	[lastActivityDate] datetime NULL,
	[isDeleted] bit NULL DEFAULT (0),
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 008 CaseDAO, 006 Case
CREATE TABLE [cases] (
	[caseID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[subject] nvarchar(150) NULL,
	[contactID] nvarchar(50) NULL,
	[productID] nvarchar(50) NULL,
	[productVersion] nvarchar(50) NULL,
	[origin] nvarchar(150) NULL,
	[status] nvarchar(100) NULL,
	[type] nvarchar(255) NULL,
	[priority] nvarchar(100) NULL,
	[description] nvarchar(4000) NULL,
	[resolution] nvarchar(4000) NULL,
	[isClosed] bit NULL,
	[isDeleted] bit NULL DEFAULT (0),
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 008 TaskDAO, 006 Task
CREATE TABLE [tasks] (
	[taskID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[subject] nvarchar(150) NULL,
	[status] nvarchar(50) NULL,
	[isCompleted] bit NULL,
	[priority] nvarchar(100) NULL,
	[type] nvarchar(50) NULL,
	[description] nvarchar(4000) NULL,
	[descriptionFormat] nvarchar(10) NULL,
	[dateDue] datetime NULL,
	[isDeleted] bit NULL DEFAULT (0),
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 008 EventDAO, 006 Event
CREATE TABLE [events] (
	[eventID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[subject] nvarchar(150) NULL,
	[type] nvarchar(50) NULL,
	[location] nvarchar(150) NULL,
	[isPrivate] bit NULL,
	[is24hEvent] bit NULL,
	[description] nvarchar(4000) NULL,
	[descriptionFormat] nvarchar(10) NULL,
	[dateDue] datetime NULL,
	[duration] bigint NULL,
	[isDeleted] bit NULL DEFAULT (0),
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 008 NoteDAO, 006 Note
CREATE TABLE [notes] (
	[noteID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[subject] nvarchar(150) NULL,
	[description] nvarchar(4000) NULL,
	[isDeleted] bit NULL DEFAULT (0),
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 008 DocumentDAO, 006 Document
CREATE TABLE [documents] (
	[documentID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[name] nvarchar(255) NULL,
	[MIMEType] nvarchar(100) NULL,
	[keywords] nvarchar(255) NULL,
	[category] nvarchar(150) NULL,
	[description] nvarchar(4000) NULL,
	[size] int NULL,
	[extension] nvarchar(20) NULL,
	[isDeleted] bit NULL DEFAULT (0),
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 008 ActivityDAO Bo2BoDAO, DataObject.InsertRelatedTo, LeadDAO.CopyRelatedToObjects
CREATE TABLE [bo2bo] (
	[masterBOGUID] nvarchar(50) NULL,
	[masterBOType] nvarchar(255) NULL,
	[slaveBOGUID] nvarchar(50) NULL,
	[slaveBOType] nvarchar(255) NULL
)
GO
-- 008 CampaignDAO, 006 Campaign
CREATE TABLE [alsaLixCampaigns] (
	[campaignID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[name] nvarchar(150) NULL,
	[status] nvarchar(50) NULL,
	[type] nvarchar(50) NULL,
	[startDate] datetime NULL,
	[endDate] datetime NULL,
	[budget] int NULL,
	[expectedCost] int NULL,
	[actualCost] int NULL,
	[expectedRevenue] int NULL,
	[objectives] nvarchar(4000) NULL,
	[description] nvarchar(4000) NULL,
	[isActive] bit NULL,
	[isDeleted] bit NULL DEFAULT (0),
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 008 ProductDAO, 006 Product
CREATE TABLE [Products] (
	[productID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[name] nvarchar(200) NULL,
	[code] nvarchar(100) NULL,
	[isActive] bit NULL,
	[description] nvarchar(4000) NULL,
	[isDeleted] bit NULL DEFAULT (0),
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 008 PriceListDAO, 006 PriceList
CREATE TABLE [MSCRMPRICELISTS] (
	[pricelistID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[name] nvarchar(150) NULL,
	[description] nvarchar(4000) NULL,
	[isDefault] bit NULL,
	[isDeleted] bit NULL DEFAULT (0),
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 008 PriceListDAO, 006 PriceList.Save
CREATE TABLE [MSCRMPRICE2PRODUCT] (
	[pricelistID] nvarchar(50) NULL,
	[productID] nvarchar(50) NULL,
	[price] float NULL
)
GO
-- 008 OrderDAO, 006 Order
CREATE TABLE [MSCRMORDERS] (
	[orderID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[name] nvarchar(50) NULL,
	[accountID] nvarchar(50) NULL,
	[contactID] nvarchar(50) NULL,
	[opportunityID] nvarchar(50) NULL,
	[deliveryDate] datetime NULL,
	[fulfilledDate] datetime NULL,
	[status] nvarchar(100) NULL,
	[isDelivered] bit NULL,
	[description] nvarchar(4000) NULL,
	[isDeleted] bit NULL DEFAULT (0),
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 008 OrderDAO, 006 Order.Save
CREATE TABLE [MSCRMPRODUCT2ORDER] (
	[productID] nvarchar(50) NULL,
	[orderID] nvarchar(50) NULL,
	[pricelistID] nvarchar(50) NULL,
	[quantity] int NULL,
	[salesPrice] float NULL
)
GO
-- 008 OpportunityDAO, 006 Opportunity.Save
CREATE TABLE [MSCRMPRODUCT2OPPORTUNITY] (
	[productID] nvarchar(50) NULL,
	[opportunityID] nvarchar(50) NULL,
	[pricelistID] nvarchar(50) NULL,
	[quantity] int NULL,
	[salesPrice] float NULL
)
GO
-- 008 ReportDAO, 006 Report
CREATE TABLE [MSCRMREPORTS] (
	[reportID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[name] nvarchar(150) NULL,
	[description] nvarchar(4000) NULL,
	[xml] ntext NULL,
	[boType] nvarchar(255) NULL,
	[isDataReport] bit NULL,
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- the views that Surveys.aspx and Responses.aspx need (each refuses to open without one), for all users
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [description], [xml], [boType], [isDataReport]) VALUES (N'5b1f0c7e-2d4a-4c2e-9a51-6f3e1d2c8a01', N'All surveys', N'', N'<mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="false" showExportMenu="false" showMessageOnEmpty="false"><mivilio:GridColumn bindTo="Survey.Name" displayType="" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select /><mivilio:Join /><mivilio:Where operator="And" /><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy /><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Survey', 0)
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [description], [xml], [boType], [isDataReport]) VALUES (N'5b1f0c7e-2d4a-4c2e-9a51-6f3e1d2c8a02', N'All responses', N'', N'<mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="false" showExportMenu="false" showMessageOnEmpty="false"><mivilio:GridColumn bindTo="SurveyResponse.Survey" displayType="" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select /><mivilio:Join /><mivilio:Where operator="And" /><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy /><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.SurveyResponse', 0)
GO
-- 008 PageLayoutDAO, 014 PageLayout
CREATE TABLE [MSCRMPAGELAYOUTS] (
	[layoutID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[name] nvarchar(150) NULL,
	[botype] nvarchar(255) NULL,
	[layouttype] nvarchar(20) NULL,
	[isDefault] bit NULL,
	[xml] ntext NULL,
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 008 PageLayoutDAO
CREATE TABLE [MSCRMPAGELAYOUTS2USERS] (
	[layoutID] nvarchar(50) NULL,
	[userID] nvarchar(50) NULL
)
GO
-- 008 EmailTemplateDAO, 015 AddEditEmailTemplate
CREATE TABLE [MSCRMEMAILTEMPLATES] (
	[templateID] nvarchar(50) NULL,
	[templateName] nvarchar(150) NULL,
	[templateDescription] nvarchar(4000) NULL,
	[mailSubject] nvarchar(255) NULL,
	[mailBody] ntext NULL,
	[mailType] int NULL,
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 006 Solution, 008 SolutionDAO
CREATE TABLE [Solutions] (
	[solutionID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[name] nvarchar(150) NULL,
	[description] nvarchar(4000) NULL,
	[isDeleted] bit NULL DEFAULT (0),
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 006 Survey, 007/008 SurveyDAO
CREATE TABLE [Surveys] (
	[surveyID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[name] nvarchar(150) NULL,
	[description] nvarchar(4000) NULL,
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 006 SurveyQuestion, 007/008 SurveyQuestionDAO
CREATE TABLE [SurveyQuestions] (
	[surveyQuestionID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[surveyID] nvarchar(50) NULL,
	[subject] nvarchar(150) NULL,
	[description] nvarchar(4000) NULL,
	[type] int NULL,
	[ownerID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 006 SurveyResponse, 008 SurveyResponseDAO
CREATE TABLE [SurveyResponses] (
	[surveyResponseID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[surveyID] nvarchar(50) NULL,
	[createDate] datetime NULL,
	[createdByID] nvarchar(50) NULL,
	[updateDate] datetime NULL,
	[updatedByID] nvarchar(50) NULL
)
GO
-- 003 CRMUserDBDAO, 012 UserDataSet
CREATE TABLE [securityUsers] (
	[userID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[firstName] nvarchar(100) NULL,
	[lastName] nvarchar(100) NULL,
	[logonID] nvarchar(50) NULL,
	[email] nvarchar(100) NULL,
	[uniqueID] nvarchar(50) NOT NULL,
	[isActive] bit NULL,
	[password] nvarchar(50) NULL
)
GO
-- 003 CRMRoleDBDAO, 012 RoleDataSet
CREATE TABLE [securityRoles] (
	[roleID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[uniqueID] nvarchar(50) NOT NULL,
	[name] nvarchar(100) NULL,
	[description] nvarchar(255) NULL,
	[builtin] bit NULL,
	[permissions] ntext NULL
)
GO
-- 003 CRMUserRolesDBDAO
CREATE TABLE [securityUserRoles] (
	[userGUID] nvarchar(50) NULL,
	[roleGUID] nvarchar(50) NULL
)
GO
-- 003 CRMUserProfileDBDAO, 012 UserProfileDataSet
CREATE TABLE [securityUserProfile] (
	[userID] nvarchar(50) NULL,
	[SMTPServer] nvarchar(100) NULL,
	[SMTPPort] int NULL,
	[SMTPUsername] nvarchar(100) NULL,
	[SMTPPassword] nvarchar(100) NULL,
	[UseSMTPAuthentication] bit NULL,
	[company] nvarchar(150) NULL,
	[department] nvarchar(150) NULL,
	[birthdate] datetime NULL,
	[street] nvarchar(200) NULL,
	[city] nvarchar(100) NULL,
	[state] nvarchar(100) NULL,
	[zip] nvarchar(20) NULL,
	[country] nvarchar(100) NULL,
	[phone] nvarchar(50) NULL,
	[mobile] nvarchar(50) NULL,
	[fax] nvarchar(50) NULL,
	[employeeNr] nvarchar(50) NULL,
	[title] nvarchar(50) NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaAccountTypes] (
	[accountTypeID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[accountTypeName] nvarchar(255) NULL,
	[isDefault] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaIndustries] (
	[industryID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[industryName] nvarchar(255) NULL,
	[isDefault] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaAccountOwnerships] (
	[accountOwnershipID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[accountOwnershipName] nvarchar(50) NULL,
	[isDefault] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaRatings] (
	[ratingID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[ratingName] nvarchar(50) NULL,
	[isDefault] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaSalutations] (
	[salutationID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[salutationName] nvarchar(25) NULL,
	[isDefault] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaLeadSources] (
	[leadSourceID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[leadSourceName] nvarchar(255) NULL,
	[isDefault] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaLeadStatuses] (
	[leadStatusID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[leadStatus] nvarchar(50) NULL,
	[isDefault] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaCampaignTypes] (
	[campaignTypeID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[campaignTypeName] nvarchar(50) NULL,
	[isDefault] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaCampaignStatuses] (
	[campaignStatusID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[campaignStatus] nvarchar(50) NULL,
	[isDefault] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaTaskStatuses] (
	[taskStatusID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[taskStatusName] nvarchar(50) NULL,
	[isDefault] bit NULL,
	[meansCompleted] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaTaskTypes] (
	[taskTypeID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[taskTypeName] nvarchar(50) NULL,
	[isDefault] bit NULL,
	[isEmail] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaTaskPriorities] (
	[taskPriorityID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[taskPriority] nvarchar(100) NULL,
	[isDefault] bit NULL,
	[meansHigh] bit NULL,
	[meansMedium] bit NULL,
	[meansLow] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaOpportunityStages] (
	[opportunityStageID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[opportunityStageName] nvarchar(50) NULL,
	[isDefault] bit NULL,
	[meansClosed] bit NULL,
	[meansWon] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaOpportunityTypes] (
	[opportunityTypeID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[opportunityTypeName] nvarchar(50) NULL,
	[isDefault] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaCaseStatuses] (
	[caseStatusID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[caseStatus] nvarchar(100) NULL,
	[isDefault] bit NULL,
	[meansClosed] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaCasePriorities] (
	[casePriorityID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[casePriority] nvarchar(100) NULL,
	[isDefault] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaCaseTypes] (
	[caseTypeID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[caseType] nvarchar(255) NULL,
	[isDefault] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaCaseOrigins] (
	[caseOriginID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[caseOriginName] nvarchar(150) NULL,
	[isDefault] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [MSCRMMETADOCUMENTCATEGORIES] (
	[documentCategoryID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[documentCategoryName] nvarchar(150) NULL,
	[isDefault] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 MetaDataDAO, 006 EnumValue
CREATE TABLE [metaOrderStatuses] (
	[orderStatusID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[orderStatus] nvarchar(100) NULL,
	[isDefault] bit NULL,
	[meansDelivered] bit NULL,
	[updatedByID] nvarchar(50) NULL,
	[updateDate] datetime NULL
)
GO
-- 008 CustomProperties, 011 CRMDBMetaDataManager
CREATE TABLE [msbaseproperties] (
	[id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[key] nvarchar(100) NULL,
	[displayName] nvarchar(150) NULL,
	[description] nvarchar(4000) NULL,
	[datatype] nvarchar(50) NULL,
	[isMandatory] bit NULL,
	[isEnumeration] bit NULL,
	[defaultValue] nvarchar(4000) NULL
)
GO
-- 011 CRMDBMetaDataManager
CREATE TABLE [msbasepropertyfacets] (
	[pid] int NULL,
	[facet] nvarchar(50) NULL,
	[value] nvarchar(255) NULL
)
GO
-- 011 CRMDBMetaDataManager (WellknownValuesTable)
CREATE TABLE [msbasewellknownvalues] (
	[pid] int NULL,
	[position] int NULL,
	[value] nvarchar(255) NULL
)
GO
-- 011 CRMDBMetaDataManager
CREATE TABLE [msbasepropertytypes] (
	[pid] int NULL,
	[type] nvarchar(100) NULL
)
GO
-- 008 CustomProperties (datatype ValuesTable)
CREATE TABLE [msbasevaluesstring] (
	[oid] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[pid] int NULL,
	[uniqueID] nvarchar(50) NOT NULL,
	[value] nvarchar(4000) NULL
)
GO
-- 008 CustomProperties (datatype ValuesTable)
CREATE TABLE [msbasevaluesint] (
	[oid] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[pid] int NULL,
	[uniqueID] nvarchar(50) NOT NULL,
	[value] int NULL
)
GO
-- 008 CustomProperties (datatype ValuesTable)
CREATE TABLE [msbasevaluesdecimal] (
	[oid] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[pid] int NULL,
	[uniqueID] nvarchar(50) NOT NULL,
	[value] decimal(19,4) NULL
)
GO
-- 008 CustomProperties (datatype ValuesTable)
CREATE TABLE [msbasevaluesdatetime] (
	[oid] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[pid] int NULL,
	[uniqueID] nvarchar(50) NOT NULL,
	[value] datetime NULL
)
GO
-- 008 CustomProperties (datatype ValuesTable)
CREATE TABLE [msbasevaluesboolean] (
	[oid] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[pid] int NULL,
	[uniqueID] nvarchar(50) NOT NULL,
	[value] bit NULL
)
GO
CREATE UNIQUE INDEX [IX_accounts_name] ON [accounts] ([name])
GO
INSERT INTO [securityUsers] ([firstName], [lastName], [logonID], [email], [uniqueID], [isActive], [password]) VALUES (N'System', N'Administrator', N'admin', N'admin@localhost', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', 1, N'fIdUH9Pz71AW4S1BGQDIemBGqOg=')
GO
INSERT INTO [securityRoles] ([uniqueID], [name], [description], [builtin], [permissions]) VALUES (N'721cbc0e-3086-4ce3-9740-3b7fcfae1cc6', N'Administrator', N'Full access', 1, N'<MSCRMROLE STRUCTURE_VERSION="1.0" NAME="Administrator"><DESCRIPTION VALUE="" /><PERMISSION CLASS="mivilio.CRM.Security.CRMPermission" NAME="isAdmin" VALUE="true" /></MSCRMROLE>')
GO
INSERT INTO [securityUserRoles] ([userGUID], [roleGUID]) VALUES (N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'721cbc0e-3086-4ce3-9740-3b7fcfae1cc6')
GO
INSERT INTO [metaAccountTypes] ([accountTypeName], [isDefault]) VALUES (N'Analyst', 0)
GO
INSERT INTO [metaAccountTypes] ([accountTypeName], [isDefault]) VALUES (N'Competitor', 0)
GO
INSERT INTO [metaAccountTypes] ([accountTypeName], [isDefault]) VALUES (N'Customer', 0)
GO
INSERT INTO [metaAccountTypes] ([accountTypeName], [isDefault]) VALUES (N'Distributor', 0)
GO
INSERT INTO [metaAccountTypes] ([accountTypeName], [isDefault]) VALUES (N'Integrator', 0)
GO
INSERT INTO [metaAccountTypes] ([accountTypeName], [isDefault]) VALUES (N'Investor', 0)
GO
INSERT INTO [metaAccountTypes] ([accountTypeName], [isDefault]) VALUES (N'Partner', 0)
GO
INSERT INTO [metaAccountTypes] ([accountTypeName], [isDefault]) VALUES (N'Press', 0)
GO
INSERT INTO [metaAccountTypes] ([accountTypeName], [isDefault]) VALUES (N'Prospect', 0)
GO
INSERT INTO [metaAccountTypes] ([accountTypeName], [isDefault]) VALUES (N'Reseller', 0)
GO
INSERT INTO [metaAccountTypes] ([accountTypeName], [isDefault]) VALUES (N'Other', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Agriculture', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Apparel', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Banking', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Biotechnology', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Chemicals', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Communications', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Construction', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Consulting', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Education', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Electronics', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Energy', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Engineering', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Entertainment', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Environmental', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Finance', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Food & Beverage', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Government', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Healthcare', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Hospitality', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Insurance', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Machinery', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Manufacturing', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Media', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Not For Profit', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Recreation', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Retail', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Shipping', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Technology', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Telecommunications', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Transportation', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Utilities', 0)
GO
INSERT INTO [metaIndustries] ([industryName], [isDefault]) VALUES (N'Other', 0)
GO
INSERT INTO [metaAccountOwnerships] ([accountOwnershipName], [isDefault]) VALUES (N'Public', 0)
GO
INSERT INTO [metaAccountOwnerships] ([accountOwnershipName], [isDefault]) VALUES (N'Private', 0)
GO
INSERT INTO [metaAccountOwnerships] ([accountOwnershipName], [isDefault]) VALUES (N'Subsidiary', 0)
GO
INSERT INTO [metaAccountOwnerships] ([accountOwnershipName], [isDefault]) VALUES (N'Other', 0)
GO
INSERT INTO [metaRatings] ([ratingName], [isDefault]) VALUES (N'Hot', 0)
GO
INSERT INTO [metaRatings] ([ratingName], [isDefault]) VALUES (N'Warm', 0)
GO
INSERT INTO [metaRatings] ([ratingName], [isDefault]) VALUES (N'Cold', 0)
GO
INSERT INTO [metaSalutations] ([salutationName], [isDefault]) VALUES (N'Mr.', 0)
GO
INSERT INTO [metaSalutations] ([salutationName], [isDefault]) VALUES (N'Ms.', 0)
GO
INSERT INTO [metaSalutations] ([salutationName], [isDefault]) VALUES (N'Mrs.', 0)
GO
INSERT INTO [metaSalutations] ([salutationName], [isDefault]) VALUES (N'Dr.', 0)
GO
INSERT INTO [metaSalutations] ([salutationName], [isDefault]) VALUES (N'Prof.', 0)
GO
INSERT INTO [metaLeadSources] ([leadSourceName], [isDefault]) VALUES (N'Advertisement', 0)
GO
INSERT INTO [metaLeadSources] ([leadSourceName], [isDefault]) VALUES (N'Cold Call', 0)
GO
INSERT INTO [metaLeadSources] ([leadSourceName], [isDefault]) VALUES (N'Employee Referral', 0)
GO
INSERT INTO [metaLeadSources] ([leadSourceName], [isDefault]) VALUES (N'External Referral', 0)
GO
INSERT INTO [metaLeadSources] ([leadSourceName], [isDefault]) VALUES (N'Partner', 0)
GO
INSERT INTO [metaLeadSources] ([leadSourceName], [isDefault]) VALUES (N'Public Relations', 0)
GO
INSERT INTO [metaLeadSources] ([leadSourceName], [isDefault]) VALUES (N'Seminar', 0)
GO
INSERT INTO [metaLeadSources] ([leadSourceName], [isDefault]) VALUES (N'Trade Show', 0)
GO
INSERT INTO [metaLeadSources] ([leadSourceName], [isDefault]) VALUES (N'Web', 0)
GO
INSERT INTO [metaLeadSources] ([leadSourceName], [isDefault]) VALUES (N'Word of mouth', 0)
GO
INSERT INTO [metaLeadSources] ([leadSourceName], [isDefault]) VALUES (N'Other', 0)
GO
INSERT INTO [metaLeadStatuses] ([leadStatus], [isDefault]) VALUES (N'Open', 1)
GO
INSERT INTO [metaLeadStatuses] ([leadStatus], [isDefault]) VALUES (N'Contacted', 0)
GO
INSERT INTO [metaLeadStatuses] ([leadStatus], [isDefault]) VALUES (N'Qualified', 0)
GO
INSERT INTO [metaLeadStatuses] ([leadStatus], [isDefault]) VALUES (N'Unqualified', 0)
GO
INSERT INTO [metaCampaignTypes] ([campaignTypeName], [isDefault]) VALUES (N'Advertisement', 0)
GO
INSERT INTO [metaCampaignTypes] ([campaignTypeName], [isDefault]) VALUES (N'Conference', 0)
GO
INSERT INTO [metaCampaignTypes] ([campaignTypeName], [isDefault]) VALUES (N'Direct Mail', 0)
GO
INSERT INTO [metaCampaignTypes] ([campaignTypeName], [isDefault]) VALUES (N'Email', 0)
GO
INSERT INTO [metaCampaignTypes] ([campaignTypeName], [isDefault]) VALUES (N'Partners', 0)
GO
INSERT INTO [metaCampaignTypes] ([campaignTypeName], [isDefault]) VALUES (N'Public Relations', 0)
GO
INSERT INTO [metaCampaignTypes] ([campaignTypeName], [isDefault]) VALUES (N'Referral Program', 0)
GO
INSERT INTO [metaCampaignTypes] ([campaignTypeName], [isDefault]) VALUES (N'Telemarketing', 0)
GO
INSERT INTO [metaCampaignTypes] ([campaignTypeName], [isDefault]) VALUES (N'Trade Show', 0)
GO
INSERT INTO [metaCampaignTypes] ([campaignTypeName], [isDefault]) VALUES (N'Webinar', 0)
GO
INSERT INTO [metaCampaignTypes] ([campaignTypeName], [isDefault]) VALUES (N'Other', 0)
GO
INSERT INTO [metaCampaignStatuses] ([campaignStatus], [isDefault]) VALUES (N'Planned', 1)
GO
INSERT INTO [metaCampaignStatuses] ([campaignStatus], [isDefault]) VALUES (N'Active', 0)
GO
INSERT INTO [metaCampaignStatuses] ([campaignStatus], [isDefault]) VALUES (N'Inactive', 0)
GO
INSERT INTO [metaCampaignStatuses] ([campaignStatus], [isDefault]) VALUES (N'Completed', 0)
GO
INSERT INTO [metaCampaignStatuses] ([campaignStatus], [isDefault]) VALUES (N'Aborted', 0)
GO
INSERT INTO [metaTaskStatuses] ([taskStatusName], [isDefault], [meansCompleted]) VALUES (N'Not Started', 1, 0)
GO
INSERT INTO [metaTaskStatuses] ([taskStatusName], [isDefault], [meansCompleted]) VALUES (N'In Progress', 0, 0)
GO
INSERT INTO [metaTaskStatuses] ([taskStatusName], [isDefault], [meansCompleted]) VALUES (N'Waiting on someone else', 0, 0)
GO
INSERT INTO [metaTaskStatuses] ([taskStatusName], [isDefault], [meansCompleted]) VALUES (N'Deferred', 0, 0)
GO
INSERT INTO [metaTaskStatuses] ([taskStatusName], [isDefault], [meansCompleted]) VALUES (N'Completed', 0, 1)
GO
INSERT INTO [metaTaskTypes] ([taskTypeName], [isDefault], [isEmail]) VALUES (N'Call', 1, 0)
GO
INSERT INTO [metaTaskTypes] ([taskTypeName], [isDefault], [isEmail]) VALUES (N'Email', 0, 1)
GO
INSERT INTO [metaTaskTypes] ([taskTypeName], [isDefault], [isEmail]) VALUES (N'Meeting', 0, 0)
GO
INSERT INTO [metaTaskTypes] ([taskTypeName], [isDefault], [isEmail]) VALUES (N'To Do', 0, 0)
GO
INSERT INTO [metaTaskTypes] ([taskTypeName], [isDefault], [isEmail]) VALUES (N'Other', 0, 0)
GO
INSERT INTO [metaTaskPriorities] ([taskPriority], [isDefault], [meansHigh], [meansMedium], [meansLow]) VALUES (N'High', 0, 1, 0, 0)
GO
INSERT INTO [metaTaskPriorities] ([taskPriority], [isDefault], [meansHigh], [meansMedium], [meansLow]) VALUES (N'Normal', 1, 0, 1, 0)
GO
INSERT INTO [metaTaskPriorities] ([taskPriority], [isDefault], [meansHigh], [meansMedium], [meansLow]) VALUES (N'Low', 0, 0, 0, 1)
GO
INSERT INTO [metaOpportunityStages] ([opportunityStageName], [isDefault], [meansClosed], [meansWon]) VALUES (N'Prospecting', 1, 0, 0)
GO
INSERT INTO [metaOpportunityStages] ([opportunityStageName], [isDefault], [meansClosed], [meansWon]) VALUES (N'Qualification', 0, 0, 0)
GO
INSERT INTO [metaOpportunityStages] ([opportunityStageName], [isDefault], [meansClosed], [meansWon]) VALUES (N'Needs Analysis', 0, 0, 0)
GO
INSERT INTO [metaOpportunityStages] ([opportunityStageName], [isDefault], [meansClosed], [meansWon]) VALUES (N'Value Proposition', 0, 0, 0)
GO
INSERT INTO [metaOpportunityStages] ([opportunityStageName], [isDefault], [meansClosed], [meansWon]) VALUES (N'Proposal/Price Quote', 0, 0, 0)
GO
INSERT INTO [metaOpportunityStages] ([opportunityStageName], [isDefault], [meansClosed], [meansWon]) VALUES (N'Negotiation/Review', 0, 0, 0)
GO
INSERT INTO [metaOpportunityStages] ([opportunityStageName], [isDefault], [meansClosed], [meansWon]) VALUES (N'Closed Won', 0, 1, 1)
GO
INSERT INTO [metaOpportunityStages] ([opportunityStageName], [isDefault], [meansClosed], [meansWon]) VALUES (N'Closed Lost', 0, 1, 0)
GO
INSERT INTO [metaOpportunityTypes] ([opportunityTypeName], [isDefault]) VALUES (N'Existing Business', 0)
GO
INSERT INTO [metaOpportunityTypes] ([opportunityTypeName], [isDefault]) VALUES (N'New Business', 0)
GO
INSERT INTO [metaCaseStatuses] ([caseStatus], [isDefault], [meansClosed]) VALUES (N'New', 1, 0)
GO
INSERT INTO [metaCaseStatuses] ([caseStatus], [isDefault], [meansClosed]) VALUES (N'Working', 0, 0)
GO
INSERT INTO [metaCaseStatuses] ([caseStatus], [isDefault], [meansClosed]) VALUES (N'Escalated', 0, 0)
GO
INSERT INTO [metaCaseStatuses] ([caseStatus], [isDefault], [meansClosed]) VALUES (N'Closed', 0, 1)
GO
INSERT INTO [metaCasePriorities] ([casePriority], [isDefault]) VALUES (N'High', 0)
GO
INSERT INTO [metaCasePriorities] ([casePriority], [isDefault]) VALUES (N'Medium', 1)
GO
INSERT INTO [metaCasePriorities] ([casePriority], [isDefault]) VALUES (N'Low', 0)
GO
INSERT INTO [metaCaseTypes] ([caseType], [isDefault]) VALUES (N'Question', 0)
GO
INSERT INTO [metaCaseTypes] ([caseType], [isDefault]) VALUES (N'Problem', 0)
GO
INSERT INTO [metaCaseTypes] ([caseType], [isDefault]) VALUES (N'Feature Request', 0)
GO
INSERT INTO [metaCaseOrigins] ([caseOriginName], [isDefault]) VALUES (N'Phone', 0)
GO
INSERT INTO [metaCaseOrigins] ([caseOriginName], [isDefault]) VALUES (N'Email', 0)
GO
INSERT INTO [metaCaseOrigins] ([caseOriginName], [isDefault]) VALUES (N'Web', 0)
GO
INSERT INTO [metaCaseOrigins] ([caseOriginName], [isDefault]) VALUES (N'Fax', 0)
GO
INSERT INTO [MSCRMMETADOCUMENTCATEGORIES] ([documentCategoryName], [isDefault]) VALUES (N'General', 0)
GO
INSERT INTO [MSCRMMETADOCUMENTCATEGORIES] ([documentCategoryName], [isDefault]) VALUES (N'Contract', 0)
GO
INSERT INTO [MSCRMMETADOCUMENTCATEGORIES] ([documentCategoryName], [isDefault]) VALUES (N'Proposal', 0)
GO
INSERT INTO [MSCRMMETADOCUMENTCATEGORIES] ([documentCategoryName], [isDefault]) VALUES (N'Invoice', 0)
GO
INSERT INTO [MSCRMMETADOCUMENTCATEGORIES] ([documentCategoryName], [isDefault]) VALUES (N'Presentation', 0)
GO
INSERT INTO [MSCRMMETADOCUMENTCATEGORIES] ([documentCategoryName], [isDefault]) VALUES (N'Other', 0)
GO
INSERT INTO [metaOrderStatuses] ([orderStatus], [isDefault], [meansDelivered]) VALUES (N'New', 1, 0)
GO
INSERT INTO [metaOrderStatuses] ([orderStatus], [isDefault], [meansDelivered]) VALUES (N'Confirmed', 0, 0)
GO
INSERT INTO [metaOrderStatuses] ([orderStatus], [isDefault], [meansDelivered]) VALUES (N'Shipped', 0, 0)
GO
INSERT INTO [metaOrderStatuses] ([orderStatus], [isDefault], [meansDelivered]) VALUES (N'Delivered', 0, 1)
GO
INSERT INTO [metaOrderStatuses] ([orderStatus], [isDefault], [meansDelivered]) VALUES (N'Cancelled', 0, 0)
GO
INSERT INTO [MSCRMPRICELISTS] ([uniqueID], [name], [description], [isDefault], [isDeleted], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'32b5222f-5f1d-48f1-a4d4-b35cacdd202a', N'Standard Price List', N'Default price list', 1, 0, N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
-- The saved views a first start needs (as the view editor addeditview.aspx stores them): one view of all records for all users
-- per list page, newest first, and the home page's open tasks of the user; and the default page layouts of the generic
-- pages aebo.aspx/vbo.aspx (as newpl.aspx and the layout editor store them): the type's static properties in two columns,
-- the View layout's related lists last
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [xml], [boType], [isDataReport], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'387f2139-b71e-4554-98c1-f2a49bb8ecdb', N'All accounts', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="true" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="Action" displayName="Header.Action" displayType="Action" displayFlags="Select|Edit|Delete" /><mivilio:GridColumn bindTo="Account.Name" displayType="" /><mivilio:GridColumn bindTo="Account.Phone" displayType="" /><mivilio:GridColumn bindTo="Account.City" displayType="" /><mivilio:GridColumn bindTo="Account.Type" displayType="" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select /><mivilio:Join /><mivilio:Where operator="And" /><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="createDate" orderType="Descendent" /></mivilio:OrderBy><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Account', 0, N'', N'2026-01-01T00:00:00', N'', N'2026-01-01T00:00:00', N'')
GO
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [xml], [boType], [isDataReport], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'6ffd0da9-d4a2-466e-86d7-a15ed66bf8fe', N'All contacts', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="true" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="Action" displayName="Header.Action" displayType="Action" displayFlags="Select|Edit|Delete" /><mivilio:GridColumn bindTo="Contact.FirstName" displayType="" /><mivilio:GridColumn bindTo="Contact.LastName" displayType="" /><mivilio:GridColumn bindTo="Contact.Account" displayType="" /><mivilio:GridColumn bindTo="Contact.Email" displayType="" /><mivilio:GridColumn bindTo="Contact.Phone" displayType="" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select /><mivilio:Join /><mivilio:Where operator="And" /><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="createDate" orderType="Descendent" /></mivilio:OrderBy><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Contact', 0, N'', N'2026-01-01T00:00:00', N'', N'2026-01-01T00:00:00', N'')
GO
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [xml], [boType], [isDataReport], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'dcd3b379-e167-4c3b-bb1c-af57a80f33db', N'All leads', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="true" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="Action" displayName="Header.Action" displayType="Action" displayFlags="Select|Edit|Delete" /><mivilio:GridColumn bindTo="Lead.FirstName" displayType="" /><mivilio:GridColumn bindTo="Lead.LastName" displayType="" /><mivilio:GridColumn bindTo="Lead.CompanyName" displayType="" /><mivilio:GridColumn bindTo="Lead.Status" displayType="" /><mivilio:GridColumn bindTo="Lead.Phone" displayType="" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select /><mivilio:Join /><mivilio:Where operator="And" /><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="createDate" orderType="Descendent" /></mivilio:OrderBy><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Lead', 0, N'', N'2026-01-01T00:00:00', N'', N'2026-01-01T00:00:00', N'')
GO
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [xml], [boType], [isDataReport], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'177a202f-ee80-431d-97ba-420c0efc064b', N'All campaigns', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="true" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="Action" displayName="Header.Action" displayType="Action" displayFlags="Select|Edit|Delete" /><mivilio:GridColumn bindTo="Campaign.Name" displayType="" /><mivilio:GridColumn bindTo="Campaign.Status" displayType="" /><mivilio:GridColumn bindTo="Campaign.StartDate" displayType="" /><mivilio:GridColumn bindTo="Campaign.EndDate" displayType="" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select /><mivilio:Join /><mivilio:Where operator="And" /><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="createDate" orderType="Descendent" /></mivilio:OrderBy><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Campaign', 0, N'', N'2026-01-01T00:00:00', N'', N'2026-01-01T00:00:00', N'')
GO
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [xml], [boType], [isDataReport], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'404a9e06-ceae-4855-8854-c9acfd2e000e', N'All opportunities', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="true" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="Action" displayName="Header.Action" displayType="Action" displayFlags="Select|Edit|Delete" /><mivilio:GridColumn bindTo="Opportunity.Name" displayType="" /><mivilio:GridColumn bindTo="Opportunity.Account" displayType="" /><mivilio:GridColumn bindTo="Opportunity.Stage" displayType="" /><mivilio:GridColumn bindTo="Opportunity.Amount" displayType="" /><mivilio:GridColumn bindTo="Opportunity.CloseDate" displayType="" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select /><mivilio:Join /><mivilio:Where operator="And" /><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="createDate" orderType="Descendent" /></mivilio:OrderBy><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Opportunity', 0, N'', N'2026-01-01T00:00:00', N'', N'2026-01-01T00:00:00', N'')
GO
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [xml], [boType], [isDataReport], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'59f14f30-64da-4185-8f8d-c4cacd5d01ad', N'All orders', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="true" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="Action" displayName="Header.Action" displayType="Action" displayFlags="Select|Edit|Delete" /><mivilio:GridColumn bindTo="Order.Name" displayType="" /><mivilio:GridColumn bindTo="Order.Account" displayType="" /><mivilio:GridColumn bindTo="Order.Status" displayType="" /><mivilio:GridColumn bindTo="Order.DeliveryDate" displayType="" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select /><mivilio:Join /><mivilio:Where operator="And" /><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="createDate" orderType="Descendent" /></mivilio:OrderBy><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Order', 0, N'', N'2026-01-01T00:00:00', N'', N'2026-01-01T00:00:00', N'')
GO
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [xml], [boType], [isDataReport], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'4ea49124-bec2-46b6-a0e8-386e6119124f', N'All cases', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="true" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="Action" displayName="Header.Action" displayType="Action" displayFlags="Select|Edit|Delete" /><mivilio:GridColumn bindTo="Case.Subject" displayType="" /><mivilio:GridColumn bindTo="Case.Contact" displayType="" /><mivilio:GridColumn bindTo="Case.Status" displayType="" /><mivilio:GridColumn bindTo="Case.Priority" displayType="" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select /><mivilio:Join /><mivilio:Where operator="And" /><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="createDate" orderType="Descendent" /></mivilio:OrderBy><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Case', 0, N'', N'2026-01-01T00:00:00', N'', N'2026-01-01T00:00:00', N'')
GO
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [xml], [boType], [isDataReport], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'567833a0-ba6e-4ca0-bd03-105530d4b30f', N'All products', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="true" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="Action" displayName="Header.Action" displayType="Action" displayFlags="Select|Edit|Delete" /><mivilio:GridColumn bindTo="Product.Name" displayType="" /><mivilio:GridColumn bindTo="Product.Code" displayType="" /><mivilio:GridColumn bindTo="Product.IsActive" displayType="" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select /><mivilio:Join /><mivilio:Where operator="And" /><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="createDate" orderType="Descendent" /></mivilio:OrderBy><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Product', 0, N'', N'2026-01-01T00:00:00', N'', N'2026-01-01T00:00:00', N'')
GO
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [xml], [boType], [isDataReport], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'4df0456e-8ea7-4013-9a13-a0836abcad6f', N'My open tasks', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="true" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="Action" displayName="Header.Action" displayType="Action" displayFlags="Select|Edit|Delete" /><mivilio:GridColumn bindTo="Task.Subject" displayType="" /><mivilio:GridColumn bindTo="Task.DateDue" displayType="" /><mivilio:GridColumn bindTo="Task.Priority" displayType="" /><mivilio:GridColumn bindTo="Task.Status" displayType="" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select /><mivilio:Join /><mivilio:Where operator="And"><mivilio:Filter operator="=" column="ownerID" aggregate=""><mivilio:Value xsi:type="xsd:string">[ME]</mivilio:Value></mivilio:Filter><mivilio:Filter operator="=" column="isCompleted" aggregate=""><mivilio:Value xsi:type="xsd:string">0</mivilio:Value></mivilio:Filter></mivilio:Where><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="dateDue" orderType="Ascendent" /></mivilio:OrderBy><mivilio:Parameters><mivilio:Parameter id="ME" name="ME" type="System.String, mscorlib" /></mivilio:Parameters></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Task', 0, N'', N'2026-01-01T00:00:00', N'', N'2026-01-01T00:00:00', N'')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'6777ad4e-a360-4cec-98ee-ebe5d94c37dd', N'Account View', N'mivilio.CRM.Data.Account', N'View', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Account, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Account Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Name" Name="Name" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Parent" Name="Parent" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreateDate" Name="CreateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="LastActivity" Name="LastActivity" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="City" Name="City" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Postcode" Name="Postcode" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondAddress" Name="SecondAddress" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondState" Name="SecondState" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondCountry" Name="SecondCountry" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Phone" Name="Phone" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Type" Name="Type" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="AnnualRevenue" Name="AnnualRevenue" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Rating" Name="Rating" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreatedBy" Name="CreatedBy" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Code" Name="Code" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="WebPage" Name="WebPage" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdateDate" Name="UpdateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Address" Name="Address" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="State" Name="State" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Country" Name="Country" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondCity" Name="SecondCity" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondPostcode" Name="SecondPostcode" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="NoOfEmployees" Name="NoOfEmployees" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Fax" Name="Fax" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Industry" Name="Industry" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SICCode" Name="SICCode" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Ownership" Name="Ownership" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Owner" Name="Owner" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdatedBy" Name="UpdatedBy" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup><mivilio:LayoutGroup Title="Related Lists" IsRelatedListsGroup="true"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Orders" Name="Orders" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CompletedActivities" Name="CompletedActivities" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="OpenActivities" Name="OpenActivities" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Contacts" Name="Contacts" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Notes" Name="Notes" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Attachments" Name="Attachments" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Opportunities" Name="Opportunities" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'21ca443e-ace8-4ca1-a9cf-afc529097d89', N'Account Add/Edit', N'mivilio.CRM.Data.Account', N'AddEdit', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Account, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Account Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Name" Name="Name" IsMandatory="true" IsReadOnly="false" /><mivilio:LayoutProperty Title="Parent" Name="Parent" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Address" Name="Address" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="State" Name="State" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Country" Name="Country" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondCity" Name="SecondCity" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondPostcode" Name="SecondPostcode" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="NoOfEmployees" Name="NoOfEmployees" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Fax" Name="Fax" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Industry" Name="Industry" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SICCode" Name="SICCode" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Ownership" Name="Ownership" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Code" Name="Code" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="WebPage" Name="WebPage" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="City" Name="City" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Postcode" Name="Postcode" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondAddress" Name="SecondAddress" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondState" Name="SecondState" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondCountry" Name="SecondCountry" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Phone" Name="Phone" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Type" Name="Type" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="AnnualRevenue" Name="AnnualRevenue" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Rating" Name="Rating" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'8f0fc016-d5ca-449b-9a58-54d419c3d07e', N'Contact View', N'mivilio.CRM.Data.Contact', N'View', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Contact, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Contact Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Account" Name="Account" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Salutation" Name="Salutation" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="LastName" Name="LastName" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Position" Name="Position" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="AcceptsEmail" Name="AcceptsEmail" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Phone" Name="Phone" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Fax" Name="Fax" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="City" Name="City" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Postcode" Name="Postcode" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondAddress" Name="SecondAddress" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondState" Name="SecondState" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondCountry" Name="SecondCountry" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="AssistantPhone" Name="AssistantPhone" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="HomePhone" Name="HomePhone" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Department" Name="Department" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdateDate" Name="UpdateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreatedBy" Name="CreatedBy" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="ReportsTo" Name="ReportsTo" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="FirstName" Name="FirstName" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Birthdate" Name="Birthdate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Email" Name="Email" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="AcceptsPhoneCall" Name="AcceptsPhoneCall" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Handy" Name="Handy" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Address" Name="Address" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="State" Name="State" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Country" Name="Country" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondCity" Name="SecondCity" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondPostcode" Name="SecondPostcode" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Assistant" Name="Assistant" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="LeadSource" Name="LeadSource" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreateDate" Name="CreateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Owner" Name="Owner" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdatedBy" Name="UpdatedBy" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup><mivilio:LayoutGroup Title="Related Lists" IsRelatedListsGroup="true"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="CompletedActivities" Name="CompletedActivities" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="OpenActivities" Name="OpenActivities" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Cases" Name="Cases" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Notes" Name="Notes" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Attachments" Name="Attachments" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Orders" Name="Orders" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'23025329-3e9d-487b-8788-f8a82035f6d5', N'Contact Add/Edit', N'mivilio.CRM.Data.Contact', N'AddEdit', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Contact, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Contact Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Account" Name="Account" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Salutation" Name="Salutation" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="LastName" Name="LastName" IsMandatory="true" IsReadOnly="false" /><mivilio:LayoutProperty Title="Position" Name="Position" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="AcceptsEmail" Name="AcceptsEmail" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Phone" Name="Phone" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Fax" Name="Fax" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="City" Name="City" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Postcode" Name="Postcode" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondAddress" Name="SecondAddress" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondState" Name="SecondState" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondCountry" Name="SecondCountry" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="AssistantPhone" Name="AssistantPhone" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="HomePhone" Name="HomePhone" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Department" Name="Department" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="ReportsTo" Name="ReportsTo" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="FirstName" Name="FirstName" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Birthdate" Name="Birthdate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Email" Name="Email" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="AcceptsPhoneCall" Name="AcceptsPhoneCall" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Handy" Name="Handy" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Address" Name="Address" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="State" Name="State" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Country" Name="Country" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondCity" Name="SecondCity" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="SecondPostcode" Name="SecondPostcode" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Assistant" Name="Assistant" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="LeadSource" Name="LeadSource" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutEmpty Title="" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'f22247ee-7b05-4e85-a2ad-4a9377bdb5d0', N'Lead View', N'mivilio.CRM.Data.Lead', N'View', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Lead, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Lead Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Salutation" Name="Salutation" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="LastName" Name="LastName" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Title" Name="Title" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="WebPage" Name="WebPage" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="City" Name="City" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="NoOfEmployees" Name="NoOfEmployees" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="State" Name="State" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Cellphone" Name="Cellphone" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Status" Name="Status" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="AcceptsPhoneCall" Name="AcceptsPhoneCall" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Industry" Name="Industry" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Rating" Name="Rating" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreateDate" Name="CreateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="LastActivity" Name="LastActivity" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreatedBy" Name="CreatedBy" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="FirstName" Name="FirstName" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CompanyName" Name="CompanyName" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Email" Name="Email" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Address" Name="Address" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Country" Name="Country" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Postcode" Name="Postcode" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Phone" Name="Phone" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Fax" Name="Fax" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="AcceptsEmail" Name="AcceptsEmail" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="LeadSource" Name="LeadSource" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="AnnualRevenue" Name="AnnualRevenue" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdateDate" Name="UpdateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Owner" Name="Owner" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdatedBy" Name="UpdatedBy" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup><mivilio:LayoutGroup Title="Related Lists" IsRelatedListsGroup="true"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="CompletedActivities" Name="CompletedActivities" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="OpenActivities" Name="OpenActivities" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Notes" Name="Notes" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Attachments" Name="Attachments" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'ea765c79-c5f2-4b8a-9028-48d142bcc6cc', N'Lead Add/Edit', N'mivilio.CRM.Data.Lead', N'AddEdit', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Lead, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Lead Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Salutation" Name="Salutation" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="LastName" Name="LastName" IsMandatory="true" IsReadOnly="false" /><mivilio:LayoutProperty Title="Title" Name="Title" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="WebPage" Name="WebPage" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="City" Name="City" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="NoOfEmployees" Name="NoOfEmployees" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="State" Name="State" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Cellphone" Name="Cellphone" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Status" Name="Status" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="AcceptsPhoneCall" Name="AcceptsPhoneCall" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Industry" Name="Industry" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Rating" Name="Rating" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="FirstName" Name="FirstName" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CompanyName" Name="CompanyName" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Email" Name="Email" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Address" Name="Address" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Country" Name="Country" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Postcode" Name="Postcode" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Phone" Name="Phone" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Fax" Name="Fax" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="AcceptsEmail" Name="AcceptsEmail" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="LeadSource" Name="LeadSource" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="AnnualRevenue" Name="AnnualRevenue" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'25f8df11-180d-4a33-ba1d-4b74ea99d2f7', N'Campaign View', N'mivilio.CRM.Data.Campaign', N'View', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Campaign, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Campaign Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Name" Name="Name" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="StartDate" Name="StartDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Type" Name="Type" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="ExpectedCost" Name="ExpectedCost" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="ExpectedRevenue" Name="ExpectedRevenue" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreateDate" Name="CreateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdateDate" Name="UpdateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Owner" Name="Owner" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Status" Name="Status" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="EndDate" Name="EndDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Budget" Name="Budget" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="ActualCost" Name="ActualCost" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Objectives" Name="Objectives" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="IsActive" Name="IsActive" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreatedBy" Name="CreatedBy" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdatedBy" Name="UpdatedBy" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutEmpty Title="" /></mivilio:LayoutColumn></mivilio:LayoutGroup><mivilio:LayoutGroup Title="Related Lists" IsRelatedListsGroup="true"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="CompletedActivities" Name="CompletedActivities" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="OpenActivities" Name="OpenActivities" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Attachments" Name="Attachments" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'14890106-0dda-4884-ac93-1fb44ba4bc1a', N'Campaign Add/Edit', N'mivilio.CRM.Data.Campaign', N'AddEdit', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Campaign, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Campaign Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Name" Name="Name" IsMandatory="true" IsReadOnly="false" /><mivilio:LayoutProperty Title="StartDate" Name="StartDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Type" Name="Type" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="ExpectedCost" Name="ExpectedCost" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="ExpectedRevenue" Name="ExpectedRevenue" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Status" Name="Status" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="EndDate" Name="EndDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Budget" Name="Budget" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="ActualCost" Name="ActualCost" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Objectives" Name="Objectives" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="IsActive" Name="IsActive" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'788fa368-ae2f-487b-af6b-e6bc6cff5a86', N'Opportunity View', N'mivilio.CRM.Data.Opportunity', N'View', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Opportunity, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Opportunity Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Name" Name="Name" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="IsWon" Name="IsWon" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreateDate" Name="CreateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="LastActivity" Name="LastActivity" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreatedBy" Name="CreatedBy" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Probability" Name="Probability" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="LeadSource" Name="LeadSource" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Type" Name="Type" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="IsClosed" Name="IsClosed" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Account" Name="Account" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdateDate" Name="UpdateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Owner" Name="Owner" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdatedBy" Name="UpdatedBy" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Amount" Name="Amount" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CloseDate" Name="CloseDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Stage" Name="Stage" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="NextStep" Name="NextStep" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup><mivilio:LayoutGroup Title="Related Lists" IsRelatedListsGroup="true"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="CompletedActivities" Name="CompletedActivities" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="OpenActivities" Name="OpenActivities" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Notes" Name="Notes" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Attachments" Name="Attachments" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Products" Name="Products" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'fda1a498-6039-455b-b517-aa5adc1fefd2', N'Opportunity Add/Edit', N'mivilio.CRM.Data.Opportunity', N'AddEdit', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Opportunity, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Opportunity Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Name" Name="Name" IsMandatory="true" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Probability" Name="Probability" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="LeadSource" Name="LeadSource" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Type" Name="Type" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Account" Name="Account" IsMandatory="true" IsReadOnly="false" /><mivilio:LayoutProperty Title="Amount" Name="Amount" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CloseDate" Name="CloseDate" IsMandatory="true" IsReadOnly="false" /><mivilio:LayoutProperty Title="Stage" Name="Stage" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="NextStep" Name="NextStep" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'646aee4f-7f06-4bf7-9055-911c677e7a53', N'Order View', N'mivilio.CRM.Data.Order', N'View', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Order, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Order Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Name" Name="Name" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Contact" Name="Contact" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="DeliveryDate" Name="DeliveryDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreateDate" Name="CreateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdateDate" Name="UpdateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="IsDelivered" Name="IsDelivered" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Account" Name="Account" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Opportunity" Name="Opportunity" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="FulfilledDate" Name="FulfilledDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Owner" Name="Owner" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreatedBy" Name="CreatedBy" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdatedBy" Name="UpdatedBy" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Status" Name="Status" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup><mivilio:LayoutGroup Title="Related Lists" IsRelatedListsGroup="true"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="CompletedActivities" Name="CompletedActivities" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="OpenActivities" Name="OpenActivities" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Notes" Name="Notes" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Attachments" Name="Attachments" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Products" Name="Products" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'2410013c-3460-457f-9718-4c25e367d9a9', N'Order Add/Edit', N'mivilio.CRM.Data.Order', N'AddEdit', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Order, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Order Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Name" Name="Name" IsMandatory="true" IsReadOnly="false" /><mivilio:LayoutProperty Title="Contact" Name="Contact" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="DeliveryDate" Name="DeliveryDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Account" Name="Account" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Opportunity" Name="Opportunity" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="FulfilledDate" Name="FulfilledDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Status" Name="Status" IsMandatory="true" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'd5c018be-0dac-424a-858f-0059ca03d3de', N'Case View', N'mivilio.CRM.Data.Case', N'View', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Case, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Case Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Contact" Name="Contact" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Number" Name="Number" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Origin" Name="Origin" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Type" Name="Type" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreateDate" Name="CreateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Owner" Name="Owner" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdatedBy" Name="UpdatedBy" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="IsClosed" Name="IsClosed" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Subject" Name="Subject" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Status" Name="Status" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Priority" Name="Priority" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Resolution" Name="Resolution" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdateDate" Name="UpdateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreatedBy" Name="CreatedBy" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutEmpty Title="" /></mivilio:LayoutColumn></mivilio:LayoutGroup><mivilio:LayoutGroup Title="Related Lists" IsRelatedListsGroup="true"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="CompletedActivities" Name="CompletedActivities" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="OpenActivities" Name="OpenActivities" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Notes" Name="Notes" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Attachments" Name="Attachments" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'1a965109-9c35-4a8b-a965-510456484f74', N'Case Add/Edit', N'mivilio.CRM.Data.Case', N'AddEdit', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Case, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Case Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Contact" Name="Contact" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Origin" Name="Origin" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Type" Name="Type" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Subject" Name="Subject" IsMandatory="true" IsReadOnly="false" /><mivilio:LayoutProperty Title="Status" Name="Status" IsMandatory="true" IsReadOnly="false" /><mivilio:LayoutProperty Title="Priority" Name="Priority" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Resolution" Name="Resolution" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'2a243e66-3c64-4ed2-9fa8-ea0fd9a084ba', N'Product View', N'mivilio.CRM.Data.Product', N'View', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Product, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Product Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Name" Name="Name" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="IsActive" Name="IsActive" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreateDate" Name="CreateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="CreatedBy" Name="CreatedBy" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Code" Name="Code" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdateDate" Name="UpdateDate" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="UpdatedBy" Name="UpdatedBy" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup><mivilio:LayoutGroup Title="Related Lists" IsRelatedListsGroup="true"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="PriceLists" Name="PriceLists" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Attachments" Name="Attachments" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
INSERT INTO [MSCRMPAGELAYOUTS] ([uniqueID], [name], [botype], [layouttype], [isDefault], [xml], [ownerID], [createDate], [createdByID], [updateDate], [updatedByID]) VALUES (N'dee172bb-8a0c-4c90-b5a0-a66449ad2a80', N'Product Add/Edit', N'mivilio.CRM.Data.Product', N'AddEdit', 1, N'<?xml version="1.0" encoding="utf-16"?><mivilio:Layout xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" BOType="mivilio.CRM.Data.Product, msCRMBO" xmlns:mivilio="http://www.mivilio-systems.net"><mivilio:LayoutGroup Title="Product Information" IsRelatedListsGroup="false"><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Name" Name="Name" IsMandatory="true" IsReadOnly="false" /><mivilio:LayoutProperty Title="IsActive" Name="IsActive" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn><mivilio:LayoutColumn><mivilio:LayoutProperty Title="Code" Name="Code" IsMandatory="false" IsReadOnly="false" /><mivilio:LayoutProperty Title="Description" Name="Description" IsMandatory="false" IsReadOnly="false" /></mivilio:LayoutColumn></mivilio:LayoutGroup></mivilio:Layout>', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4', N'2026-01-01T00:00:00', N'13672fee-155a-4c2e-91e5-d61f6e9de8f4')
GO
-- The data reports of the Reports tab (rep/reports.aspx; run by rep/vrep.aspx and tools/PrintPreviewReport.aspx), one a heading:
-- the live records of the type, the accounts' report asking the user for the account's [Name]
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [description], [xml], [boType], [isDataReport], [ownerID]) VALUES (N'8d1e5a40-7c1b-4f0e-9a6e-3b2d1c0a0101', N'Account by name', N'The account of the name you give', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="false" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="name" displayName="Name" displayType="ViewBO" displayFlags="Account|uniqueID" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select><mivilio:SelectColumn aggregate="" tableName="accounts" columnName="uniqueID" /><mivilio:SelectColumn aggregate="" tableName="accounts" columnName="name" /></mivilio:Select><mivilio:Join /><mivilio:Where operator="And"><mivilio:Filter operator="=" table="accounts" column="isDeleted" aggregate=""><mivilio:Value xsi:type="xsd:string">0</mivilio:Value></mivilio:Filter><mivilio:Filter operator="=" table="accounts" column="name" aggregate=""><mivilio:Value xsi:type="xsd:string">[Name]</mivilio:Value></mivilio:Filter></mivilio:Where><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="name" orderType="Ascendent" /></mivilio:OrderBy><mivilio:Parameters><mivilio:Parameter id="Name" name="Name" type="System.String, mscorlib" /></mivilio:Parameters></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Account', 1, N'')
GO
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [description], [xml], [boType], [isDataReport], [ownerID]) VALUES (N'8d1e5a40-7c1b-4f0e-9a6e-3b2d1c0a0102', N'Contacts', N'All contacts with their e-mail', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="false" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="firstName+&quot; &quot;+lastName" displayName="Name" displayType="ViewBO" displayFlags="Contact|uniqueID" /><mivilio:GridColumn columnName="email" displayName="E-mail" displayType="Email" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select><mivilio:SelectColumn aggregate="" tableName="contacts" columnName="uniqueID" /><mivilio:SelectColumn aggregate="" tableName="contacts" columnName="firstName" /><mivilio:SelectColumn aggregate="" tableName="contacts" columnName="lastName" /><mivilio:SelectColumn aggregate="" tableName="contacts" columnName="email" /></mivilio:Select><mivilio:Join /><mivilio:Where operator="And"><mivilio:Filter operator="=" table="contacts" column="isDeleted" aggregate=""><mivilio:Value xsi:type="xsd:string">0</mivilio:Value></mivilio:Filter></mivilio:Where><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="lastName" orderType="Ascendent" /></mivilio:OrderBy><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Contact', 1, N'')
GO
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [description], [xml], [boType], [isDataReport], [ownerID]) VALUES (N'8d1e5a40-7c1b-4f0e-9a6e-3b2d1c0a0103', N'Leads', N'All leads with their e-mail', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="false" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="firstName+&quot; &quot;+lastName" displayName="Name" displayType="ViewBO" displayFlags="Lead|uniqueID" /><mivilio:GridColumn columnName="email" displayName="E-mail" displayType="Email" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select><mivilio:SelectColumn aggregate="" tableName="leads" columnName="uniqueID" /><mivilio:SelectColumn aggregate="" tableName="leads" columnName="firstName" /><mivilio:SelectColumn aggregate="" tableName="leads" columnName="lastName" /><mivilio:SelectColumn aggregate="" tableName="leads" columnName="email" /></mivilio:Select><mivilio:Join /><mivilio:Where operator="And"><mivilio:Filter operator="=" table="leads" column="isDeleted" aggregate=""><mivilio:Value xsi:type="xsd:string">0</mivilio:Value></mivilio:Filter></mivilio:Where><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="lastName" orderType="Ascendent" /></mivilio:OrderBy><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Lead', 1, N'')
GO
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [description], [xml], [boType], [isDataReport], [ownerID]) VALUES (N'8d1e5a40-7c1b-4f0e-9a6e-3b2d1c0a0104', N'Opportunities', N'All opportunities with their close date', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="false" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="name" displayName="Name" displayType="ViewBO" displayFlags="Opportunity|uniqueID" /><mivilio:GridColumn columnName="closeDate" displayName="Close date" displayType="DateTime" displayFlags="Date" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select><mivilio:SelectColumn aggregate="" tableName="opportunities" columnName="uniqueID" /><mivilio:SelectColumn aggregate="" tableName="opportunities" columnName="name" /><mivilio:SelectColumn aggregate="" tableName="opportunities" columnName="closeDate" /></mivilio:Select><mivilio:Join /><mivilio:Where operator="And"><mivilio:Filter operator="=" table="opportunities" column="isDeleted" aggregate=""><mivilio:Value xsi:type="xsd:string">0</mivilio:Value></mivilio:Filter></mivilio:Where><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="closeDate" orderType="Ascendent" /></mivilio:OrderBy><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Opportunity', 1, N'')
GO
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [description], [xml], [boType], [isDataReport], [ownerID]) VALUES (N'8d1e5a40-7c1b-4f0e-9a6e-3b2d1c0a0105', N'Orders', N'All orders with their delivery date', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="false" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="name" displayName="Name" displayType="ViewBO" displayFlags="Order|uniqueID" /><mivilio:GridColumn columnName="deliveryDate" displayName="Delivery date" displayType="DateTime" displayFlags="Date" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select><mivilio:SelectColumn aggregate="" tableName="MSCRMORDERS" columnName="uniqueID" /><mivilio:SelectColumn aggregate="" tableName="MSCRMORDERS" columnName="name" /><mivilio:SelectColumn aggregate="" tableName="MSCRMORDERS" columnName="deliveryDate" /></mivilio:Select><mivilio:Join /><mivilio:Where operator="And"><mivilio:Filter operator="=" table="MSCRMORDERS" column="isDeleted" aggregate=""><mivilio:Value xsi:type="xsd:string">0</mivilio:Value></mivilio:Filter></mivilio:Where><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="deliveryDate" orderType="Ascendent" /></mivilio:OrderBy><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Order', 1, N'')
GO
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [description], [xml], [boType], [isDataReport], [ownerID]) VALUES (N'8d1e5a40-7c1b-4f0e-9a6e-3b2d1c0a0106', N'Cases', N'All cases with the date they were opened', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="false" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="subject" displayName="Subject" displayType="ViewBO" displayFlags="Case|uniqueID" /><mivilio:GridColumn columnName="createDate" displayName="Opened" displayType="DateTime" displayFlags="Date" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select><mivilio:SelectColumn aggregate="" tableName="cases" columnName="uniqueID" /><mivilio:SelectColumn aggregate="" tableName="cases" columnName="subject" /><mivilio:SelectColumn aggregate="" tableName="cases" columnName="createDate" /></mivilio:Select><mivilio:Join /><mivilio:Where operator="And"><mivilio:Filter operator="=" table="cases" column="isDeleted" aggregate=""><mivilio:Value xsi:type="xsd:string">0</mivilio:Value></mivilio:Filter></mivilio:Where><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="createDate" orderType="Ascendent" /></mivilio:OrderBy><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Case', 1, N'')
GO
INSERT INTO [MSCRMREPORTS] ([uniqueID], [name], [description], [xml], [boType], [isDataReport], [ownerID]) VALUES (N'8d1e5a40-7c1b-4f0e-9a6e-3b2d1c0a0107', N'Tasks', N'All tasks with their due date', N'<?xml version="1.0" encoding="utf-16"?><mivilio:View xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" Version="2.0" xmlns:mivilio="http://www.dataview.example"><mivilio:Grid showHeader="true" showFooter="false" showPager="true" showDeleteMenu="false" showExportMenu="true" showMessageOnEmpty="false"><mivilio:GridColumn columnName="subject" displayName="Subject" displayType="ViewBO" displayFlags="Task|uniqueID" /><mivilio:GridColumn columnName="dateDue" displayName="Due date" displayType="DateTime" displayFlags="Date" /></mivilio:Grid><mivilio:Query condition=""><mivilio:Select><mivilio:SelectColumn aggregate="" tableName="tasks" columnName="uniqueID" /><mivilio:SelectColumn aggregate="" tableName="tasks" columnName="subject" /><mivilio:SelectColumn aggregate="" tableName="tasks" columnName="dateDue" /></mivilio:Select><mivilio:Join /><mivilio:Where operator="And"><mivilio:Filter operator="=" table="tasks" column="isDeleted" aggregate=""><mivilio:Value xsi:type="xsd:string">0</mivilio:Value></mivilio:Filter></mivilio:Where><mivilio:GroupBy /><mivilio:Having operator="And" /><mivilio:OrderBy><mivilio:OrderByColumn column="dateDue" orderType="Ascendent" /></mivilio:OrderBy><mivilio:Parameters /></mivilio:Query></mivilio:View>', N'mivilio.CRM.Data.Task', 1, N'')
GO
