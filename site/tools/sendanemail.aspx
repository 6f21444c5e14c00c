<%@ Page Language="C#" AutoEventWireup="false" EnableEventValidation="false" ValidateRequest="false" Inherits="mivilio.CRM.Web.SendAnEmailPage" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Send an E-mail</title>
	<script type="text/javascript">
	// a new record type was chosen: the picked record and its name no longer apply
	function clearTextbox3(list, name, id, type)
	{
		if (name) name.value = '';
		if (id) id.value = '';
		if (type) type.value = list.options[list.selectedIndex].value;
	}
	function OpenSelectUsers(textBox, hidden)
	{
		var f = document.frmData;
		window.open('SelectUsers.aspx?keepAttach=1&IDCtrl=' + textBox + '&IDUsers=' + hidden + '&Users=' + encodeURIComponent(f[hidden].value),
			'SelectUsers', 'width=500,height=500,scrollbars=yes,resizable=yes');
	}
	function OpenTemplatePicker()
	{
		window.open('templatepicker.aspx?keepAttach=1', 'TemplatePicker', 'width=500,height=500,scrollbars=yes,resizable=yes');
	}
	</script>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblNewEmail" runat="server" Translate="true" Text="Send an E-mail" /></h2>
		<crm:Error id="errControl" runat="server" />
		<input type="hidden" id="_hdnTemplateID" runat="server" />
		<input type="hidden" id="_hdnoid" runat="server" />
		<input type="hidden" id="_hdnotp" runat="server" />
		<input type="hidden" id="_hdn_BO2" runat="server" />
		<input type="hidden" id="hCCUsers" runat="server" />
		<input type="hidden" id="hBCCUsers" runat="server" />
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td colspan="2"><b><asp:Label id="lblEmailInformation" runat="server" Translate="true" Text="E-mail Information" /></b></td>
			</tr>
			<tr>
				<td><asp:Label id="lblEmailFormat" runat="server" Translate="true" Text="E-mail Format" /></td>
				<td>
					<asp:DropDownList id="_ddlMailFormat" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMailFormat_SelectedIndexChanged">
						<asp:ListItem Value="html">HTML</asp:ListItem>
						<asp:ListItem Value="text">Text</asp:ListItem>
					</asp:DropDownList>
					<a href="javascript:OpenTemplatePicker()"><asp:Label id="_btnSelectTemplate" runat="server" Translate="true" Text="Select a template" /></a>
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblTo" runat="server" Translate="true" Text="To" /></td>
				<td>
					<asp:DropDownList id="ddlMailToType" runat="server" />
					<asp:PlaceHolder id="PHBOPickerContact" runat="server" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="_lblEmail" runat="server" Translate="true" Text="Related to" /></td>
				<td>
					<asp:DropDownList id="_ddlBOs2" runat="server" />
					<asp:PlaceHolder id="PHBOPickerAccount" runat="server" />
				</td>
			</tr>
			<tr>
				<td><asp:HyperLink id="_hlCC" runat="server" NavigateUrl="javascript:OpenSelectUsers('_txtCC','hCCUsers')" Translate="true" Text="CC" /></td>
				<td><asp:TextBox id="_txtCC" runat="server" Columns="60" /></td>
			</tr>
			<tr>
				<td><asp:HyperLink id="_hlBCC" runat="server" NavigateUrl="javascript:OpenSelectUsers('_txtBcc','hBCCUsers')" Translate="true" Text="BCC" /></td>
				<td><asp:TextBox id="_txtBcc" runat="server" Columns="60" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblSubject" runat="server" Translate="true" Text="Subject" /></td>
				<td>
					<asp:TextBox id="_txtSubject" runat="server" Columns="60" MaxLength="255" />
					<asp:RequiredFieldValidator id="_vldSubject" runat="server" ControlToValidate="_txtSubject" Display="Dynamic" Translate="true" ErrorMessage="Please enter the subject." />
				</td>
			</tr>
			<tr valign="top">
				<td><asp:Label id="lblAttachments" runat="server" Translate="true" Text="Attachments" /></td>
				<td>
					<asp:Panel id="pnlAttachments" runat="server" />
					<asp:Button id="btnAttachFiles" runat="server" Translate="true" Text="Attach Files" CssClass="button" CausesValidation="false" />
				</td>
			</tr>
			<tr valign="top">
				<td><asp:Label id="lblBody" runat="server" Translate="true" Text="Body" /></td>
				<td><rad:RadEditor id="_txtBody" runat="server" /></td>
			</tr>
			<tr>
				<td></td>
				<td>
					<asp:Button id="_btnSend" runat="server" Translate="true" Text="Send" CssClass="button" />
					<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
				</td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
