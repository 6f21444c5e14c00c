<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.ViewAccountPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="ChangeOwner" Src="~/controls/ChangeOwner.ascx" %>
<%@ Register TagPrefix="uc" TagName="AssignedContacts" Src="~/controls/AssignedContacts.ascx" %>
<%@ Register TagPrefix="uc" TagName="AssignedOpportunities" Src="~/controls/AssignedOpportunities.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivityOpen" Src="~/controls/ActivityOpen.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivityHistory" Src="~/controls/ActivityHistory.ascx" %>
<%@ Register TagPrefix="uc" TagName="Notes" Src="~/controls/Notes.ascx" %>
<%@ Register TagPrefix="uc" TagName="AssignedDocuments" Src="~/controls/AssignedDocuments.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Account</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblAccount" runat="server" Translate="true" Text="Account" />: <asp:Label id="_lblViewAccount" runat="server" /></h2>
		<asp:Button id="_btnEdit" runat="server" Translate="true" Text="Edit" CssClass="button" CausesValidation="false" /> <asp:Button id="_btnDelete" runat="server" Translate="true" Text="Delete" CssClass="button" CausesValidation="false" />
		<p><b><asp:Label id="_lblAccountDetail" runat="server" Translate="true" Text="Account detail" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblInfoAccountName" runat="server" Translate="true" Text="Account name" /></td>
				<td><asp:Label id="_lblAccountName" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoAccountOwner" runat="server" Translate="true" Text="Account owner" /></td>
				<td><asp:Label id="_lblOwner" runat="server" /> <uc:ChangeOwner id="changeOwner" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoParentAccount" runat="server" Translate="true" Text="Parent account" /></td>
				<td><asp:HyperLink id="_hlkParent" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoAccountCode" runat="server" Translate="true" Text="Account code" /></td>
				<td><asp:Label id="_lblAccountCode" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoWebSite" runat="server" Translate="true" Text="Website" /></td>
				<td><asp:HyperLink id="_hlkAccountUrl" runat="server" Target="_blank" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoPhone" runat="server" Translate="true" Text="Phone" /></td>
				<td><asp:Label id="_lblPhone" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoFax" runat="server" Translate="true" Text="Fax" /></td>
				<td><asp:Label id="_lblFax" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoType" runat="server" Translate="true" Text="Type" /></td>
				<td><asp:Label id="_lblAccountType" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoIndustry" runat="server" Translate="true" Text="Industry" /></td>
				<td><asp:Label id="_lblIndustry" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoNoOfEmployees" runat="server" Translate="true" Text="Employees" /></td>
				<td><asp:Label id="_lblNoOfEmployees" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoAnnualRevenue" runat="server" Translate="true" Text="Annual revenue" /></td>
				<td><asp:Label id="lblAnnualRevenue" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoOwnership" runat="server" Translate="true" Text="Ownership" /></td>
				<td><asp:Label id="lblOwnership" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoRating" runat="server" Translate="true" Text="Rating" /></td>
				<td><asp:Label id="lblRating" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoSicCode" runat="server" Translate="true" Text="SIC code" /></td>
				<td><asp:Label id="lblSicCode" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoBillingAddress" runat="server" Translate="true" Text="Billing address" /></td>
				<td><asp:Label id="_lblBillingAddress" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoShippingAddress" runat="server" Translate="true" Text="Shipping address" /></td>
				<td><asp:Label id="_lblShippingAddress" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoCreatedBy" runat="server" Translate="true" Text="Created by" /></td>
				<td><asp:Label id="_lblCreatedBy" runat="server" />, <asp:Label id="_lblCreateDate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoLastModified" runat="server" Translate="true" Text="Last modified by" /></td>
				<td><asp:Label id="_lblLastModifiedBy" runat="server" />, <asp:Label id="_lblLastModifiedDate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><asp:Label id="_lblDescription" runat="server" /></td>
			</tr>
		</table>
		<uc:AssignedContacts id="_assignedContacts" runat="server" />
		<uc:AssignedOpportunities id="_assignedOpportunities" runat="server" />
		<uc:ActivityOpen id="_activityOpen" runat="server" />
		<uc:ActivityHistory id="_activityHistory" runat="server" />
		<uc:Notes id="_notes" runat="server" />
		<uc:AssignedDocuments id="_assignedDocuments" runat="server" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
