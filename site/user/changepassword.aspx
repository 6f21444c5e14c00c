<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UI.ChangePasswordPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Change Password</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblChangePassword" runat="server" Translate="true" Text="Change Password" /></h2>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td colspan="2"><b><asp:Label id="lblChangeMyPassword" runat="server" Translate="true" Text="Change my password" /></b></td>
			</tr>
			<tr>
				<td><asp:Label id="lblUserName" runat="server" Translate="true" Text="User" /></td>
				<td><asp:Label id="_lblUsername" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblOldPassword" runat="server" Translate="true" Text="Old password" AssociatedControlID="_txtOldPassword" /></td>
				<td>
					<asp:TextBox id="_txtOldPassword" runat="server" TextMode="Password" Columns="25" />
					<asp:RequiredFieldValidator id="_vldOldPassword" runat="server" ControlToValidate="_txtOldPassword" Display="Dynamic" Translate="true" ErrorMessage="The old password is missing or wrong." />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblNewPassword" runat="server" Translate="true" Text="New password" AssociatedControlID="_txtNewPassword" /></td>
				<td>
					<asp:TextBox id="_txtNewPassword" runat="server" TextMode="Password" Columns="25" />
					<asp:RequiredFieldValidator id="_vldNewPassword" runat="server" ControlToValidate="_txtNewPassword" Display="Dynamic" Translate="true" ErrorMessage="Please enter the new password." />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblConfirmNewPassword" runat="server" Translate="true" Text="Confirm new password" AssociatedControlID="_txtConfirmNewPassword" /></td>
				<td>
					<asp:TextBox id="_txtConfirmNewPassword" runat="server" TextMode="Password" Columns="25" />
					<asp:RequiredFieldValidator id="_vldConfirmNewPassword" runat="server" ControlToValidate="_txtConfirmNewPassword" Display="Dynamic" Translate="true" ErrorMessage="Please confirm the new password." />
					<asp:CompareValidator id="_vldCompareNewPassword" runat="server" ControlToValidate="_txtConfirmNewPassword" ControlToCompare="_txtNewPassword" Display="Dynamic" Translate="true" ErrorMessage="The two new passwords differ." />
				</td>
			</tr>
			<tr>
				<td></td>
				<td>
					<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
					<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
				</td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
