<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.ViewRolePage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Role</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblRole" runat="server" Translate="true" Text="Role" />:&nbsp;<asp:Label id="_lblRoleName" runat="server" /></h2>
		<crm:Error id="errError" runat="server" />
		<asp:Button id="_btnEdit" runat="server" Translate="true" Text="Edit" CssClass="button" />
		<asp:Button id="_btnDelete" runat="server" Translate="true" Text="Delete" CssClass="button" OnClientClick="return window.confirm('Do you really want to delete this role?');" />
		<asp:Button id="_btnClone" runat="server" Translate="true" Text="Clone" CssClass="button" />
		<h3><asp:Label id="lblInfoRoleInformation" runat="server" Translate="true" Text="Role Information" /></h3>
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="lblInfoRoleName" runat="server" Translate="true" Text="Name" /></td>
				<td><asp:Label id="_lblName" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><asp:Label id="_lblDescription" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblIsAdministrative" runat="server" Translate="true" Text="Administrative" /></td>
				<td><asp:Image id="_imgIsAdministrative" runat="server" ImageUrl="~/styles/default/media/checked.gif" AlternateText="Administrative" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblIsTeamLeader" runat="server" Translate="true" Text="Team leader" /></td>
				<td><asp:Image id="_imgIsTeamLeader" runat="server" ImageUrl="~/styles/default/media/checked.gif" AlternateText="Team leader" /></td>
			</tr>
		</table>
		<h3><asp:Label id="lblPermissions" runat="server" Translate="true" Text="Permissions" /></h3>
		<asp:Label id="_lblNoItems" runat="server" Visible="false" />
		<asp:DataGrid id="_dgPermissions" runat="server" AutoGenerateColumns="false" CellPadding="3">
			<Columns>
				<asp:TemplateColumn>
					<ItemTemplate><asp:Label id="_lblPermissionName" runat="server" /><input type="hidden" id="_permissionName" runat="server" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:Label id="_lblAccess" runat="server" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:Label id="_lblView" runat="server" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:Label id="_lblAdd" runat="server" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:Label id="_lblEdit" runat="server" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:Label id="_lblDelete" runat="server" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:Label id="_lblExport" runat="server" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:Label id="_lblImport" runat="server" /></ItemTemplate>
				</asp:TemplateColumn>
			</Columns>
		</asp:DataGrid>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
