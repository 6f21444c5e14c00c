<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.ContactQuickCreate" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<b><asp:Label id="_lblQuickCreateInfo" runat="server" Translate="true" Text="Quick create" /></b><br />
<asp:Label id="lblFirstName" runat="server" Translate="true" Text="First name" /><br />
<rad:RadTextBox id="txtFirstName" runat="server" MaxLength="100" /><br />
<asp:Label id="lblLastName" runat="server" Translate="true" Text="Last name" /><br />
<rad:RadTextBox id="txtLastName" runat="server" MaxLength="100" />
<asp:RequiredFieldValidator id="vldLastName" runat="server" ControlToValidate="txtLastName" Display="Dynamic" Translate="true" ErrorMessage="The last name is required." Text="*" /><br />
<asp:Label id="lblEmail" runat="server" Translate="true" Text="E-mail" /><br />
<rad:RadTextBox id="txtEmail" runat="server" /><br />
<asp:Label id="lblPhone" runat="server" Translate="true" Text="Phone" /><br />
<rad:RadTextBox id="txtPhone" runat="server" /><br />
<asp:Button id="btnSave" runat="server" ValidationGroup="QuickCreate" Translate="true" Text="Save" CssClass="button" />
