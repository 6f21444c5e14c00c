<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.OrderQuickCreate" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="uc" TagName="DatePicker" Src="~/controls/datepicker.ascx" %>
<%@ Register TagPrefix="uc" TagName="BOPicker" Src="~/controls/bopicker.ascx" %>
<asp:Label id="_lblQuickCreateInfo" runat="server" Translate="true" Text="Quick Create" CssClass="sectionTitle" />
<table cellspacing="0" cellpadding="2">
	<tr><td><asp:Label id="lblName" runat="server" Translate="true" Text="Name" /></td></tr>
	<tr><td><rad:RadTextBox id="txtName" runat="server" Columns="20" />
<asp:RequiredFieldValidator id="vldName" runat="server" ControlToValidate="txtName" Display="Dynamic" Translate="true" ErrorMessage="The order name is required." Text="*" /></td></tr>
	<tr><td><asp:Label id="lblAccount" runat="server" Translate="true" Text="Account" /></td></tr>
	<tr><td><uc:BOPicker id="_boPickerAccount" runat="server" /></td></tr>
	<tr><td><asp:Label id="lblContact" runat="server" Translate="true" Text="Contact" /></td></tr>
	<tr><td><uc:BOPicker id="_boPickerContact" runat="server" /></td></tr>
	<tr><td><asp:Label id="lblOpportunity" runat="server" Translate="true" Text="Opportunity" /></td></tr>
	<tr><td><uc:BOPicker id="_boPickerOpportunity" runat="server" /></td></tr>
	<tr><td><asp:Label id="lblDeliveryDate" runat="server" Translate="true" Text="Delivery Date" /></td></tr>
	<tr><td><uc:DatePicker id="_datePickerDeliveryDate" runat="server" /></td></tr>
	<tr><td><asp:Label id="lblFulfilledDate" runat="server" Translate="true" Text="Fulfilled Date" /></td></tr>
	<tr><td><uc:DatePicker id="_datePickerFulfilledDate" runat="server" /></td></tr>
	<tr><td><asp:Button id="btnSave" runat="server" ValidationGroup="QuickCreate" Translate="true" Text="Save" /></td></tr>
</table>
