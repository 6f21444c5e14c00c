<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditContactPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="DatePicker" Src="~/controls/datepicker.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Contact</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblContact" runat="server" Translate="true" Text="Contact" />: <asp:Label id="_lblContactName" runat="server" /></h2>
		<crm:Error id="errControl" runat="server" />
		<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
		<asp:Button id="_btnSaveAndNew" runat="server" Translate="true" Text="Save &amp; New" CssClass="button" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<p><b><asp:Label id="_lblContactInformation" runat="server" Translate="true" Text="Contact information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblContactOwner" runat="server" Translate="true" Text="Contact owner" /></td>
				<td><asp:Label id="_lblOwner" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblFirstName" runat="server" Translate="true" Text="First name" /></td>
				<td><asp:DropDownList id="_ddlSalutation" runat="server" /> <asp:TextBox id="_txtFirstName" runat="server" Columns="30" MaxLength="100" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblLastName" runat="server" Translate="true" Text="Last name" /></td>
				<td><asp:TextBox id="_txtLastName" runat="server" Columns="30" MaxLength="100" />
					<asp:RequiredFieldValidator id="_vldLastName" runat="server" ControlToValidate="_txtLastName" Display="Dynamic" Translate="true" ErrorMessage="The last name is required." Text="*" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblAccount" runat="server" Translate="true" Text="Account" /></td>
				<td><asp:TextBox id="_txtAccount" runat="server" Columns="30" /><input type="hidden" id="_hdnaccID" runat="server" />
					<a href="tools/bopicker.aspx?bot=Account&amp;idCtrl=_hdnaccID&amp;nameCtrl=_txtAccount" target="boPickerWindow" onclick="window.open(this.href,'boPickerWindow','width=640,height=480,scrollbars=yes');return false;">...</a></td>
			</tr>
			<tr>
				<td><asp:Label id="lblTitle" runat="server" Translate="true" Text="Title" /></td>
				<td><asp:TextBox id="_txtTitle" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDepartment" runat="server" Translate="true" Text="Department" /></td>
				<td><asp:TextBox id="_txtDepartment" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblBirthdate" runat="server" Translate="true" Text="Birthdate" /></td>
				<td><uc:DatePicker id="_Birthdate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblReportsTo" runat="server" Translate="true" Text="Reports to" /></td>
				<td><asp:TextBox id="_txtReportsTo" runat="server" Columns="30" /><input type="hidden" id="_hdnreptoID" runat="server" />
					<a href="tools/bopicker.aspx?bot=Contact&amp;idCtrl=_hdnreptoID&amp;nameCtrl=_txtReportsTo" target="boPickerWindow" onclick="window.open(this.href,'boPickerWindow','width=640,height=480,scrollbars=yes');return false;">...</a></td>
			</tr>
			<tr>
				<td><asp:Label id="lblLeadSource" runat="server" Translate="true" Text="Lead source" /></td>
				<td><asp:DropDownList id="ddlLeadSource" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblPhone" runat="server" Translate="true" Text="Phone" /></td>
				<td><asp:TextBox id="_txtPhone" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblHomePhone" runat="server" Translate="true" Text="Home phone" /></td>
				<td><asp:TextBox id="_txtHomePhone" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblMobile" runat="server" Translate="true" Text="Mobile" /></td>
				<td><asp:TextBox id="_txtMobile" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblFax" runat="server" Translate="true" Text="Fax" /></td>
				<td><asp:TextBox id="_txtFax" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblEmail" runat="server" Translate="true" Text="E-mail" /></td>
				<td><asp:TextBox id="_txtEmail" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblAssistant" runat="server" Translate="true" Text="Assistant" /></td>
				<td><asp:TextBox id="_txtAssistant" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblAsstPhone" runat="server" Translate="true" Text="Assistant phone" /></td>
				<td><asp:TextBox id="_txtAssistantPhone" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblEmailOptOut" runat="server" Translate="true" Text="E-mail opt out" /></td>
				<td><asp:CheckBox id="_chkEmailOptOut" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDoNotCall" runat="server" Translate="true" Text="Do not call" /></td>
				<td><asp:CheckBox id="_chkPhoneCallOptOut" runat="server" /></td>
			</tr>
		</table>
		<p><b><asp:Label id="lblAddressInformation" runat="server" Translate="true" Text="Address information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblMailingStreet" runat="server" Translate="true" Text="Mailing street" /></td>
				<td><asp:TextBox id="_txtMailingStreet" runat="server" Columns="30" MaxLength="200" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblMailingCity" runat="server" Translate="true" Text="Mailing city" /></td>
				<td><asp:TextBox id="_txtMailingCity" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblMailingState" runat="server" Translate="true" Text="Mailing state" /></td>
				<td><asp:TextBox id="_txtMailingState" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblMailingPostcode" runat="server" Translate="true" Text="Mailing postcode" /></td>
				<td><asp:TextBox id="_txtMailingPostcode" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblMailingCountry" runat="server" Translate="true" Text="Mailing country" /></td>
				<td><asp:TextBox id="_txtMailingCountry" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblOtherStreet" runat="server" Translate="true" Text="Other street" /></td>
				<td><asp:TextBox id="_txtOtherStreet" runat="server" Columns="30" MaxLength="200" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblOtherCity" runat="server" Translate="true" Text="Other city" /></td>
				<td><asp:TextBox id="_txtOtherCity" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblOtherState" runat="server" Translate="true" Text="Other state" /></td>
				<td><asp:TextBox id="_txtOtherState" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblOtherPostcode" runat="server" Translate="true" Text="Other postcode" /></td>
				<td><asp:TextBox id="_txtOtherPostcode" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblOtherCountry" runat="server" Translate="true" Text="Other country" /></td>
				<td><asp:TextBox id="_txtOtherCountry" runat="server" Columns="30" /></td>
			</tr>
		</table>
		<p><b><asp:Label id="lblDescriptionInformation" runat="server" Translate="true" Text="Description information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><asp:TextBox id="_txtDescription" runat="server" TextMode="MultiLine" Rows="5" Columns="60" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
