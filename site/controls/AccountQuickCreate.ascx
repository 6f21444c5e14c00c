<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.AccountQuickCreate" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<b><asp:Label id="_lblQuickCreateInfo" runat="server" Translate="true" Text="Quick create" /></b><br />
<asp:Label id="lblAccountName" runat="server" Translate="true" Text="Account name" /><br />
<rad:RadTextBox id="txtName" runat="server" MaxLength="150" />
<asp:RequiredFieldValidator id="vldAccountName" runat="server" ControlToValidate="txtName" Display="Dynamic" Translate="true" ErrorMessage="The account name is required." Text="*" /><br />
<asp:Label id="lblPhone" runat="server" Translate="true" Text="Phone" /><br />
<rad:RadTextBox id="txtPhone" runat="server" /><br />
<asp:Label id="lblWebsite" runat="server" Translate="true" Text="Website" /><br />
<rad:RadTextBox id="txtWebSite" runat="server" /><br />
<asp:Button id="btnSave" runat="server" ValidationGroup="QuickCreate" Translate="true" Text="Save" CssClass="button" />
