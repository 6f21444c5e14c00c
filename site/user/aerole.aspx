<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditRolePage" %>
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
		<h3><asp:Label id="lblInfoRoleInformation" runat="server" Translate="true" Text="Role Information" /></h3>
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="lblInfoRoleName" runat="server" Translate="true" Text="Name" /></td>
				<td>
					<asp:TextBox id="_txtName" runat="server" Columns="30" MaxLength="100" />
					<asp:RequiredFieldValidator id="_vldRoleName" runat="server" ControlToValidate="_txtName" Display="Dynamic" Translate="true" ErrorMessage="Please enter the role name." Text="*" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><asp:TextBox id="_txtDescription" runat="server" Columns="50" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblIsAdministrative" runat="server" Translate="true" Text="Administrative" /></td>
				<td><asp:CheckBox id="_chkIsAdministrative" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblIsTeamLeader" runat="server" Translate="true" Text="Team leader" /></td>
				<td><asp:CheckBox id="_chkIsTeamLeader" runat="server" /></td>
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
					<ItemTemplate><asp:DropDownList id="_ddlAccess" runat="server"><asp:ListItem Value="all" Text="all" /><asp:ListItem Value="none" Text="none" /></asp:DropDownList></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:DropDownList id="_ddlView" runat="server"><asp:ListItem Value="all" Text="all" /><asp:ListItem Value="own" Text="own" /><asp:ListItem Value="none" Text="none" /></asp:DropDownList></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:DropDownList id="_ddlAdd" runat="server"><asp:ListItem Value="all" Text="all" /><asp:ListItem Value="none" Text="none" /></asp:DropDownList></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:DropDownList id="_ddlEdit" runat="server"><asp:ListItem Value="all" Text="all" /><asp:ListItem Value="own" Text="own" /><asp:ListItem Value="none" Text="none" /></asp:DropDownList></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:DropDownList id="_ddlDelete" runat="server"><asp:ListItem Value="all" Text="all" /><asp:ListItem Value="own" Text="own" /><asp:ListItem Value="none" Text="none" /></asp:DropDownList></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:DropDownList id="_ddlExport" runat="server"><asp:ListItem Value="all" Text="all" /><asp:ListItem Value="none" Text="none" /></asp:DropDownList></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:DropDownList id="_ddlImport" runat="server"><asp:ListItem Value="all" Text="all" /><asp:ListItem Value="none" Text="none" /></asp:DropDownList></ItemTemplate>
				</asp:TemplateColumn>
			</Columns>
		</asp:DataGrid>
		<asp:Button id="_btnSubmit" runat="server" Translate="true" Text="Save" CssClass="button" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
