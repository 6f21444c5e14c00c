<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.ViewCampaignPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="ChangeOwner" Src="~/controls/ChangeOwner.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivityOpen" Src="~/controls/ActivityOpen.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivityHistory" Src="~/controls/ActivityHistory.ascx" %>
<%@ Register TagPrefix="uc" TagName="AssignedDocuments" Src="~/controls/AssignedDocuments.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Campaign</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="lblCampaign" runat="server" Translate="true" Text="Campaign" />: <asp:Label id="_lblViewCampaign" runat="server" /></h2>
		<asp:Button id="_btnEdit" runat="server" Translate="true" Text="Edit" CssClass="button" />
		<asp:Button id="_btnDelete" runat="server" Translate="true" Text="Delete" CssClass="button" />
		<p><b><asp:Label id="lblCampaignDetail" runat="server" Translate="true" Text="Campaign detail" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblCampaignOwner" runat="server" Translate="true" Text="Campaign owner" /></td>
				<td><asp:Label id="_lblOwner" runat="server" /> <uc:ChangeOwner id="changeOwner" runat="server" /></td>
				<td><asp:Label id="lblStartDate" runat="server" Translate="true" Text="Start date" /></td>
				<td><asp:Label id="_lblStartDate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblName" runat="server" Translate="true" Text="Campaign name" /></td>
				<td><asp:Label id="_lblCampaignName" runat="server" /></td>
				<td><asp:Label id="lblEndDate" runat="server" Translate="true" Text="End date" /></td>
				<td><asp:Label id="_lblEndDate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblType" runat="server" Translate="true" Text="Type" /></td>
				<td><asp:Label id="_lblType" runat="server" /></td>
				<td><asp:Label id="lblIsActive" runat="server" Translate="true" Text="Active" /></td>
				<td><asp:Image id="_imgIsActive" runat="server" ImageUrl="~/styles/default/media/checked.gif" AlternateText="yes" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblStatus" runat="server" Translate="true" Text="Status" /></td>
				<td><asp:Label id="_lblStatus" runat="server" /></td>
				<td></td>
				<td></td>
			</tr>
			<tr>
				<td><asp:Label id="lblBudget" runat="server" Translate="true" Text="Budget" /></td>
				<td><asp:Label id="_lblBudget" runat="server" /></td>
				<td><asp:Label id="lblExpectedCost" runat="server" Translate="true" Text="Expected cost" /></td>
				<td><asp:Label id="_lblExpectedCost" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblExpectedRevenue" runat="server" Translate="true" Text="Expected revenue" /></td>
				<td><asp:Label id="_lblExpectedRevenue" runat="server" /></td>
				<td><asp:Label id="lblActualCost" runat="server" Translate="true" Text="Actual cost" /></td>
				<td><asp:Label id="_lblActualCost" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblObjectives" runat="server" Translate="true" Text="Objectives" /></td>
				<td colspan="3"><asp:Label id="_lblObjectives" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td colspan="3"><asp:Label id="_lblDescription" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCreatedBy" runat="server" Translate="true" Text="Created by" /></td>
				<td><asp:Label id="_lblCreatedBy" runat="server" /></td>
				<td><asp:Label id="lblModifiedBy" runat="server" Translate="true" Text="Modified by" /></td>
				<td><asp:Label id="_lblLastModifiedBy" runat="server" /></td>
			</tr>
		</table>
		<uc:ActivityOpen id="_activityOpen" runat="server" />
		<uc:ActivityHistory id="_activityHistory" runat="server" />
		<uc:AssignedDocuments id="_assignedDocuments" runat="server" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
