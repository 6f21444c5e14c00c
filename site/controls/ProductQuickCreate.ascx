<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.ProductQuickCreate" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<asp:Label id="_lblQuickCreateInfo" runat="server" Translate="true" Text="Quick Create" CssClass="sectionTitle" />
<table cellspacing="0" cellpadding="2">
	<tr><td><asp:Label id="lblName" runat="server" Translate="true" Text="Name" /></td></tr>
	<tr><td><rad:RadTextBox id="txtName" runat="server" Columns="20" />
<asp:RequiredFieldValidator id="_vldName" runat="server" ControlToValidate="txtName" Display="Dynamic" Translate="true" ErrorMessage="The product name is required." Text="*" /></td></tr>
	<tr><td><asp:Label id="lblCode" runat="server" Translate="true" Text="Code" /></td></tr>
	<tr><td><rad:RadTextBox id="txtCode" runat="server" Columns="20" /></td></tr>
	<tr><td><asp:CheckBox id="chkIsActive" runat="server" Checked="true" /><asp:Label id="lblIsActive" runat="server" Translate="true" Text="Active" /></td></tr>
	<tr><td><asp:Button id="btnSave" runat="server" ValidationGroup="QuickCreate" Translate="true" Text="Save" /></td></tr>
</table>
