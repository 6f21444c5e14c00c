<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.Security.LogonPage" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Log on</title>
</head>
<body>
	<form id="frmData" runat="server">
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td colspan="2"><h2><asp:Label id="lbl1" runat="server" Translate="true" Text="Welcome to mivilio CRM" /></h2></td>
			</tr>
			<tr>
				<td colspan="2"><asp:Label id="lbl2" runat="server" Translate="true" Text="Please log on with your user name and password." /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblUser" runat="server" Translate="true" Text="User name" AssociatedControlID="_txtUserID" /></td>
				<td>
					<asp:TextBox id="_txtUserID" runat="server" Columns="25" />
					<asp:RequiredFieldValidator id="_vldUserRequired" runat="server" ControlToValidate="_txtUserID" Display="Dynamic" Translate="true" ErrorMessage="Please enter your user name." />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblPassword" runat="server" Translate="true" Text="Password" AssociatedControlID="_txtPassword" /></td>
				<td><asp:TextBox id="_txtPassword" runat="server" Columns="25" TextMode="Password" /></td>
			</tr>
			<tr>
				<td></td>
				<td><asp:Button id="_btnLogon" runat="server" Translate="true" Text="Log on" /></td>
			</tr>
			<tr>
				<td></td>
				<td><asp:Label id="_lblMessage" runat="server" CssClass="errorMessage" EnableViewState="false" /></td>
			</tr>
			<tr>
				<td colspan="2"><asp:Label id="_lblVersion" runat="server" /></td>
			</tr>
		</table>
	</form>
</body>
</html>
