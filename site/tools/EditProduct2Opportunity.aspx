<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.tools.EditProduct2OpportunityPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Edit Product</title>
</head>
<body>
	<form id="frmData" runat="server">
		<h2><asp:Label id="_lblEditProduct" runat="server" Translate="true" Text="Edit Product" /></h2>
		<crm:Error id="errError" runat="server" />
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="_lblOpportunity" runat="server" Translate="true" Text="Opportunity" /></td>
				<td><asp:Label id="_lblOpportunityName" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="_lblProduct" runat="server" Translate="true" Text="Product" /></td>
				<td><asp:Label id="_lblProductName" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="_lblPriceList" runat="server" Translate="true" Text="Price List" /></td>
				<td><asp:DropDownList id="_ddlPriceLists" runat="server" AutoPostBack="true" /></td>
			</tr>
			<tr>
				<td><asp:Label id="_lblPrice" runat="server" Translate="true" Text="List Price" /></td>
				<td><asp:Label id="_lblPriceValue" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="_lblQuantity" runat="server" Translate="true" Text="Quantity" /></td>
				<td>
					<asp:TextBox id="_txtQuantity" runat="server" Columns="6" />
					<asp:RequiredFieldValidator id="_vldQuantity" runat="server" ControlToValidate="_txtQuantity" Display="Dynamic" Translate="true" ErrorMessage="The quantity is required." Text="*" />
					<asp:CompareValidator id="_vldCompareQuantity" runat="server" ControlToValidate="_txtQuantity" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Translate="true" ErrorMessage="The quantity must be a number." Text="*" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="_lblSalesPrice" runat="server" Translate="true" Text="Sales Price" /></td>
				<td>
					<asp:TextBox id="_txtSalesPrice" runat="server" Columns="10" />
					<asp:RequiredFieldValidator id="_vldSalesPrice" runat="server" ControlToValidate="_txtSalesPrice" Display="Dynamic" Translate="true" ErrorMessage="The sales price is required." Text="*" />
					<asp:CompareValidator id="_vldCompareSalesPrice" runat="server" ControlToValidate="_txtSalesPrice" Operator="DataTypeCheck" Type="Double" Display="Dynamic" Translate="true" ErrorMessage="The sales price must be a number." Text="*" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="_lblTotal" runat="server" Translate="true" Text="Total" /></td>
				<td><asp:Label id="_lblTotalValue" runat="server" /></td>
			</tr>
		</table>
		<asp:Button id="_btnSubmit" runat="server" Translate="true" Text="Save" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CausesValidation="false" />
	</form>
</body>
</html>
