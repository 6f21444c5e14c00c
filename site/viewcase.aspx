<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.ViewCasePage" %>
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
	<title>mivilio CRM - Case</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblCase" runat="server" Translate="true" Text="Case" />: <asp:Label id="_lblViewCase" runat="server" /></h2>
		<asp:Button id="_btnEdit" runat="server" Translate="true" Text="Edit" CssClass="button" />
		<asp:Button id="_btnDelete" runat="server" Translate="true" Text="Delete" CssClass="button" />
		<asp:Button id="_btnClone" runat="server" Translate="true" Text="Clone" CssClass="button" />
		<p><b><asp:Label id="_lblCaseDetail" runat="server" Translate="true" Text="Case detail" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblCaseOwner" runat="server" Translate="true" Text="Case owner" /></td>
				<td><asp:Label id="_lblOwner" runat="server" /> <uc:ChangeOwner id="changeOwner" runat="server" /></td>
				<td><asp:Label id="lblNumber" runat="server" Translate="true" Text="Number" /></td>
				<td><asp:Label id="_lblNumber" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblContactName" runat="server" Translate="true" Text="Contact name" /></td>
				<td><asp:HyperLink id="_hlkContact" runat="server" /></td>
				<td><asp:Label id="lblType" runat="server" Translate="true" Text="Type" /></td>
				<td><asp:Label id="_lblType" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblStatus" runat="server" Translate="true" Text="Status" /></td>
				<td><asp:Label id="_lblStatus" runat="server" /></td>
				<td><asp:Label id="lblPriority" runat="server" Translate="true" Text="Priority" /></td>
				<td><asp:Label id="_lblPriority" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCaseOrigin" runat="server" Translate="true" Text="Case origin" /></td>
				<td><asp:Label id="_lblOrigin" runat="server" /></td>
				<td><asp:Label id="lblProduct" runat="server" Translate="true" Text="Product" /></td>
				<td><asp:Label id="_lblProduct" runat="server" /> <asp:Label id="lblVersion" runat="server" Translate="true" Text="Version" /> <asp:Label id="_lblProductVersion" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblSubject" runat="server" Translate="true" Text="Subject" /></td>
				<td colspan="3"><asp:Label id="_lblSubject" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td colspan="3"><asp:Label id="_lblDescription" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblResolution" runat="server" Translate="true" Text="Resolution" /></td>
				<td colspan="3"><asp:Label id="_lblResolution" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCreatedBy" runat="server" Translate="true" Text="Created by" /></td>
				<td><asp:Label id="_lblCreatedBy" runat="server" />, <asp:Label id="_lblCreateDate" runat="server" /></td>
				<td><asp:Label id="lblModifiedBy" runat="server" Translate="true" Text="Modified by" /></td>
				<td><asp:Label id="_lblLastModifiedBy" runat="server" />, <asp:Label id="_lblLastModifiedDate" runat="server" /></td>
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
