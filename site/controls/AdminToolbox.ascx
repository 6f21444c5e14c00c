<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.Controls.AdminToolbox" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<b><asp:Label id="_lblOptions" runat="server" Translate="true" Text="Options" /></b>
<rad:RadAjaxPanel id="_pnlAdminToolbox" runat="server">
	<rad:RadTreeView id="_radTree" runat="server" />
</rad:RadAjaxPanel>
