<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.ViewBOControl" %>
<table width="100%" cellspacing="0" cellpadding="4">
	<tr>
		<td width="1%"><asp:Image id="_imgBO" runat="server" /></td>
		<td>
			<h2><asp:Label id="_lblViewBO" runat="server" /></h2>
			<asp:Label id="_lblBOName" runat="server" />
		</td>
	</tr>
</table>
<asp:PlaceHolder id="_plhBO" runat="server" />
