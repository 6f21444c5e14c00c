<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.ViewProductPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="PriceListsControl" Src="~/controls/PriceListsControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="AssignedDocuments" Src="~/controls/AssignedDocuments.ascx" %>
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
		<h2><asp:Label id="_lblProduct" runat="server" Translate="true" Text="Product:" />&nbsp;<asp:Label id="_lblViewProduct" runat="server" /></h2>
		<asp:Button id="_btnEdit" runat="server" Translate="true" Text="Edit" CausesValidation="false" />
		<asp:Button id="_btnDelete" runat="server" Translate="true" Text="Delete" CausesValidation="false" />
		<h3><asp:Label id="_lblProductDetail" runat="server" Translate="true" Text="Product Detail" /></h3>
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="lblName" runat="server" Translate="true" Text="Product Name" /></td>
				<td><asp:Label id="_lblName" runat="server" /></td>
				<td><asp:Label id="lblIsActive" runat="server" Translate="true" Text="Active" /></td>
				<td><asp:Image id="_imgIsActive" runat="server" ImageUrl="~/styles/default/media/checked.gif" AlternateText="Active" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCode" runat="server" Translate="true" Text="Product Code" /></td>
				<td><asp:Label id="_lblCode" runat="server" /></td>
				<td></td>
				<td></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCreatedBy" runat="server" Translate="true" Text="Created By" /></td>
				<td><asp:Label id="_lblCreatedBy" runat="server" />&nbsp;<asp:Label id="_lblCreateDate" runat="server" /></td>
				<td><asp:Label id="lblModifiedBy" runat="server" Translate="true" Text="Last Modified By" /></td>
				<td><asp:Label id="_lblLastModifiedBy" runat="server" />&nbsp;<asp:Label id="_lblLastModifiedDate" runat="server" /></td>
			</tr>
			<tr valign="top">
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td colspan="3"><asp:Label id="_lblDescription" runat="server" /></td>
			</tr>
		</table>
		<uc:PriceListsControl id="_pricelists" runat="server" />
		<uc:AssignedDocuments id="_assignedDocuments" runat="server" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
