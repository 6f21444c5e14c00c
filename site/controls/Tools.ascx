<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.Tools" %>
<asp:Panel id="_pnlTools" runat="server" Visible="false">
	<b><asp:Label id="_lblTools" runat="server" Translate="true" Text="Tools" /></b>
	<table id="_tblTools" runat="server" width="100%" cellspacing="0" cellpadding="2">
	</table>
</asp:Panel>
