<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditProductPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Product</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblProducts" runat="server" Translate="true" Text="Product:" />&nbsp;<asp:Label id="_lblProductName" runat="server" /></h2>
		<crm:Error id="errControl" runat="server" />
		<h3><asp:Label id="lblProductInformation" runat="server" Translate="true" Text="Product Information" /></h3>
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="lblName" runat="server" Translate="true" Text="Product Name" /></td>
				<td>
					<asp:TextBox id="_txtName" runat="server" Columns="30" MaxLength="100" />
					<asp:RequiredFieldValidator id="_vldName" runat="server" ControlToValidate="_txtName" Display="Dynamic" Translate="true" ErrorMessage="The product name is required." Text="*" />
				</td>
				<td><asp:Label id="lblIsActive" runat="server" Translate="true" Text="Active" /></td>
				<td><asp:CheckBox id="_chkIsActive" runat="server" Checked="true" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCode" runat="server" Translate="true" Text="Product Code" /></td>
				<td><asp:TextBox id="_txtCode" runat="server" Columns="20" MaxLength="50" /></td>
				<td></td>
				<td></td>
			</tr>
		</table>
		<h3><asp:Label id="lblDescriptionInformation" runat="server" Translate="true" Text="Description Information" /></h3>
		<table cellspacing="0" cellpadding="3">
			<tr valign="top">
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><asp:TextBox id="_txtDescription" runat="server" TextMode="MultiLine" Rows="5" Columns="60" /></td>
			</tr>
		</table>
		<asp:Button id="_btnSubmit" runat="server" Translate="true" Text="Save" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CausesValidation="false" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
