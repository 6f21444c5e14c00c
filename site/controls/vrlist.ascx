<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.ViewRelatedList" %>
<table width="100%" cellspacing="0" cellpadding="2">
	<tr class="mainAreaSectionHeader">
		<td><asp:Label id="_lblTitle" runat="server" />&nbsp;&nbsp;<asp:PlaceHolder id="_plhButtons" runat="server" /></td>
	</tr>
	<tr>
		<td>
			<asp:Label id="_lblNoItems" runat="server" Visible="false" />
			<asp:PlaceHolder id="_plhGrid" runat="server" />
		</td>
	</tr>
</table>
