<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UI.ViewEmailTemplatePage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - E-mail Template</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblEditEmailTemplate" runat="server" Translate="true" Text="E-mail Template:" /> <asp:Label id="_lblTemplateName" runat="server" /></h2>
		<asp:Button id="_btnEdit" runat="server" Translate="true" Text="Edit" CssClass="button" CausesValidation="false" />
		<asp:Button id="_btnDelete" runat="server" Translate="true" Text="Delete" CssClass="button" CausesValidation="false" />
		<asp:Button id="_btnClone" runat="server" Translate="true" Text="Clone" CssClass="button" CausesValidation="false" />
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td colspan="2"><b><asp:Label id="_lblEmailTemplateDetail" runat="server" Translate="true" Text="E-mail Template Detail" /></b></td>
			</tr>
			<tr>
				<td><asp:Label id="lblTemplateName" runat="server" Translate="true" Text="Template Name" /></td>
				<td><asp:Label id="_lblName" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblType" runat="server" Translate="true" Text="E-mail Format" /></td>
				<td><asp:Label id="_lblType" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><asp:Label id="_lblDescription" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCreatedDate" runat="server" Translate="true" Text="Created" /></td>
				<td><asp:Label id="_lblCreateDate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblModifiedDate" runat="server" Translate="true" Text="Modified" /></td>
				<td><asp:Label id="_lblLastModifiedDate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblSubject" runat="server" Translate="true" Text="Subject" /></td>
				<td><asp:Label id="_lblEmailSubject" runat="server" /></td>
			</tr>
			<tr valign="top">
				<td><asp:Label id="lblEmailBody" runat="server" Translate="true" Text="Body" /></td>
				<td><asp:Label id="_lblEmailBody" runat="server" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
