<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditLeadPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Lead</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblLead" runat="server" Translate="true" Text="Lead" />: <asp:Label id="_lblLeadName" runat="server" /></h2>
		<crm:Error id="errControl" runat="server" />
		<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
		<asp:Button id="_btnSaveAndNew" runat="server" Translate="true" Text="Save &amp; New" CssClass="button" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<p><b><asp:Label id="lblLeadInformation" runat="server" Translate="true" Text="Lead information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblLeadOwner" runat="server" Translate="true" Text="Lead owner" /></td>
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
				<td><asp:Label id="lblCompany" runat="server" Translate="true" Text="Company" /></td>
				<td><asp:TextBox id="_txtCompanyName" runat="server" Columns="30" MaxLength="150" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblTitle" runat="server" Translate="true" Text="Title" /></td>
				<td><asp:TextBox id="_txtTitle" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblLeadStatus" runat="server" Translate="true" Text="Lead status" /></td>
				<td><asp:DropDownList id="_ddlLeadStatuses" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblLeadSource" runat="server" Translate="true" Text="Lead source" /></td>
				<td><asp:DropDownList id="_ddlLeadSources" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblIndustry" runat="server" Translate="true" Text="Industry" /></td>
				<td><asp:DropDownList id="_ddlIndustries" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblRating" runat="server" Translate="true" Text="Rating" /></td>
				<td><asp:DropDownList id="_ddlRating" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="Hot" Text="Hot" /><asp:ListItem Value="Warm" Text="Warm" /><asp:ListItem Value="Cold" Text="Cold" /></asp:DropDownList></td>
			</tr>
			<tr>
				<td><asp:Label id="lblNoOfEmployees" runat="server" Translate="true" Text="Employees" /></td>
				<td><asp:TextBox id="_txtNoOfEmployees" runat="server" Columns="30" /> <asp:CompareValidator id="vldNoOfEmployees" runat="server" ControlToValidate="_txtNoOfEmployees" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Translate="true" ErrorMessage="The number of employees must be a whole number." Text="*" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblAnnualRevenue" runat="server" Translate="true" Text="Annual revenue" /></td>
				<td><asp:TextBox id="_txtAnnualRevenue" runat="server" Columns="30" /> <asp:CompareValidator id="vldAnnualRevenue" runat="server" ControlToValidate="_txtAnnualRevenue" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Translate="true" ErrorMessage="The annual revenue must be a whole number." Text="*" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblPhone" runat="server" Translate="true" Text="Phone" /></td>
				<td><asp:TextBox id="_txtPhone" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblMobile" runat="server" Translate="true" Text="Mobile" /></td>
				<td><asp:TextBox id="_txtCellphone" runat="server" Columns="30" /></td>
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
				<td><asp:Label id="lblWebsite" runat="server" Translate="true" Text="Website" /></td>
				<td><asp:TextBox id="_txtWebPage" runat="server" Columns="30" /></td>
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
				<td><asp:Label id="lblStreet" runat="server" Translate="true" Text="Street" /></td>
				<td><asp:TextBox id="_txtStreet" runat="server" Columns="30" MaxLength="200" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCity" runat="server" Translate="true" Text="City" /></td>
				<td><asp:TextBox id="_txtCity" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblState" runat="server" Translate="true" Text="State" /></td>
				<td><asp:TextBox id="_txtState" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblZip" runat="server" Translate="true" Text="Postcode" /></td>
				<td><asp:TextBox id="_txtPostcode" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCountry" runat="server" Translate="true" Text="Country" /></td>
				<td><asp:TextBox id="_txtCountry" runat="server" Columns="30" /></td>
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
