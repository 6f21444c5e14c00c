<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.ViewUserPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - User</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblUserString" runat="server" Translate="true" Text="User" />:&nbsp;<asp:Label id="_lblUser" runat="server" /></h2>
		<asp:Button id="_btnEdit" runat="server" Translate="true" Text="Edit" CssClass="button" />
		<asp:Button id="_btnChangePwd" runat="server" Translate="true" Text="Change password" CssClass="button" />
		<h3><asp:Label id="_lblUserDetail" runat="server" Translate="true" Text="User Information" /></h3>
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="lblName" runat="server" Translate="true" Text="Name" /></td>
				<td><asp:Label id="_lblName" runat="server" /></td>
				<td><asp:Label id="lblUsername" runat="server" Translate="true" Text="User name" /></td>
				<td><asp:Label id="_lblUsername" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblEmail" runat="server" Translate="true" Text="E-mail" /></td>
				<td><asp:HyperLink id="_hlkEmail" runat="server" /></td>
				<td><asp:Label id="lblRole" runat="server" Translate="true" Text="Role" /></td>
				<td><asp:Label id="_lblRole" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblIsActive" runat="server" Translate="true" Text="Active" /></td>
				<td><asp:Image id="_imgIsActive" runat="server" ImageUrl="~/styles/default/media/checked.gif" AlternateText="Active" /></td>
				<td><asp:Label id="lblTitle" runat="server" Translate="true" Text="Title" /></td>
				<td><asp:Label id="_lblTitle" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCompany" runat="server" Translate="true" Text="Company" /></td>
				<td><asp:Label id="_lblCompanyName" runat="server" /></td>
				<td><asp:Label id="lblDepartment" runat="server" Translate="true" Text="Department" /></td>
				<td><asp:Label id="_lblDepartment" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblBirthdate" runat="server" Translate="true" Text="Birthdate" /></td>
				<td><asp:Label id="_lblBirthdate" runat="server" /></td>
				<td><asp:Label id="lblEmployeeNumber" runat="server" Translate="true" Text="Employee number" /></td>
				<td><asp:Label id="_lblEmployeeNumber" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblPhone" runat="server" Translate="true" Text="Phone" /></td>
				<td><asp:Label id="_lblPhone" runat="server" /></td>
				<td><asp:Label id="lblMobile" runat="server" Translate="true" Text="Mobile" /></td>
				<td><asp:Label id="_lblCellPhone" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblFax" runat="server" Translate="true" Text="Fax" /></td>
				<td><asp:Label id="_lblFax" runat="server" /></td>
				<td><asp:Label id="lblAddress" runat="server" Translate="true" Text="Address" /></td>
				<td><asp:Label id="_lblAddress" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblSMTPServer" runat="server" Translate="true" Text="SMTP server" /></td>
				<td><asp:Label id="_lblSMTPServer" runat="server" /></td>
				<td><asp:Label id="lblSMTPPort" runat="server" Translate="true" Text="SMTP port" /></td>
				<td><asp:Label id="_lblSMTPPort" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblSMTPUser" runat="server" Translate="true" Text="SMTP user" /></td>
				<td><asp:Label id="_lblSMTPUsername" runat="server" /></td>
				<td><asp:Label id="lblSMTPPassword" runat="server" Translate="true" Text="SMTP password" /></td>
				<td><asp:Label id="_lblSMTPPassword" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblUseSMTPAuthentication" runat="server" Translate="true" Text="SMTP authentication" /></td>
				<td><asp:Image id="_imgSMTPAuthentication" runat="server" ImageUrl="~/styles/default/media/checked.gif" AlternateText="Yes" /></td>
				<td></td>
				<td><asp:Label id="_lblDescription" runat="server" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
