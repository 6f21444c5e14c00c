<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.DocumentUploadPage" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Upload Document</title>
</head>
<body>
	<form id="frmData" runat="server" enctype="multipart/form-data">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblUploadDocuments" runat="server" Translate="true" Text="Upload Document" /> <asp:Label id="_lblDocumentName" runat="server" /></h2>
		<crm:Error id="errControl" runat="server" />
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td colspan="2"><b><asp:Label id="lblDocumentInformation" runat="server" Translate="true" Text="Document Information" /></b></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDocumentName" runat="server" Translate="true" Text="Name" /></td>
				<td>
					<rad:RadTextBox id="_txtName" runat="server" MaxLength="150" Columns="40" />
					<asp:RequiredFieldValidator id="_vldName" runat="server" ControlToValidate="_txtName" Display="Dynamic" Translate="true" ErrorMessage="Please enter the document name." />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblCategory" runat="server" Translate="true" Text="Category" /></td>
				<td><rad:RadComboBox id="_cbxCategory" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblKeywords" runat="server" Translate="true" Text="Keywords" /></td>
				<td><rad:RadTextBox id="_txtKeywords" runat="server" Columns="40" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><rad:RadTextBox id="_txtDescription" runat="server" TextMode="MultiLine" Rows="4" Columns="40" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblFileToUpload" runat="server" Translate="true" Text="File to upload" /></td>
				<td>
					<input type="file" id="_inpFile" runat="server" />
					<asp:RequiredFieldValidator id="_vldFile" runat="server" ControlToValidate="_inpFile" Display="Dynamic" Translate="true" ErrorMessage="Please choose the file to upload." />
				</td>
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
