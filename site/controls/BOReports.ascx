<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.BOReports" %>
<asp:Panel id="_pnlReports" runat="server" Visible="false">
	<b><asp:Label id="_lblReports" runat="server" Translate="true" Text="Reports" /></b>
	<asp:Table id="_tblReports" runat="server" Width="100%" CellSpacing="0" CellPadding="2" />
</asp:Panel>
