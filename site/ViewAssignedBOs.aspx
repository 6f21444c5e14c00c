<%@ Page Language="C#" AutoEventWireup="false" EnableEventValidation="false" Inherits="mivilio.CRM.Web.ViewAssignedBOsPage" %>
<%@ Register TagPrefix="grid" Namespace="mivilio.CRM.Web.ServerControls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<table width="100%" cellspacing="0" cellpadding="2">
			<tr>
				<td width="1%"><asp:Image id="_imgBusinessObject" runat="server" /></td>
				<td>
					<asp:Label id="_lblBusinessObjectType" runat="server" />:
					<asp:HyperLink id="_lblBusinessObjectName" runat="server" /><br />
					<h2><asp:Label id="_lblViewAssignedBOsType" runat="server" /></h2>
				</td>
			</tr>
		</table>
		<b><asp:Label id="_lblBOs" runat="server" /></b>
		<grid:CRMWebGrid id="_dgBOs" runat="server" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
