<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.CaseQuickCreate" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<b><asp:Label id="_lblQuickCreateInfo" runat="server" Translate="true" Text="Quick create" /></b><br />
<asp:Label id="lblSubject" runat="server" Translate="true" Text="Subject" /><br />
<rad:RadTextBox id="txtSubject" runat="server" MaxLength="150" />
<asp:RequiredFieldValidator id="vldSubject" runat="server" ControlToValidate="txtSubject" Display="Dynamic" Translate="true" ErrorMessage="The subject is required." Text="*" /><br />
<asp:Label id="lblStatus" runat="server" Translate="true" Text="Status" /><br />
<rad:RadComboBox id="ddlCaseStatuses" runat="server" /><br />
<asp:Label id="lblPriority" runat="server" Translate="true" Text="Priority" /><br />
<rad:RadComboBox id="ddlPriority" runat="server" /><br />
<asp:Button id="btnSave" runat="server" ValidationGroup="QuickCreate" Translate="true" Text="Save" CssClass="button" />
