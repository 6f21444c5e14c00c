<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.Header" %>
<table width="100%" cellspacing="0" cellpadding="2">
	<tr>
		<td><asp:Image id="_imgLogo" runat="server" AlternateText="mivilio CRM" /></td>
		<td align="right">
			<asp:HyperLink id="_hlkAdmin" runat="server"><asp:Image id="_imgSetup" runat="server" AlternateText="Setup" /></asp:HyperLink>
			<asp:HyperLink id="_hlkHelp" runat="server" Target="_blank"><asp:Image id="_imgHelp" runat="server" AlternateText="Help" /></asp:HyperLink>
		</td>
	</tr>
</table>
