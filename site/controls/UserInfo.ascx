<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.UserInfo" %>
<table width="100%" cellspacing="0" cellpadding="2">
	<tr>
		<td id="_cellNav" runat="server">
			<asp:Label id="_lblUserName" runat="server" CssClass="userName" />
			&nbsp;|&nbsp;<asp:Label id="_lblDate" runat="server" />
			&nbsp;|&nbsp;<asp:LinkButton id="_lnkSignOut" runat="server" Translate="true" Text="Sign out" CausesValidation="false" />
		</td>
	</tr>
</table>
