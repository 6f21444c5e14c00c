<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditTaskPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="DatePicker" Src="~/controls/datepicker.ascx" %>
<%@ Register TagPrefix="uc" TagName="BOPicker" Src="~/controls/bopicker.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Task</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="lblTask" runat="server" Translate="true" Text="Task" />: <asp:Label id="_lblTaskName" runat="server" /></h2>
		<crm:Error id="errError" runat="server" />
		<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
		<asp:Button id="_btnSaveAndNewTask" runat="server" Translate="true" Text="Save &amp; New Task" CssClass="button" />
		<asp:Button id="_btnSaveAndNewEvent" runat="server" Translate="true" Text="Save &amp; New Event" CssClass="button" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<p><b><asp:Label id="lblTaskInformation" runat="server" Translate="true" Text="Task information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblAssignedTo" runat="server" Translate="true" Text="Assigned to" /></td>
				<td><asp:TextBox id="_txtAssignedTo" runat="server" Columns="30" /><input type="hidden" id="_hdnusrID" runat="server" />
					<a id="aSelectUser" runat="server" href="javascript:void(window.open('SelectUser.aspx?IDCtrl=_txtAssignedTo&amp;IDHidden=_hdnusrID','selectUser','width=450,height=400'))">...</a>
					<asp:RequiredFieldValidator id="_vldAssignedTo" runat="server" ControlToValidate="_txtAssignedTo" Display="Dynamic" Translate="true" ErrorMessage="The assigned user is required." Text="*" /></td>
				<td><asp:Label id="lblStatus" runat="server" Translate="true" Text="Status" /></td>
				<td><rad:RadComboBox id="_ddlStatus" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblSubject" runat="server" Translate="true" Text="Subject" /></td>
				<td><rad:RadTextBox id="_txtSubject" runat="server" Columns="40" MaxLength="150" />
					<asp:RequiredFieldValidator id="_vldSubject" runat="server" ControlToValidate="_txtSubject" Display="Dynamic" Translate="true" ErrorMessage="The subject is required." Text="*" /></td>
				<td><asp:Label id="lblPriority" runat="server" Translate="true" Text="Priority" /></td>
				<td><rad:RadComboBox id="_ddlPriority" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDueDate" runat="server" Translate="true" Text="Due date" /></td>
				<td><uc:DatePicker id="_datePicker" runat="server" /></td>
				<td><asp:Label id="lblType" runat="server" Translate="true" Text="Type" /></td>
				<td><rad:RadComboBox id="_ddlType" runat="server" /></td>
			</tr>
			<tr>
				<td><rad:RadComboBox id="_ddlBOs1" runat="server" AutoPostBack="true" /></td>
				<td><asp:Panel id="_plBOPicker1" runat="server"><uc:BOPicker id="_boPicker1" runat="server" /></asp:Panel></td>
				<td><rad:RadComboBox id="_ddlBOs2" runat="server" AutoPostBack="true" /></td>
				<td><asp:Panel id="_plBOPicker2" runat="server"><uc:BOPicker id="_boPicker2" runat="server" /></asp:Panel></td>
			</tr>
		</table>
		<table cellspacing="0" cellpadding="4" width="100%">
			<asp:PlaceHolder id="plhAditionalInformation" runat="server" />
		</table>
		<p><b><asp:Label id="lblDescriptionInformation" runat="server" Translate="true" Text="Description information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><rad:RadTextBox id="_txtDescription" runat="server" TextMode="MultiLine" Columns="60" Rows="5" /></td>
			</tr>
			<tr>
				<td></td>
				<td><input type="checkbox" id="ckEmail" runat="server" /> <asp:Label id="lblSendNotificationEmail" runat="server" Translate="true" Text="Send notification e-mail" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
