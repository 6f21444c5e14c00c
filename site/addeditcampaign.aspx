<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditCampaignPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="DatePicker" Src="~/controls/datepicker.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Campaign</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblCampaign" runat="server" Translate="true" Text="Campaign" />: <asp:Label id="_lblCampaignName" runat="server" /></h2>
		<crm:Error id="errControl" runat="server" />
		<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
		<asp:Button id="_btnSaveAndNew" runat="server" Translate="true" Text="Save &amp; New" CssClass="button" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<p><b><asp:Label id="lblInfoCampaignInformation" runat="server" Translate="true" Text="Campaign information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblInfoCampaignOwner" runat="server" Translate="true" Text="Campaign owner" /></td>
				<td><asp:Label id="_lblOwner" runat="server" /></td>
				<td><asp:Label id="lblInfoStartDate" runat="server" Translate="true" Text="Start date" /></td>
				<td><uc:DatePicker id="_startDate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoCampaignName" runat="server" Translate="true" Text="Campaign name" /></td>
				<td><asp:TextBox id="_txtName" runat="server" Columns="30" MaxLength="150" />
					<asp:RequiredFieldValidator id="_vldCampaignName" runat="server" ControlToValidate="_txtName" Display="Dynamic" Translate="true" ErrorMessage="The campaign name is required." Text="*" /></td>
				<td><asp:Label id="lblInfoEndDate" runat="server" Translate="true" Text="End date" /></td>
				<td><uc:DatePicker id="_endDate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoType" runat="server" Translate="true" Text="Type" /></td>
				<td><asp:DropDownList id="_ddlCampaignType" runat="server" /></td>
				<td><asp:Label id="lblInfoIsActive" runat="server" Translate="true" Text="Active" /></td>
				<td><asp:CheckBox id="_chkIsActive" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoStatus" runat="server" Translate="true" Text="Status" /></td>
				<td><asp:DropDownList id="_ddlCampaignStatus" runat="server" /></td>
				<td></td>
				<td></td>
			</tr>
		</table>
		<p><b><asp:Label id="lblInfoMoneyInformation" runat="server" Translate="true" Text="Budget information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblInfoBudget" runat="server" Translate="true" Text="Budget" /></td>
				<td><asp:TextBox id="_txtBudget" runat="server" Columns="15" />
					<asp:CompareValidator id="vldBudget" runat="server" ControlToValidate="_txtBudget" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Translate="true" ErrorMessage="The budget must be a whole number." Text="*" /></td>
				<td><asp:Label id="lblInfoExpectedCost" runat="server" Translate="true" Text="Expected cost" /></td>
				<td><asp:TextBox id="_txtExpectedCost" runat="server" Columns="15" />
					<asp:CompareValidator id="vldExpectedCost" runat="server" ControlToValidate="_txtExpectedCost" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Translate="true" ErrorMessage="The expected cost must be a whole number." Text="*" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoExpectedRevenue" runat="server" Translate="true" Text="Expected revenue" /></td>
				<td><asp:TextBox id="_txtExpectedRevenue" runat="server" Columns="15" />
					<asp:CompareValidator id="vldExpectedRevenue" runat="server" ControlToValidate="_txtExpectedRevenue" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Translate="true" ErrorMessage="The expected revenue must be a whole number." Text="*" /></td>
				<td><asp:Label id="lblInfoActualCost" runat="server" Translate="true" Text="Actual cost" /></td>
				<td><asp:TextBox id="_txtActualCost" runat="server" Columns="15" />
					<asp:CompareValidator id="vldActualCost" runat="server" ControlToValidate="_txtActualCost" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Translate="true" ErrorMessage="The actual cost must be a whole number." Text="*" /></td>
			</tr>
		</table>
		<p><b><asp:Label id="lblInfoDescriptionInformation" runat="server" Translate="true" Text="Description information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblInfoObjectives" runat="server" Translate="true" Text="Objectives" /></td>
				<td><asp:TextBox id="_txtObjectives" runat="server" TextMode="MultiLine" Columns="60" Rows="4" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblInfoDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><asp:TextBox id="_txtDescription" runat="server" TextMode="MultiLine" Columns="60" Rows="4" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
