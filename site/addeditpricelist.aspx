<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditPriceListPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Price List</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblPriceList" runat="server" Translate="true" Text="Price List:" />&nbsp;<asp:Label id="_lblPriceListName" runat="server" /></h2>
		<crm:Error id="errControl" runat="server" />
		<h3><asp:Label id="_lblPriceListInformation" runat="server" Translate="true" Text="Price List Information" /></h3>
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="_lblName" runat="server" Translate="true" Text="Name" /></td>
				<td>
					<asp:TextBox id="_txtName" runat="server" Columns="30" MaxLength="100" />
					<asp:RequiredFieldValidator id="_vldName" runat="server" ControlToValidate="_txtName" Display="Dynamic" Translate="true" ErrorMessage="The price list name is required." Text="*" />
				</td>
			</tr>
		</table>
		<h3><asp:Label id="_lblDescriptionInformation" runat="server" Translate="true" Text="Description Information" /></h3>
		<table cellspacing="0" cellpadding="3">
			<tr valign="top">
				<td><asp:Label id="_lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><asp:TextBox id="_txtDescription" runat="server" TextMode="MultiLine" Rows="5" Columns="60" /></td>
			</tr>
		</table>
		<asp:Button id="_btnSubmit" runat="server" Translate="true" Text="Save" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CausesValidation="false" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
