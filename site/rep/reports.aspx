<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.ReportsPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Reports</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblReports" runat="server" Translate="true" Text="Reports" /></h2>
		<table width="100%" cellspacing="0" cellpadding="4">
			<tr id="_accountReports" runat="server">
				<td>
					<b><asp:Label id="_lblAccountsRPT" runat="server" Translate="true" Text="Accounts" /></b>
					<asp:Table id="_tblAccountReports" runat="server" CellSpacing="0" CellPadding="2" />
				</td>
			</tr>
			<tr id="_contactReports" runat="server">
				<td>
					<b><asp:Label id="_lblContactsRPT" runat="server" Translate="true" Text="Contacts" /></b>
					<asp:Table id="_tblContactReports" runat="server" CellSpacing="0" CellPadding="2" />
				</td>
			</tr>
			<tr id="_leadReports" runat="server">
				<td>
					<b><asp:Label id="_lblLeadsRPT" runat="server" Translate="true" Text="Leads" /></b>
					<asp:Table id="_tblLeadReports" runat="server" CellSpacing="0" CellPadding="2" />
				</td>
			</tr>
			<tr id="_opportunityReports" runat="server">
				<td>
					<b><asp:Label id="_lblOpportunityRPT" runat="server" Translate="true" Text="Opportunities" /></b>
					<asp:Table id="_tblOpportunityReports" runat="server" CellSpacing="0" CellPadding="2" />
				</td>
			</tr>
			<tr id="_orderReports" runat="server">
				<td>
					<b><asp:Label id="_lblOrderRPT" runat="server" Translate="true" Text="Orders" /></b>
					<asp:Table id="_tblOrderReports" runat="server" CellSpacing="0" CellPadding="2" />
				</td>
			</tr>
			<tr id="_caseReports" runat="server">
				<td>
					<b><asp:Label id="_lblCaseRPT" runat="server" Translate="true" Text="Cases" /></b>
					<asp:Table id="_tblCaseReports" runat="server" CellSpacing="0" CellPadding="2" />
				</td>
			</tr>
			<tr id="_activityReports" runat="server">
				<td>
					<b><asp:Label id="_lblActivityRPT" runat="server" Translate="true" Text="Activities" /></b>
					<asp:Table id="_tblActivityReports" runat="server" CellSpacing="0" CellPadding="2" />
				</td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
