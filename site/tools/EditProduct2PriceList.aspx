<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.tools.EditProduct2PriceListPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Edit Price</title>
</head>
<body>
	<form id="frmData" runat="server">
		<h2><asp:Label id="_lblEditProduct" runat="server" Translate="true" Text="Edit Price" /></h2>
		<crm:Error id="errError" runat="server" />
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="_lblPriceList" runat="server" Translate="true" Text="Price List" /></td>
				<td><asp:Label id="_lblPriceListName" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="_lblProduct" runat="server" Translate="true" Text="Product" /></td>
				<td><asp:Label id="_lblProductName" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="_lblPrice" runat="server" Translate="true" Text="Price" /></td>
				<td>
					<asp:TextBox id="_txtPrice" runat="server" Columns="10" />
					<asp:RequiredFieldValidator id="_vldPrice" runat="server" ControlToValidate="_txtPrice" Display="Dynamic" Translate="true" ErrorMessage="The price is required." Text="*" />
					<asp:CompareValidator id="_vldComparePrice" runat="server" ControlToValidate="_txtPrice" Operator="DataTypeCheck" Type="Double" Display="Dynamic" Translate="true" ErrorMessage="The price must be a number." Text="*" />
				</td>
			</tr>
		</table>
		<asp:Button id="_btnSubmit" runat="server" Translate="true" Text="Save" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CausesValidation="false" />
	</form>
</body>
</html>
