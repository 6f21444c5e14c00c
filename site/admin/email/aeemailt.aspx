<%@ Page Language="C#" AutoEventWireup="false" EnableEventValidation="false" ValidateRequest="false" Inherits="mivilio.CRM.Web.UI.AddEditEmailTemplatePage" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Edit E-mail Template</title>
	<script type="text/javascript">
	// fills the property list with the properties of the chosen record type (arrays botypes, properties: written by the page)
	function SetProperties()
	{
		var f = document.frmData;
		var type = f._ddlBOType.options[f._ddlBOType.selectedIndex].value;
		var list = f._ddlBOProperty;
		list.options.length = 0;
		f._txtValue.value = '';
		for (var i = 0; i < botypes.length; i++)
			if (botypes[i] == type)
				for (var j = 0; j < properties[i].length; j++)
					list.options[list.options.length] = new Option(properties[i][j][1], properties[i][j][0]);
	}
	// shows the placeholder of the chosen property
	function SetVariableName()
	{
		var f = document.frmData;
		f._txtValue.value = f._ddlBOProperty.options[f._ddlBOProperty.selectedIndex].value;
	}
	// inserts the placeholder into the body at the cursor
	function InsertValue()
	{
		var f = document.frmData;
		var body = f._txtBody;
		var value = f._txtValue.value;
		if (typeof(body.selectionStart) == 'number')
			body.value = body.value.substring(0, body.selectionStart) + value + body.value.substring(body.selectionEnd);
		else
			body.value += value;
	}
	</script>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblEmailTemplate" runat="server" Translate="true" Text="E-mail Template" /></h2>
		<crm:Error id="errControl" runat="server" />
		<input type="hidden" id="_hdn_ddlEmailFormat" runat="server" />
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td colspan="2"><b><asp:Label id="lblEditEmailTemplate" runat="server" Translate="true" Text="Template Information" /></b></td>
			</tr>
			<tr>
				<td><asp:Label id="lblEmailTemplateName" runat="server" Translate="true" Text="Template Name" /></td>
				<td>
					<rad:RadTextBox id="_txtTemplateName" runat="server" MaxLength="150" Columns="40" />
					<asp:RequiredFieldValidator id="_vldTemplateName" runat="server" ControlToValidate="_txtTemplateName" Display="Dynamic" Translate="true" ErrorMessage="Please enter the template name." />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblEmailFormat" runat="server" Translate="true" Text="E-mail Format" /></td>
				<td><rad:RadComboBox id="_ddlEmailFormat" runat="server" AutoPostBack="true" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><rad:RadTextBox id="_txtDescription" runat="server" TextMode="MultiLine" Rows="3" Columns="40" /></td>
			</tr>
			<tr>
				<td><asp:Label id="_lblVisibility" runat="server" Translate="true" Text="Available to" /></td>
				<td>
					<asp:RadioButton id="_rdbMeOnly" runat="server" GroupName="Visibility" Checked="true" Translate="true" Text="Me only" />
					<asp:RadioButton id="_rdbAllUsers" runat="server" GroupName="Visibility" Translate="true" Text="All users" />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblInsertVariable" runat="server" Translate="true" Text="Insert a value" /></td>
				<td>
					<asp:DropDownList id="_ddlBOType" runat="server" />
					<asp:DropDownList id="_ddlBOProperty" runat="server" />
					<asp:TextBox id="_txtValue" runat="server" Columns="25" />
					<button id="_btnInsertValue" runat="server" type="button" onclick="InsertValue();">Insert</button>
				</td>
			</tr>
			<tr>
				<td><asp:Label id="lblSubject" runat="server" Translate="true" Text="Subject" /></td>
				<td>
					<rad:RadTextBox id="_txtSubject" runat="server" MaxLength="255" Columns="60" />
					<asp:RequiredFieldValidator id="_vldSubject" runat="server" ControlToValidate="_txtSubject" Display="Dynamic" Translate="true" ErrorMessage="Please enter the subject." />
				</td>
			</tr>
			<tr valign="top">
				<td><asp:Label id="lblBody" runat="server" Translate="true" Text="Body" /></td>
				<td><rad:RadEditor id="_txtBody" runat="server" /></td>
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
