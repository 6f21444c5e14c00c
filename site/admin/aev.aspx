<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEnumValuesPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - New Values</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblEnumValues" runat="server" Translate="true" Text="New Values" /></h2>
		<asp:Label id="lblHelp" runat="server" Translate="true" Text="Enter one value per line." /><br />
		<asp:TextBox id="_txtValues" runat="server" TextMode="MultiLine" Rows="10" Columns="40" /><br />
		<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
