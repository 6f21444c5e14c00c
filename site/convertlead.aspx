<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.ConvertLeadPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="DatePicker" Src="~/controls/datepicker.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Convert Lead</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<script type="text/javascript">
		function NewAccountCheck() {
			var acc = document.getElementById('chkNewAccount');
			document.getElementById('pnlAccountData').style.display = acc.checked ? '' : 'none';
			var opp = document.getElementById('chkNewOpportunity');
			if (opp) { opp.disabled = !acc.checked; NewOpportunityCheck(); }
		}
		function NewOpportunityCheck() {
			var acc = document.getElementById('chkNewAccount');
			var opp = document.getElementById('chkNewOpportunity');
			var pnl = document.getElementById('pnlOpportunityData');
			if (opp && pnl) pnl.style.display = (acc.checked && opp.checked) ? '' : 'none';
		}
		</script>
		<h2><asp:Label id="_lblLead" runat="server" Translate="true" Text="Convert Lead" /></h2>
		<crm:Error id="_errControl" runat="server" />
		<asp:Panel id="pnlContactData" runat="server">
			<p><b><asp:Label id="_lblNewContact" runat="server" Translate="true" Text="New contact" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblFirstNameInfo" runat="server" Translate="true" Text="First name" /></td>
				<td><asp:TextBox id="txtFirstName" runat="server" Columns="30" MaxLength="100" />
					</td>
			</tr>
			<tr>
				<td><asp:Label id="lblLastName" runat="server" Translate="true" Text="Last name" /></td>
				<td><asp:TextBox id="txtLastName" runat="server" Columns="30" MaxLength="100" />
					<asp:RequiredFieldValidator id="vldFirstName" runat="server" ControlToValidate="txtLastName" Display="Dynamic" Translate="true" ErrorMessage="The last name is required." Text="*" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblEmailInfo" runat="server" Translate="true" Text="E-mail" /></td>
				<td><asp:TextBox id="txtEmail" runat="server" Columns="30" /></td>
			</tr>
		</table>
		</asp:Panel>
		<div id="divAccount" runat="server">
			<p><asp:CheckBox id="chkNewAccount" runat="server" Checked="true" /> <asp:Label id="lblNewAccountInfo" runat="server" Translate="true" Text="Create a new account" /></p>
			<asp:Panel id="pnlAccountData" runat="server">
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblAccountNameInfo" runat="server" Translate="true" Text="Account name" /></td>
				<td><asp:TextBox id="txtAccountName" runat="server" Columns="30" MaxLength="150" />
					<asp:RequiredFieldValidator id="vldAccountName" EnableClientScript="false" runat="server" ControlToValidate="txtAccountName" Display="Dynamic" Translate="true" ErrorMessage="The account name is required." Text="*" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblPhoneInfo" runat="server" Translate="true" Text="Phone" /></td>
				<td><asp:TextBox id="txtPhone" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblWebsite" runat="server" Translate="true" Text="Website" /></td>
				<td><asp:Label id="lblHttpHeader" runat="server" Text="http://" /><asp:TextBox id="txtWebsite" runat="server" Columns="30" /></td>
			</tr>
		</table>
			</asp:Panel>
		</div>
		<div id="divOpportunity" runat="server">
			<p><asp:CheckBox id="chkNewOpportunity" runat="server" /> <asp:Label id="lblNewOpportunity" runat="server" Translate="true" Text="Create a new opportunity for the account" /></p>
			<asp:Panel id="pnlOpportunityData" runat="server" style="display:none">
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblOpportunityNameInfo" runat="server" Translate="true" Text="Opportunity name" /></td>
				<td><asp:TextBox id="txtOpportunityName" runat="server" Columns="30" />
					<asp:RequiredFieldValidator id="vldOpportunityName" EnableClientScript="false" runat="server" ControlToValidate="txtOpportunityName" Display="Dynamic" Translate="true" ErrorMessage="The opportunity name is required." /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCloseDateInfo" runat="server" Translate="true" Text="Close date" /></td>
				<td><uc:DatePicker id="closeDate" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblAmmountInfo" runat="server" Translate="true" Text="Amount" /></td>
				<td><asp:TextBox id="txtAmmount" runat="server" Columns="30" />
					<asp:CompareValidator id="vldAmmount" EnableClientScript="false" runat="server" ControlToValidate="txtAmmount" Operator="DataTypeCheck" Type="Currency" Display="Dynamic" Translate="true" ErrorMessage="The amount must be a number." Text="*" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblStage" runat="server" Translate="true" Text="Stage" /></td>
				<td><asp:DropDownList id="ddlOpportunityStages" runat="server" /></td>
			</tr>
		</table>
			</asp:Panel>
		</div>
		<asp:Button id="btnConvert" runat="server" Translate="true" Text="Convert" CssClass="button" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
