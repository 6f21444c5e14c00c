<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.ViewLeadPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="ChangeOwner" Src="~/controls/ChangeOwner.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivityOpen" Src="~/controls/ActivityOpen.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivityHistory" Src="~/controls/ActivityHistory.ascx" %>
<%@ Register TagPrefix="uc" TagName="Notes" Src="~/controls/Notes.ascx" %>
<%@ Register TagPrefix="uc" TagName="AssignedDocuments" Src="~/controls/AssignedDocuments.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Lead</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblLead" runat="server" Translate="true" Text="Lead" />: <asp:Label id="_lblViewLead" runat="server" /></h2>
		<asp:Button id="_btnEdit" runat="server" Translate="true" Text="Edit" CssClass="button" CausesValidation="false" /> <asp:Button id="_btnDelete" runat="server" Translate="true" Text="Delete" CssClass="button" CausesValidation="false" /> <asp:Button id="_btnConvert" runat="server" Translate="true" Text="Convert" CssClass="button" CausesValidation="false" /> <asp:Button id="_btnClone" runat="server" Translate="true" Text="Clone" CssClass="button" CausesValidation="false" />
		<p><b><asp:Label id="_lblLeadDetail" runat="server" Translate="true" Text="Lead detail" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblName" runat="server" Translate="true" Text="Name" /></td>
				<td><asp:Label id="_lblLeadName" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblLeadOwner" runat="server" Translate="true" Text="Lead owner" /></td>
				<td><asp:Label id="_lblOwner" runat="server" /> <uc:ChangeOwner id="changeOwner" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCompany" runat="server" Translate="true" Text="Company" /></td>
				<td><asp:Label id="_lblCompanyName" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblTitle" runat="server" Translate="true" Text="Title" /></td>
				<td><asp:Label id="_lblTitle" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblLeadStatus" runat="server" Translate="true" Text="Lead status" /></td>
				<td><asp:Label id="_lblStatus" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblLeadSource" runat="server" Translate="true" Text="Lead source" /></td>
				<td><asp:Label id="_lblLeadSource" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblIndustry" runat="server" Translate="true" Text="Industry" /></td>
				<td><asp:Label id="_lblIndustry" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblRating" runat="server" Translate="true" Text="Rating" /></td>
				<td><asp:Label id="_lblRating" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblNoOfEmployees" runat="server" Translate="true" Text="Employees" /></td>
				<td><asp:Label id="_lblNoOfEmployees" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblAnnualRevenue" runat="server" Translate="true" Text="Annual revenue" /></td>
				<td><asp:Label id="_lblAnnualRevenue" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblPhone" runat="server" Translate="true" Text="Phone" /></td>
				<td><asp:Label id="_lblPhone" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblMobile" runat="server" Translate="true" Text="Mobile" /></td>
				<td><asp:Label id="_lblCellphone" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblFax" runat="server" Translate="true" Text="Fax" /></td>
				<td><asp:Label id="_lblFax" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblEmail" runat="server" Translate="true" Text="E-mail" /></td>
				<td><asp:HyperLink id="_hlkEmail" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblWebsite" runat="server" Translate="true" Text="Website" /></td>
				<td><asp:HyperLink id="_hlkWebPage" runat="server" Target="_blank" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblEmailOptOut" runat="server" Translate="true" Text="E-mail opt out" /></td>
				<td><asp:Image id="_imgEmailOptOut" runat="server" ImageUrl="~/styles/default/media/checked.gif" AlternateText="yes" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDoNotCall" runat="server" Translate="true" Text="Do not call" /></td>
				<td><asp:Image id="_imgPhoneCallOptOut" runat="server" ImageUrl="~/styles/default/media/checked.gif" AlternateText="yes" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblAddress" runat="server" Translate="true" Text="Address" /></td>
				<td><asp:Label id="_lblAddress" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCreatedBy" runat="server" Translate="true" Text="Created by" /></td>
				<td><asp:Label id="_lblCreatedBy" runat="server" />, <asp:Label id="_lblCreateDate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblModifiedBy" runat="server" Translate="true" Text="Last modified by" /></td>
				<td><asp:Label id="_lblLastModifiedBy" runat="server" />, <asp:Label id="_lblLastModifiedDate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><asp:Label id="_lblDescription" runat="server" /></td>
			</tr>
		</table>
		<uc:ActivityOpen id="_activityOpen" runat="server" />
		<uc:ActivityHistory id="_activityHistory" runat="server" />
		<uc:Notes id="_notes" runat="server" />
		<uc:AssignedDocuments id="_assignedDocuments" runat="server" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
