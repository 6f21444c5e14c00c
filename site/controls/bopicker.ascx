<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UI.Controls.BOPicker" %>
<asp:TextBox id="_txtName" runat="server" Columns="25" />
<input type="hidden" id="_ID" runat="server" />
<asp:HyperLink id="_search" runat="server" Translate="true" Text="Search" style="cursor:pointer" />
<asp:HyperLink id="_cancel" runat="server" Translate="true" Text="Clear" style="cursor:pointer" />
<asp:RequiredFieldValidator id="_vldRequiredBO" runat="server" ControlToValidate="_txtName" Display="Dynamic" Text="*" Enabled="false" />
