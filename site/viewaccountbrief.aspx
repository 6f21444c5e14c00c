<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.ViewAccountBrief" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Account</title>
</head>
<body>
	<form id="frmData" runat="server">
		<h2><asp:Label id="_lblAccount" runat="server" Translate="true" Text="Account" />: <asp:Label id="_lblViewAccount" runat="server" /></h2>
		<p><b><asp:Label id="_lblAccountDetail" runat="server" Translate="true" Text="Account detail" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td>Account name</td>
				<td><asp:Label id="_lblAccountName" runat="server" /></td>
			</tr>
			<tr>
				<td>Account owner</td>
				<td><asp:Label id="_lblOwner" runat="server" /></td>
			</tr>
			<tr>
				<td>Parent account</td>
				<td><asp:Label id="_lblParent" runat="server" /></td>
			</tr>
			<tr>
				<td>Account code</td>
				<td><asp:Label id="_lblAccountCode" runat="server" /></td>
			</tr>
			<tr>
				<td>Website</td>
				<td><asp:HyperLink id="_hlkAccountUrl" runat="server" /></td>
			</tr>
			<tr>
				<td>Phone</td>
				<td><asp:Label id="_lblPhone" runat="server" /></td>
			</tr>
			<tr>
				<td>Fax</td>
				<td><asp:Label id="_lblFax" runat="server" /></td>
			</tr>
			<tr>
				<td>Type</td>
				<td><asp:Label id="_lblAccountType" runat="server" /></td>
			</tr>
			<tr>
				<td>Industry</td>
				<td><asp:Label id="_lblIndustry" runat="server" /></td>
			</tr>
			<tr>
				<td>Employees</td>
				<td><asp:Label id="_lblNoOfEmployees" runat="server" /></td>
			</tr>
			<tr>
				<td>Billing address</td>
				<td><asp:Label id="_lblBillingAddress" runat="server" /></td>
			</tr>
			<tr>
				<td>Shipping address</td>
				<td><asp:Label id="_lblShippingAddress" runat="server" /></td>
			</tr>
			<tr>
				<td>Created by</td>
				<td><asp:Label id="_lblCreatedBy" runat="server" />, <asp:Label id="_lblCreateDate" runat="server" /></td>
			</tr>
			<tr>
				<td>Last modified by</td>
				<td><asp:Label id="_lblLastModifiedBy" runat="server" />, <asp:Label id="_lblLastModifiedDate" runat="server" /></td>
			</tr>
			<tr>
				<td>Description</td>
				<td><asp:Label id="_lblDescription" runat="server" /></td>
			</tr>
		</table>
		<asp:Button id="btnClose" runat="server" Translate="true" Text="Close" CssClass="button" CausesValidation="false" />
	</form>
</body>
</html>
