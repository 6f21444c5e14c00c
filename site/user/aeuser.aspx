<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UI.AddEditUserPage" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - User</title>
	<script type="text/javascript">
		function cancelForm() {
			if (typeof(Page_Validators) != "undefined")
				for (var i = 0; i < Page_Validators.length; i++) Page_Validators[i].enabled = false;
		}
	</script>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblUser" runat="server" Translate="true" Text="User" /></h2>
		<crm:Error id="_errControl" runat="server" />
		<h3><asp:Label id="lblUserInformation" runat="server" Translate="true" Text="User Information" /></h3>
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="lblFirstName" runat="server" Translate="true" Text="First name" /></td>
				<td>
					<asp:TextBox id="_txtFirstName" runat="server" Columns="30" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblLastName" runat="server" Translate="true" Text="Last name" /></td>
				<td>
					<asp:TextBox id="_txtLastName" runat="server" Columns="30" />
					<asp:RequiredFieldValidator id="_vldLastName" runat="server" ControlToValidate="_txtLastName" Display="Dynamic" Translate="true" ErrorMessage="Please enter the last name." Text="*" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblUsername" runat="server" Translate="true" Text="User name" /></td>
				<td>
					<asp:TextBox id="_txtUsername" runat="server" Columns="30" />
					<asp:RequiredFieldValidator id="_vldUsername" runat="server" ControlToValidate="_txtUsername" Display="Dynamic" Translate="true" ErrorMessage="Please enter the user name." Text="*" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblEmail" runat="server" Translate="true" Text="E-mail" /></td>
				<td>
					<asp:TextBox id="_txtEmail" runat="server" Columns="30" />
					<asp:RequiredFieldValidator id="_vldEmail" runat="server" ControlToValidate="_txtEmail" Display="Dynamic" Translate="true" ErrorMessage="Please enter the e-mail address." Text="*" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblRole" runat="server" Translate="true" Text="Role" /></td>
				<td>
					<asp:DropDownList id="_ddlRole" runat="server" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblIsActive" runat="server" Translate="true" Text="Active" /></td>
				<td>
					<asp:CheckBox id="_chkIsActive" runat="server" Checked="true" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblTitle" runat="server" Translate="true" Text="Title" /></td>
				<td>
					<asp:TextBox id="_txtTitle" runat="server" Columns="30" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblCompany" runat="server" Translate="true" Text="Company" /></td>
				<td>
					<asp:TextBox id="_txtCompany" runat="server" Columns="30" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblDepartment" runat="server" Translate="true" Text="Department" /></td>
				<td>
					<asp:TextBox id="_txtDepartment" runat="server" Columns="30" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblBirthdate" runat="server" Translate="true" Text="Birthdate" /></td>
				<td>
					<rad:RadDatePicker id="_birthdate" runat="server" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblEmployeeNumber" runat="server" Translate="true" Text="Employee number" /></td>
				<td>
					<asp:TextBox id="_txtEmployeeNumber" runat="server" Columns="30" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblPhone" runat="server" Translate="true" Text="Phone" /></td>
				<td>
					<asp:TextBox id="_txtPhone" runat="server" Columns="30" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblMobile" runat="server" Translate="true" Text="Mobile" /></td>
				<td>
					<asp:TextBox id="_txtMobile" runat="server" Columns="30" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblFax" runat="server" Translate="true" Text="Fax" /></td>
				<td>
					<asp:TextBox id="_txtFax" runat="server" Columns="30" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblStreet" runat="server" Translate="true" Text="Street" /></td>
				<td>
					<asp:TextBox id="_txtStreet" runat="server" Columns="30" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblCity" runat="server" Translate="true" Text="City" /></td>
				<td>
					<asp:TextBox id="_txtCity" runat="server" Columns="30" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblState" runat="server" Translate="true" Text="State" /></td>
				<td>
					<asp:TextBox id="_txtState" runat="server" Columns="30" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblZip" runat="server" Translate="true" Text="Postcode" /></td>
				<td>
					<asp:TextBox id="_txtPostcode" runat="server" Columns="30" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblCountry" runat="server" Translate="true" Text="Country" /></td>
				<td>
					<asp:TextBox id="_txtCountry" runat="server" Columns="30" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblSMTPServer" runat="server" Translate="true" Text="SMTP server" /></td>
				<td>
					<asp:TextBox id="_txtSMTPServer" runat="server" Columns="30" />
					<asp:CustomValidator id="_vldSMTPServer" runat="server" Display="Dynamic" Translate="true" ErrorMessage="Please enter the SMTP server for SMTP authentication." Text="*" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblSMTPPort" runat="server" Translate="true" Text="SMTP port" /></td>
				<td>
					<asp:TextBox id="_txtSMTPPort" runat="server" Columns="30" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblUseSMTPAuthentication" runat="server" Translate="true" Text="Use SMTP authentication" /></td>
				<td>
					<asp:CheckBox id="_chkUseSMTPAuthentication" runat="server" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblSMTPUser" runat="server" Translate="true" Text="SMTP user" /></td>
				<td>
					<asp:TextBox id="_txtSMTPUser" runat="server" Columns="30" />
					<asp:CustomValidator id="_vldSMTPUsername" runat="server" Display="Dynamic" Translate="true" ErrorMessage="Please enter the SMTP user for SMTP authentication." Text="*" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblSMTPPassword" runat="server" Translate="true" Text="SMTP password" /></td>
				<td>
					<asp:TextBox id="_txtSMTPPassword" runat="server" Columns="30" TextMode="Password" />
					<asp:Label id="_lblSMTPPassword" runat="server" Text="********" Visible="false" />
					<asp:LinkButton id="_lbtEdit" runat="server" Translate="true" Text="Change" CausesValidation="false" Visible="false" />
					<asp:LinkButton id="_lbtCancel" runat="server" Translate="true" Text="Keep" CausesValidation="false" Visible="false" />
				</td>
			</tr>
			<tr>
				<td></td>
				<td><asp:CheckBox id="_chkGeneratePassword" runat="server" Translate="true" Text="Generate a password and send it by e-mail" /></td>
			</tr>
			<tr>
				<td></td>
				<td>
					<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
					<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
				</td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
