<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.EventCalendar" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="EventViewerUC" Src="~/controls/EventViewerUC.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Calendar</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<uc:EventViewerUC id="ucEventViewer" runat="server" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
