<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.ViewOpportunityPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="ChangeOwner" Src="~/controls/ChangeOwner.ascx" %>
<%@ Register TagPrefix="uc" TagName="AssignedProducts" Src="~/controls/AssignedProducts.ascx" %>
<%@ Register TagPrefix="uc" TagName="AssignedDocuments" Src="~/controls/AssignedDocuments.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivityOpen" Src="~/controls/ActivityOpen.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivityHistory" Src="~/controls/ActivityHistory.ascx" %>
<%@ Register TagPrefix="uc" TagName="Notes" Src="~/controls/Notes.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Opportunity</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblOpportunity" runat="server" Translate="true" Text="Opportunity:" />&nbsp;<asp:Label id="_lblViewOpportunity" runat="server" /></h2>
		<asp:Button id="_btnEdit" runat="server" Translate="true" Text="Edit" CausesValidation="false" />
		<asp:Button id="_btnDelete" runat="server" Translate="true" Text="Delete" CausesValidation="false" />
		<uc:ChangeOwner id="changeOwner" runat="server" />
		<h3><asp:Label id="_lblOpportunityDetail" runat="server" Translate="true" Text="Opportunity Detail" /></h3>
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="lblOpportunityOwner" runat="server" Translate="true" Text="Opportunity Owner" /></td>
				<td><asp:Label id="_lblOwner" runat="server" /></td>
				<td><asp:Label id="lblAmount" runat="server" Translate="true" Text="Amount" /></td>
				<td><asp:Label id="_lblAmount" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblOpportunityName" runat="server" Translate="true" Text="Opportunity Name" /></td>
				<td><asp:Label id="_lblName" runat="server" /></td>
				<td><asp:Label id="lblCloseDate" runat="server" Translate="true" Text="Close Date" /></td>
				<td><asp:Label id="_lblCloseDate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblAccountName" runat="server" Translate="true" Text="Account Name" /></td>
				<td><asp:HyperLink id="_hlkOpportunityAccount" runat="server" /></td>
				<td><asp:Label id="lblNextStep" runat="server" Translate="true" Text="Next Step" /></td>
				<td><asp:Label id="_lblNextStep" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblType" runat="server" Translate="true" Text="Type" /></td>
				<td><asp:Label id="_lblOpportunityType" runat="server" /></td>
				<td><asp:Label id="lblStage" runat="server" Translate="true" Text="Stage" /></td>
				<td><asp:Label id="_lblOpportunityStage" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblLeadSource" runat="server" Translate="true" Text="Lead Source" /></td>
				<td><asp:Label id="_lblLeadSource" runat="server" /></td>
				<td><asp:Label id="lblProbability" runat="server" Translate="true" Text="Probability (%)" /></td>
				<td><asp:Label id="_lblProbability" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCreatedBy" runat="server" Translate="true" Text="Created By" /></td>
				<td><asp:Label id="_lblCreatedBy" runat="server" />&nbsp;<asp:Label id="_lblCreateDate" runat="server" /></td>
				<td><asp:Label id="lblModifiedBy" runat="server" Translate="true" Text="Last Modified By" /></td>
				<td><asp:Label id="_lblLastModifiedBy" runat="server" />&nbsp;<asp:Label id="_lblLastModifiedDate" runat="server" /></td>
			</tr>
			<tr valign="top">
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td colspan="3"><asp:Label id="_lblDescription" runat="server" /></td>
			</tr>
		</table>
		<uc:AssignedProducts id="_products" runat="server" />
		<uc:ActivityOpen id="_activityOpen" runat="server" />
		<uc:ActivityHistory id="_activityHistory" runat="server" />
		<uc:Notes id="_notes" runat="server" />
		<uc:AssignedDocuments id="_assignedDocuments" runat="server" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
