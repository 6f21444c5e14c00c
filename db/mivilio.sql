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
