<%@ Page Language="C#" AutoEventWireup="false" EnableEventValidation="false" Inherits="mivilio.CRM.Web.ViewBOPage" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="ViewBOControl" Src="~/controls/viewbo.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM</title>
</head>
<body>
	<form id="frmData" runat="server">
		<rad:RadWindowManager id="_radWindowManager" runat="server" />
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="navTabs" runat="server" />
		<crm:Error id="_errControl" runat="server" />
		<uc:ViewBOControl id="_vBO" runat="server" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
