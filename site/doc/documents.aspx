<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.DocumentsPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.ServerControls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Documents</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblDocuments" runat="server" Translate="true" Text="Documents" /></h2>
		<crm:CRMWebGrid id="_dgDocuments" runat="server" Width="100%" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
