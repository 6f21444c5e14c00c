<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UI.Controls.DatePicker" %>
<asp:TextBox id="_txtDate" runat="server" Columns="10" MaxLength="10" />
<asp:HyperLink id="_hlkToday" runat="server" Translate="true" Text="Today" />
<asp:RequiredFieldValidator id="_vldRequired" runat="server" ControlToValidate="_txtDate" Display="Dynamic" Enabled="false" Translate="true" ErrorMessage="The date is required." Text="*" />
<asp:CompareValidator id="_vldDate" runat="server" ControlToValidate="_txtDate" Operator="DataTypeCheck" Type="Date" Display="Dynamic" Translate="true" ErrorMessage="Please enter a valid date." Text="*" />
