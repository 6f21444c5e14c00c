<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditAccountPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Account</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblAccount" runat="server" Translate="true" Text="Account" />: <asp:Label id="_lblAccountName" runat="server" /></h2>
		<crm:Error id="errControl" runat="server" />
		<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
		<asp:Button id="_btnSaveAndNew" runat="server" Translate="true" Text="Save &amp; New" CssClass="button" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<p><b><asp:Label id="lblInfoAccountInformation" runat="server" Translate="true" Text="Account information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblInfoAccountOwner" runat="server" Translate="true" Text="Account owner" /></td>
				<td><asp:Label id="_lblOwner" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoAccountName" runat="server" Translate="true" Text="Account name" /></td>
				<td><asp:TextBox id="_txtName" runat="server" Columns="30" MaxLength="150" />
					<asp:RequiredFieldValidator id="_vldAccountName" runat="server" ControlToValidate="_txtName" Display="Dynamic" Translate="true" ErrorMessage="The account name is required." Text="*" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoParentAccount" runat="server" Translate="true" Text="Parent account" /></td>
				<td><asp:TextBox id="_txtParentAccount" runat="server" Columns="30" /><input type="hidden" id="_hdnprnaccID" runat="server" />
					<a href="tools/bopicker.aspx?bot=Account&amp;idCtrl=_hdnprnaccID&amp;nameCtrl=_txtParentAccount" target="boPickerWindow" onclick="window.open(this.href,'boPickerWindow','width=640,height=480,scrollbars=yes');return false;">...</a></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoAccountCode" runat="server" Translate="true" Text="Account code" /></td>
				<td><asp:TextBox id="_txtAccountCode" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoWebSite" runat="server" Translate="true" Text="Website" /></td>
				<td><asp:TextBox id="_txtWebPage" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoPhone" runat="server" Translate="true" Text="Phone" /></td>
				<td><asp:TextBox id="_txtPhone" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoFax" runat="server" Translate="true" Text="Fax" /></td>
				<td><asp:TextBox id="_txtFax" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoType" runat="server" Translate="true" Text="Type" /></td>
				<td><asp:DropDownList id="_ddlAccountType" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoIndustry" runat="server" Translate="true" Text="Industry" /></td>
				<td><asp:DropDownList id="_ddlIndustry" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoNoOfEmployees" runat="server" Translate="true" Text="Employees" /></td>
				<td><asp:TextBox id="_txtNoOfEmployees" runat="server" Columns="30" /> <asp:CompareValidator id="vldNoOfEmployees" runat="server" ControlToValidate="_txtNoOfEmployees" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Translate="true" ErrorMessage="The number of employees must be a whole number." Text="*" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoAnnualRevenue" runat="server" Translate="true" Text="Annual revenue" /></td>
				<td><asp:TextBox id="_txtAnnualRevenue" runat="server" Columns="30" /> <asp:CompareValidator id="vldAnnualRevenue" runat="server" ControlToValidate="_txtAnnualRevenue" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Translate="true" ErrorMessage="The annual revenue must be a whole number." Text="*" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoOwnership" runat="server" Translate="true" Text="Ownership" /></td>
				<td><asp:DropDownList id="ddlOwnership" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoRating" runat="server" Translate="true" Text="Rating" /></td>
				<td><asp:DropDownList id="ddlRating" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoSicCode" runat="server" Translate="true" Text="SIC code" /></td>
				<td><asp:TextBox id="_txtSICCode" runat="server" Columns="30" /></td>
			</tr>
		</table>
		<p><b><asp:Label id="lblInfoAddressInformation" runat="server" Translate="true" Text="Address information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblInfoBillingStreet" runat="server" Translate="true" Text="Billing street" /></td>
				<td><asp:TextBox id="_txtBillingStreet" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoBillingCity" runat="server" Translate="true" Text="Billing city" /></td>
				<td><asp:TextBox id="_txtBillingCity" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoBillingState" runat="server" Translate="true" Text="Billing state" /></td>
				<td><asp:TextBox id="_txtBillingState" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoBillingZipCode" runat="server" Translate="true" Text="Billing postcode" /></td>
				<td><asp:TextBox id="_txtBillingPostcode" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoBillingCountry" runat="server" Translate="true" Text="Billing country" /></td>
				<td><asp:TextBox id="_txtBillingCountry" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoShippingStreet" runat="server" Translate="true" Text="Shipping street" /></td>
				<td><asp:TextBox id="_txtShippingStreet" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoShippingCity" runat="server" Translate="true" Text="Shipping city" /></td>
				<td><asp:TextBox id="_txtShippingCity" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoShippingState" runat="server" Translate="true" Text="Shipping state" /></td>
				<td><asp:TextBox id="_txtShippingState" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoShippingZipCode" runat="server" Translate="true" Text="Shipping postcode" /></td>
				<td><asp:TextBox id="_txtShippingPostcode" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoShippingCountry" runat="server" Translate="true" Text="Shipping country" /></td>
				<td><asp:TextBox id="_txtShippingCountry" runat="server" Columns="30" /></td>
			</tr>
		</table>
		<p><b><asp:Label id="lblInfoDescriptionInformation" runat="server" Translate="true" Text="Description information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblInfoDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><asp:TextBox id="_txtDescription" runat="server" TextMode="MultiLine" Rows="5" Columns="60" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
