<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditOpportunityPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="DatePicker" Src="~/controls/datepicker.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Opportunity</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblOpportunity" runat="server" Translate="true" Text="Opportunity:" />&nbsp;<asp:Label id="_lblOpportunityName" runat="server" /></h2>
		<crm:Error id="errControl" runat="server" />
		<h3><asp:Label id="_lblOpportunityInformation" runat="server" Translate="true" Text="Opportunity Information" /></h3>
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="lblOpportunityOwner" runat="server" Translate="true" Text="Opportunity Owner" /></td>
				<td><asp:Label id="_lblOwner" runat="server" /></td>
				<td><asp:Label id="lblAmount" runat="server" Translate="true" Text="Amount" /></td>
				<td>
					<asp:Panel id="_pnlEditableAmount" runat="server">
						<asp:TextBox id="_txtAmount" runat="server" Columns="15" />
					</asp:Panel>
					<asp:Label id="_lblStaticAmount" runat="server" Visible="false" />
					<asp:CompareValidator id="vldAmmount" runat="server" ControlToValidate="_txtAmount" Operator="DataTypeCheck" Type="Double" Display="Dynamic" Translate="true" ErrorMessage="The amount must be a number." Text="*" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblOpportunityName" runat="server" Translate="true" Text="Opportunity Name" /></td>
				<td>
					<asp:TextBox id="_txtName" runat="server" Columns="30" MaxLength="100" />
					<asp:RequiredFieldValidator id="_vldReqOpportunityName" runat="server" ControlToValidate="_txtName" Display="Dynamic" Translate="true" ErrorMessage="The opportunity name is required." Text="*" />
				</td>
				<td><asp:Label id="lblCloseDate" runat="server" Translate="true" Text="Close Date" /></td>
				<td><uc:DatePicker id="_CloseDate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblAccountName" runat="server" Translate="true" Text="Account Name" /></td>
				<td>
					<asp:TextBox id="_txtAccount" runat="server" Columns="30" />
					<input type="hidden" id="_hdnaccID" runat="server" />
					<a href="tools/bopicker.aspx?bot=Account&amp;idCtrl=_hdnaccID&amp;nameCtrl=_txtAccount" target="boPickerWindow"
						onclick="window.open(this.href,'boPickerWindow','width=640,height=480,scrollbars=yes');return false;">...</a>
					<asp:RequiredFieldValidator id="_vldAccount" runat="server" ControlToValidate="_txtAccount" Display="Dynamic" Translate="true" ErrorMessage="The account is required." Text="*" />
				</td>
				<td><asp:Label id="lblNextStep" runat="server" Translate="true" Text="Next Step" /></td>
				<td><asp:TextBox id="_txtNextStep" runat="server" Columns="30" MaxLength="100" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblType" runat="server" Translate="true" Text="Type" /></td>
				<td><asp:DropDownList id="_ddlOpportunityTypes" runat="server" /></td>
				<td><asp:Label id="lblStage" runat="server" Translate="true" Text="Stage" /></td>
				<td><asp:DropDownList id="_ddlOpportunityStages" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblLeadSource" runat="server" Translate="true" Text="Lead Source" /></td>
				<td><asp:DropDownList id="_ddlLeadSources" runat="server" /></td>
				<td><asp:Label id="lblProbability" runat="server" Translate="true" Text="Probability (%)" /></td>
				<td>
					<asp:TextBox id="_txtProbability" runat="server" Columns="5" />
					<asp:RangeValidator id="RangeValidator1" runat="server" ControlToValidate="_txtProbability" Type="Integer" MinimumValue="0" MaximumValue="100" Display="Dynamic" Translate="true" ErrorMessage="The probability must be a whole number from 0 to 100." Text="*" />
				</td>
			</tr>
		</table>
		<h3><asp:Label id="lblDescriptionInformation" runat="server" Translate="true" Text="Description Information" /></h3>
		<table cellspacing="0" cellpadding="3">
			<tr valign="top">
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><asp:TextBox id="_txtDescription" runat="server" TextMode="MultiLine" Rows="5" Columns="60" /></td>
			</tr>
		</table>
		<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" />
		<asp:Button id="_btnSaveAndNew" runat="server" Translate="true" Text="Save &amp; New" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CausesValidation="false" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
