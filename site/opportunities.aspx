<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.OpportunitiesPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="crmgrid" Namespace="mivilio.CRM.Web.ServerControls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserViews" Src="~/controls/UserViews.ascx" %>
<%@ Register TagPrefix="uc" TagName="OpportunityQuickCreate" Src="~/controls/OpportunityQuickCreate.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Opportunities</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<table width="100%" cellspacing="0" cellpadding="4">
			<tr valign="top">
				<td width="200">
					<uc:OpportunityQuickCreate id="quickOpportunity" runat="server" />
					<asp:Label id="_lblTools" runat="server" Translate="true" Text="Tools" CssClass="sectionTitle" />
					<table cellspacing="0" cellpadding="2">
						<tr id="_rowImport" runat="server">
							<td><asp:HyperLink id="_hlkImport" runat="server" Translate="true" Text="Import Opportunities" /></td>
						</tr>
					</table>
				</td>
				<td>
					<h2><asp:Label id="_lblOpportunities" runat="server" Translate="true" Text="Opportunities" /></h2>
					<uc:UserViews id="_reports" runat="server" />
					<crm:Error id="_errControl" runat="server" Visible="false" />
					<crmgrid:CRMWebGrid id="_dgOpportunities" runat="server" ShowDeleteMenu="true" ShowExportMenu="true" />
				</td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
