<%@ Page Language="C#" AutoEventWireup="false" EnableEventValidation="false" Inherits="mivilio.CRM.Web.SearchResultsPage" %>
<%@ Register TagPrefix="grid" Namespace="mivilio.CRM.Web.ServerControls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Search" Src="~/controls/Search.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Search</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<uc:Search id="_search" runat="server" />
		<h2><asp:Label id="_lblSearchResults" runat="server" /></h2>
		<asp:Panel id="_Accounts" runat="server" Visible="false">
			<b><asp:Label id="_lblAccounts" runat="server" Translate="true" Text="Accounts" /></b>
			<grid:CRMWebGrid id="_dgAccounts" runat="server" />
		</asp:Panel>
		<asp:Panel id="_Contacts" runat="server" Visible="false">
			<b><asp:Label id="_lblContacts" runat="server" Translate="true" Text="Contacts" /></b>
			<grid:CRMWebGrid id="_dgContacts" runat="server" />
		</asp:Panel>
		<asp:Panel id="_Leads" runat="server" Visible="false">
			<b><asp:Label id="_lblLeads" runat="server" Translate="true" Text="Leads" /></b>
			<grid:CRMWebGrid id="_dgLeads" runat="server" />
		</asp:Panel>
		<asp:Panel id="_Campaigns" runat="server" Visible="false">
			<b><asp:Label id="_lblCampaigns" runat="server" Translate="true" Text="Campaigns" /></b>
			<grid:CRMWebGrid id="_dgCampaigns" runat="server" />
		</asp:Panel>
		<asp:Panel id="_Opportunities" runat="server" Visible="false">
			<b><asp:Label id="_lblOpportunities" runat="server" Translate="true" Text="Opportunities" /></b>
			<grid:CRMWebGrid id="_dgOpportunities" runat="server" />
		</asp:Panel>
		<asp:Panel id="_Cases" runat="server" Visible="false">
			<b><asp:Label id="_lblCases" runat="server" Translate="true" Text="Cases" /></b>
			<grid:CRMWebGrid id="_dgCases" runat="server" />
		</asp:Panel>
		<asp:Panel id="_Products" runat="server" Visible="false">
			<b><asp:Label id="_lblProducts" runat="server" Translate="true" Text="Products" /></b>
			<grid:CRMWebGrid id="_dgProducts" runat="server" />
		</asp:Panel>
		<asp:Panel id="_Documents" runat="server" Visible="false">
			<b><asp:Label id="_lblDocuments" runat="server" Translate="true" Text="Documents" /></b>
			<grid:CRMWebGrid id="_dgDocuments" runat="server" />
		</asp:Panel>
		<asp:Panel id="_Tasks" runat="server" Visible="false">
			<b><asp:Label id="_lblTasks" runat="server" Translate="true" Text="Tasks" /></b>
			<grid:CRMWebGrid id="_dgTasks" runat="server" />
		</asp:Panel>
		<asp:Panel id="_Events" runat="server" Visible="false">
			<b><asp:Label id="_lblEvents" runat="server" Translate="true" Text="Events" /></b>
			<grid:CRMWebGrid id="_dgEvents" runat="server" />
		</asp:Panel>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
