<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.ViewTaskPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Task</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="lblTask" runat="server" Translate="true" Text="Task" />: <asp:Label id="_lblViewTask" runat="server" /></h2>
		<asp:Button id="_btnEdit" runat="server" Translate="true" Text="Edit" CssClass="button" />
		<asp:Button id="_btnDelete" runat="server" Translate="true" Text="Delete" CssClass="button" />
		<asp:Button id="btnCreateFollowupTask" runat="server" Translate="true" Text="Create follow-up task" CssClass="button" />
		<asp:Button id="btnCreateFollowupEvent" runat="server" Translate="true" Text="Create follow-up event" CssClass="button" />
		<p><b><asp:Label id="_lblTaskDetail" runat="server" Translate="true" Text="Task detail" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblAssignedTo" runat="server" Translate="true" Text="Assigned to" /></td>
				<td><asp:Label id="_lblAssignedTo" runat="server" /></td>
				<td><asp:Label id="lblStatus" runat="server" Translate="true" Text="Status" /></td>
				<td><asp:Label id="_lblStatus" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblSubject" runat="server" Translate="true" Text="Subject" /></td>
				<td><asp:Label id="_lblSubject" runat="server" /></td>
				<td><asp:Label id="lblPriority" runat="server" Translate="true" Text="Priority" /></td>
				<td><asp:Label id="_lblPriority" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDueDate" runat="server" Translate="true" Text="Due date" /></td>
				<td><asp:Label id="_lblDueDate" runat="server" /></td>
				<td><asp:Label id="lblType" runat="server" Translate="true" Text="Type" /></td>
				<td><asp:Label id="_lblType" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblRelatedTo" runat="server" Translate="true" Text="Related to" /></td>
				<td colspan="3"><asp:Label id="_lblRelatedTo" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td colspan="3"><asp:Label id="_lblDescription" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCreatedBy" runat="server" Translate="true" Text="Created by" /></td>
				<td><asp:Label id="_lblCreatedBy" runat="server" />, <asp:Label id="_lblCreateDate" runat="server" /></td>
				<td><asp:Label id="lblModifiedBy" runat="server" Translate="true" Text="Modified by" /></td>
				<td><asp:Label id="_lblLastModifiedBy" runat="server" />, <asp:Label id="_lblLastModifiedDate" runat="server" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
