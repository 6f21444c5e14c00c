<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.EditEnumValuePage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Value</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblEditValue" runat="server" Translate="true" Text="Edit Value" />&nbsp;<asp:Label id="_lblValueName" runat="server" /></h2>
		<crm:Error id="_errControl" runat="server" />
		<asp:Label id="lblInformation" runat="server" Translate="true" Text="Change the value's name and flags." />
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="_lblName" runat="server" Translate="true" Text="Value" /></td>
				<td>
					<asp:TextBox id="_txtName" runat="server" Columns="40" MaxLength="100" />
					<asp:RequiredFieldValidator id="_vldName" runat="server" ControlToValidate="_txtName" Display="Dynamic" Translate="true" ErrorMessage="Please enter the value." Text="*" />
				</td>
			</tr>
			<tr id="_rowClosed" runat="server" visible="false">
				<td><asp:Label id="_lblClosed" runat="server" Translate="true" Text="Means closed" /></td>
				<td><asp:CheckBox id="_chkClosed" runat="server" /></td>
			</tr>
			<tr id="_rowWon" runat="server" visible="false">
				<td><asp:Label id="_lblWon" runat="server" Translate="true" Text="Means won" /></td>
				<td><asp:CheckBox id="_chkWon" runat="server" /></td>
			</tr>
			<tr id="_rowCompleted" runat="server" visible="false">
				<td><asp:Label id="_lblCompleted" runat="server" Translate="true" Text="Means completed" /></td>
				<td><asp:CheckBox id="_chkCompleted" runat="server" /></td>
			</tr>
			<tr id="_rowEmail" runat="server" visible="false">
				<td><asp:Label id="_lblEmail" runat="server" Translate="true" Text="Is e-mail" /></td>
				<td><asp:CheckBox id="_chkEmail" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="_lblDefault" runat="server" Translate="true" Text="Default" /></td>
				<td><asp:CheckBox id="_chkDefault" runat="server" /></td>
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
