<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.ViewNotePage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Note</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lbNote" runat="server" Translate="true" Text="Note" />: <asp:Label id="_lblViewNote" runat="server" /></h2>
		<asp:Button id="_btnEdit" runat="server" Translate="true" Text="Edit" CssClass="button" />
		<asp:Button id="_btnDelete" runat="server" Translate="true" Text="Delete" CssClass="button" />
		<p><b><asp:Label id="_lblNoteDetail" runat="server" Translate="true" Text="Note detail" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblNoteOwner" runat="server" Translate="true" Text="Note owner" /></td>
				<td><asp:Label id="_lblOwner" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblRelatedTo" runat="server" Translate="true" Text="Related to" /></td>
				<td><asp:Label id="_lblRelatedTo" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblSubject" runat="server" Translate="true" Text="Subject" /></td>
				<td><asp:Label id="_lblSubject" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><asp:Label id="_lblDescription" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCreatedBy" runat="server" Translate="true" Text="Created by" /></td>
				<td><asp:Label id="_lblCreatedBy" runat="server" />, <asp:Label id="_lblCreateDate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblModifiedBy" runat="server" Translate="true" Text="Modified by" /></td>
				<td><asp:Label id="_lblLastModifiedBy" runat="server" />, <asp:Label id="_lblLastModifiedDate" runat="server" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
