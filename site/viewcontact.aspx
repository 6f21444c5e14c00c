<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.ViewContactPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="ChangeOwner" Src="~/controls/ChangeOwner.ascx" %>
<%@ Register TagPrefix="uc" TagName="AssignedCases" Src="~/controls/AssignedCases.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivityOpen" Src="~/controls/ActivityOpen.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivityHistory" Src="~/controls/ActivityHistory.ascx" %>
<%@ Register TagPrefix="uc" TagName="Notes" Src="~/controls/Notes.ascx" %>
<%@ Register TagPrefix="uc" TagName="AssignedDocuments" Src="~/controls/AssignedDocuments.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Contact</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblContact" runat="server" Translate="true" Text="Contact" />: <asp:Label id="_lblViewContact" runat="server" /></h2>
		<asp:Button id="_btnEdit" runat="server" Translate="true" Text="Edit" CssClass="button" CausesValidation="false" /> <asp:Button id="_btnDelete" runat="server" Translate="true" Text="Delete" CssClass="button" CausesValidation="false" /> <asp:Button id="_btnClone" runat="server" Translate="true" Text="Clone" CssClass="button" CausesValidation="false" />
		<p><b><asp:Label id="_lblContactDetail" runat="server" Translate="true" Text="Contact detail" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblName" runat="server" Translate="true" Text="Name" /></td>
				<td><asp:Label id="_lblContactName" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblContactOwner" runat="server" Translate="true" Text="Contact owner" /></td>
				<td><asp:Label id="_lblOwner" runat="server" /> <uc:ChangeOwner id="changeOwner" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblAccount" runat="server" Translate="true" Text="Account" /></td>
				<td><asp:HyperLink id="_hlkContactAccount" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblTitle" runat="server" Translate="true" Text="Title" /></td>
				<td><asp:Label id="_lblContactTitle" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDepartment" runat="server" Translate="true" Text="Department" /></td>
				<td><asp:Label id="_lblDepartment" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblBirthdate" runat="server" Translate="true" Text="Birthdate" /></td>
				<td><asp:Label id="_lblBirthdate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblReportsTo" runat="server" Translate="true" Text="Reports to" /></td>
				<td><asp:Label id="_lblReportsTo" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblLeadSource" runat="server" Translate="true" Text="Lead source" /></td>
				<td><asp:Label id="_lblLeadSource" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblPhone" runat="server" Translate="true" Text="Phone" /></td>
				<td><asp:Label id="_lblContactPhone" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblHomePhone" runat="server" Translate="true" Text="Home phone" /></td>
				<td><asp:Label id="_lblContactHomePhone" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblMobile" runat="server" Translate="true" Text="Mobile" /></td>
				<td><asp:Label id="_lblContactMobile" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblFax" runat="server" Translate="true" Text="Fax" /></td>
				<td><asp:Label id="_lblContactFax" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblEmail" runat="server" Translate="true" Text="E-mail" /></td>
				<td><asp:HyperLink id="_hlkContactEmail" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblAssistant" runat="server" Translate="true" Text="Assistant" /></td>
				<td><asp:Label id="_lblAssistant" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblAsstPhone" runat="server" Translate="true" Text="Assistant phone" /></td>
				<td><asp:Label id="_lblAssistantPhone" runat="server" /></td>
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
				<td><asp:Label id="lblMailingAddress" runat="server" Translate="true" Text="Mailing address" /></td>
				<td><asp:Label id="_lblMailingAddress" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblOtherAddress" runat="server" Translate="true" Text="Other address" /></td>
				<td><asp:Label id="_lblOtherAddress" runat="server" /></td>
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
		<uc:AssignedCases id="_assignedCases" runat="server" />
		<uc:ActivityOpen id="_activityOpen" runat="server" />
		<uc:ActivityHistory id="_activityHistory" runat="server" />
		<uc:Notes id="_notes" runat="server" />
		<uc:AssignedDocuments id="_assignedDocuments" runat="server" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
