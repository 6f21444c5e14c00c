<%@ Page Language="C#" AutoEventWireup="false" EnableEventValidation="false" Inherits="mivilio.CRM.Web.CasesPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="sc" Namespace="mivilio.CRM.Web.ServerControls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserViews" Src="~/controls/UserViews.ascx" %>
<%@ Register TagPrefix="uc" TagName="CaseQuickCreate" Src="~/controls/CaseQuickCreate.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Cases</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<table width="100%" cellspacing="0" cellpadding="4">
			<tr valign="top">
				<td>
					<h2><asp:Label id="_lblCases" runat="server" Translate="true" Text="Cases" /></h2>
					<crm:Error id="_errControl" runat="server" />
					<uc:UserViews id="_reports" runat="server" />
					<sc:CRMWebGrid id="_dgCases" runat="server" AllowPaging="true" PageSize="25" ShowDeleteMenu="true" ShowExportMenu="true" />
				</td>
				<td width="240">
					<uc:CaseQuickCreate id="quickCase" runat="server" />
					<b><asp:Label id="_lblTools" runat="server" Translate="true" Text="Tools" /></b>
					<table width="100%" cellspacing="0" cellpadding="2">
						<tr id="_rowImport" runat="server"><td><asp:HyperLink id="_hlkImport" runat="server" Translate="true" Text="Import" /></td></tr>
					</table>
				</td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
