<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.OpportunityQuickCreate" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="uc" TagName="DatePicker" Src="~/controls/datepicker.ascx" %>
<%@ Register TagPrefix="uc" TagName="BOPicker" Src="~/controls/bopicker.ascx" %>
<asp:Label id="_lblQuickCreateInfo" runat="server" Translate="true" Text="Quick Create" CssClass="sectionTitle" />
<table cellspacing="0" cellpadding="2">
	<tr><td><asp:Label id="lblName" runat="server" Translate="true" Text="Name" /></td></tr>
	<tr><td><rad:RadTextBox id="txtName" runat="server" Columns="20" />
<asp:RequiredFieldValidator id="vldName" runat="server" ControlToValidate="txtName" Display="Dynamic" Translate="true" ErrorMessage="The opportunity name is required." Text="*" /></td></tr>
	<tr><td><asp:Label id="lblAccount" runat="server" Translate="true" Text="Account" /></td></tr>
	<tr><td><uc:BOPicker id="_boPicker" runat="server" /></td></tr>
	<tr><td><asp:Label id="lblCloseDate" runat="server" Translate="true" Text="Close Date" /></td></tr>
	<tr><td><uc:DatePicker id="_datePicker" runat="server" /></td></tr>
	<tr><td><asp:Label id="lblStage" runat="server" Translate="true" Text="Stage" /></td></tr>
	<tr><td><rad:RadComboBox id="ddlOpportunityStages" runat="server" /></td></tr>
	<tr><td><asp:Label id="lblAmmount" runat="server" Translate="true" Text="Amount" /></td></tr>
	<tr><td><rad:RadNumericTextBox id="txtAmmount" runat="server" Columns="10" /></td></tr>
	<tr><td><asp:Button id="btnSave" runat="server" ValidationGroup="QuickCreate" Translate="true" Text="Save" /></td></tr>
</table>
