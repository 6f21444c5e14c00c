<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UI.ReplaceDocumentPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Replace Document</title>
</head>
<body>
	<form id="frmData" runat="server" enctype="multipart/form-data">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblUpdateDocument" runat="server" Translate="true" Text="Update Document" /> <asp:Label id="_lblDocumentName" runat="server" /></h2>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td colspan="2"><b><asp:Label id="lblFileUpload" runat="server" Translate="true" Text="File Upload" /></b></td>
			</tr>
			<tr>
				<td><asp:Label id="lblFileToUpload" runat="server" Translate="true" Text="File to upload" /></td>
				<td><input type="file" id="_inpFile" runat="server" /></td>
			</tr>
			<tr>
				<td></td>
				<td><asp:Button id="_btnUpdate" runat="server" Translate="true" Text="Update" CssClass="button" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
