<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.CampaignQuickCreate" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<b><asp:Label id="_lblQuickCreateInfo" runat="server" Translate="true" Text="Quick create" /></b><br />
<asp:Label id="lblName" runat="server" Translate="true" Text="Campaign name" /><br />
<rad:RadTextBox id="txtName" runat="server" MaxLength="150" />
<asp:RequiredFieldValidator id="vldName" runat="server" ControlToValidate="txtName" Display="Dynamic" Translate="true" ErrorMessage="The campaign name is required." Text="*" /><br />
<asp:Label id="lblType" runat="server" Translate="true" Text="Type" /><br />
<rad:RadComboBox id="ddlCampaignTypes" runat="server" /><br />
<asp:Label id="lblStatus" runat="server" Translate="true" Text="Status" /><br />
<rad:RadComboBox id="ddlCampaignStatuses" runat="server" /><br />
<asp:CheckBox id="chkIsActive" runat="server" Checked="true" /> <asp:Label id="lblIsActive" runat="server" Translate="true" Text="Active" /><br />
<asp:Button id="btnSave" runat="server" ValidationGroup="QuickCreate" Translate="true" Text="Save" CssClass="button" />
