<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditPageLayoutPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="AddEditPageLayout" Src="~/controls/AddEditPageLayout.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Page Layout</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Image id="_imgBO" runat="server" AlternateText="" />&nbsp;<asp:Label id="_lblBOType" runat="server" />&nbsp;<asp:Label id="_lblBOLayout" runat="server" Translate="true" Text="Page Layout" /></h2>
		<uc:AddEditPageLayout id="_editor" runat="server" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
