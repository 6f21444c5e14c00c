<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.Toolbox" %>
<table width="100%" cellspacing="0" cellpadding="2">
	<tr id="_rowCreateNr1" runat="server">
		<td colspan="2"><b><asp:Label id="lblCreate" runat="server" Translate="true" Text="Create New" /></b></td>
	</tr>
	<tr id="_rowCreateNr2" runat="server">
		<td colspan="2"><hr /></td>
	</tr>
	<tr id="_rowAccount" runat="server">
		<td><asp:Image id="_imgAccountIcon" runat="server" /></td>
		<td><asp:HyperLink id="_hlkNewAccount" runat="server" Translate="true" Text="Account" /></td>
	</tr>
	<tr id="_rowContact" runat="server">
		<td><asp:Image id="_imgContactIcon" runat="server" /></td>
		<td><asp:HyperLink id="_hlkNewContact" runat="server" Translate="true" Text="Contact" /></td>
	</tr>
	<tr id="_rowLead" runat="server">
		<td><asp:Image id="_imgLeadIcon" runat="server" /></td>
		<td><asp:HyperLink id="_hlkNewLead" runat="server" Translate="true" Text="Lead" /></td>
	</tr>
	<tr id="_rowCampaign" runat="server">
		<td><asp:Image id="_imgCampaignIcon" runat="server" /></td>
		<td><asp:HyperLink id="_hlkNewCampaign" runat="server" Translate="true" Text="Campaign" /></td>
	</tr>
	<tr id="_rowTask" runat="server">
		<td><asp:Image id="_imgTaskIcon" runat="server" /></td>
		<td><asp:HyperLink id="_hlkNewTask" runat="server" Translate="true" Text="Task" /></td>
	</tr>
	<tr id="_rowOpportunity" runat="server">
		<td><asp:Image id="_imgOpportunityIcon" runat="server" /></td>
		<td><asp:HyperLink id="_hlkNewOpportunity" runat="server" Translate="true" Text="Opportunity" /></td>
	</tr>
	<tr id="_rowOrder" runat="server">
		<td><asp:Image id="_imgOrderIcon" runat="server" /></td>
		<td><asp:HyperLink id="_hlkNewOrder" runat="server" Translate="true" Text="Order" /></td>
	</tr>
	<tr id="_rowCase" runat="server">
		<td><asp:Image id="_imgCaseIcon" runat="server" /></td>
		<td><asp:HyperLink id="_hlkNewCase" runat="server" Translate="true" Text="Case" /></td>
	</tr>
	<tr id="_rowProduct" runat="server">
		<td><asp:Image id="_imgProductIcon" runat="server" /></td>
		<td><asp:HyperLink id="_hlkNewProduct" runat="server" Translate="true" Text="Product" /></td>
	</tr>
	<tr id="_rowDocument" runat="server">
		<td><asp:Image id="_imgDocumentIcon" runat="server" /></td>
		<td><asp:HyperLink id="_hlkNewDocument" runat="server" Translate="true" Text="Document" /></td>
	</tr>
	<tr id="_rowCreateNr3" runat="server">
		<td colspan="2">&nbsp;</td>
	</tr>
</table>
