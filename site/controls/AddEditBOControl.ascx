<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.AddEditBOControl" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<table width="100%" cellspacing="0" cellpadding="4">
	<tr>
		<td width="1%"><asp:Image id="_imgBO" runat="server" /></td>
		<td>
			<h2><asp:Label id="_lblViewBO" runat="server" /></h2>
			<asp:Label id="_lblBOName" runat="server" />
		</td>
	</tr>
</table>
<crm:Error id="errControl" runat="server" />
<asp:PlaceHolder id="_plhBO" runat="server" />
<div align="center">
	<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
	<asp:Button id="_btnSaveAndNew" runat="server" Translate="true" Text="Save &amp; New" CssClass="button" />
	<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
</div>
