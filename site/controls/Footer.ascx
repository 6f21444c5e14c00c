<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.Controls.Footer" %>
<table width="100%" cellspacing="0" cellpadding="2">
	<tr id="_boRow" runat="server" align="center">
		<td><asp:HyperLink id="_hlkHome" runat="server" /></td>
		<td id="_cellAccounts" runat="server"><asp:HyperLink id="_hlkAccounts" runat="server" /></td>
		<td id="_cellContacts" runat="server"><asp:HyperLink id="_hlkContacts" runat="server" /></td>
		<td id="_cellLeads" runat="server"><asp:HyperLink id="_hlkLeads" runat="server" /></td>
		<td id="_cellCampaigns" runat="server"><asp:HyperLink id="_hlkCampaigns" runat="server" /></td>
		<td id="_cellOpportunities" runat="server"><asp:HyperLink id="_hlkOpportunities" runat="server" /></td>
		<td id="_cellOrders" runat="server"><asp:HyperLink id="_hlkOrders" runat="server" /></td>
		<td id="_cellCases" runat="server"><asp:HyperLink id="_hlkCases" runat="server" /></td>
		<td id="_cellProducts" runat="server"><asp:HyperLink id="_hlkProducts" runat="server" /></td>
		<td id="_cellReports" runat="server"><asp:HyperLink id="_hlkReports" runat="server" /></td>
		<td id="_cellDocuments" runat="server"><asp:HyperLink id="_hlkDocuments" runat="server" /></td>
	</tr>
	<tr>
		<td id="_cellAbout" runat="server" align="center">
			<asp:HyperLink id="_hlkMivilioSystems" runat="server" Translate="true" Text="mivilio CRM" />
			<asp:Label id="_lblRightsReserved" runat="server" Translate="true" Text="All rights reserved." />
		</td>
	</tr>
</table>
