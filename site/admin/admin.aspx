<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AdminPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="AdminToolbox" Src="~/controls/AdminToolbox.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Administration</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<table width="100%" cellspacing="0" cellpadding="4">
			<tr valign="top">
				<td width="200"><uc:AdminToolbox id="_adminToolbox" runat="server" /></td>
				<td>
					<table cellspacing="0" cellpadding="3">
						<tr>
							<td><b><asp:Label id="_lblComunicationMng" runat="server" Translate="true" Text="Communication" /></b></td>
						</tr>
						<tr>
							<td><asp:HyperLink id="_hlkEmailTemplates" runat="server" Translate="true" Text="E-mail templates" /></td>
						</tr>
						<tr>
							<td><asp:HyperLink id="_hlkNewEmailTemplate" runat="server" Translate="true" Text="New e-mail template" /></td>
						</tr>
						<tr>
							<td><b><asp:Label id="_lblUserMng" runat="server" Translate="true" Text="Users" /></b></td>
						</tr>
						<tr>
							<td><asp:HyperLink id="_hlkMyInformation" runat="server" Translate="true" Text="My information" /></td>
						</tr>
						<tr>
							<td><asp:HyperLink id="_hlkChangeMyPassword" runat="server" Translate="true" Text="Change my password" /></td>
						</tr>
						<tr id="_cellUsers" runat="server">
							<td><asp:HyperLink id="_hlkUsers" runat="server" Translate="true" Text="Users" /></td>
						</tr>
						<tr id="_cellRoles" runat="server">
							<td><asp:HyperLink id="_hlkRoles" runat="server" Translate="true" Text="Roles" NavigateUrl="~/user/roles.aspx" /></td>
						</tr>
						<tr id="_cellImport" runat="server">
							<td>
								<b><asp:Label id="_lblDataMng" runat="server" Translate="true" Text="Data" /></b><br />
								<asp:HyperLink id="_hlkImportData" runat="server" Translate="true" Text="Import data" />
							</td>
						</tr>
					</table>
				</td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
