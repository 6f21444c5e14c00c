<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UI.ViewDocumentPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Document</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblDocument" runat="server" Translate="true" Text="Document:" /> <asp:Label id="_lblDocumentName" runat="server" /></h2>
		<asp:Button id="_btnEditProperties" runat="server" Translate="true" Text="Edit Properties" CssClass="button" CausesValidation="false" />
		<asp:Button id="_btnUpdate" runat="server" Translate="true" Text="Update" CssClass="button" CausesValidation="false" />
		<asp:Button id="_btnDelete" runat="server" Translate="true" Text="Delete" CssClass="button" CausesValidation="false" />
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td colspan="4"><b><asp:Label id="_lblDocumentDetail" runat="server" Translate="true" Text="Document Detail" /></b></td>
			</tr>
			<tr>
				<td><asp:Label id="lblName" runat="server" Translate="true" Text="Name" /></td>
				<td><asp:Label id="_lblName" runat="server" /></td>
				<td><asp:Label id="lblOpen" runat="server" Translate="true" Text="Open" /></td>
				<td><asp:LinkButton id="_lnkDownload" runat="server" Translate="true" Text="Download" CausesValidation="false" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCategory" runat="server" Translate="true" Text="Category" /></td>
				<td><asp:Label id="_lblCategory" runat="server" /></td>
				<td><asp:Label id="lblType" runat="server" Translate="true" Text="Type" /></td>
				<td><asp:Label id="_lblType" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblKeywords" runat="server" Translate="true" Text="Keywords" /></td>
				<td colspan="3"><asp:Label id="_lblKeywords" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td colspan="3"><asp:Label id="_lblDescription" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCreatedBy" runat="server" Translate="true" Text="Created By" /></td>
				<td><asp:Label id="_lblCreatedBy" runat="server" /> <asp:Label id="_lblCreateDate" runat="server" /></td>
				<td><asp:Label id="lblModifiedBy" runat="server" Translate="true" Text="Modified By" /></td>
				<td><asp:Label id="_lblLastModifiedBy" runat="server" /> <asp:Label id="_lblLastModifiedDate" runat="server" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
