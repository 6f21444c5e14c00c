<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditEventPage" %>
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
	<title>mivilio CRM - Event</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblEvent" runat="server" Translate="true" Text="Event" />: <asp:Label id="_lblEventName" runat="server" /></h2>
		<crm:Error id="errControl" runat="server" />
		<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
		<asp:Button id="_btnSaveNewTask" runat="server" Translate="true" Text="Save &amp; New Task" CssClass="button" />
		<asp:Button id="_btnSaveNewEvent" runat="server" Translate="true" Text="Save &amp; New Event" CssClass="button" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<p><b><asp:Label id="lblEventInformation" runat="server" Translate="true" Text="Event information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblAssignedTo" runat="server" Translate="true" Text="Assigned to" /></td>
				<td><asp:TextBox id="_txtAssignedTo" runat="server" Columns="30" /><input type="hidden" id="_hdnusrID" runat="server" />
					<a id="aSelectUser" runat="server" href="javascript:void(window.open('SelectUser.aspx?IDCtrl=_txtAssignedTo&amp;IDHidden=_hdnusrID','selectUser','width=450,height=400'))">...</a>
					<asp:RequiredFieldValidator id="_vldAssignedTo" runat="server" ControlToValidate="_txtAssignedTo" Display="Dynamic" Translate="true" ErrorMessage="The assigned user is required." Text="*" /></td>
				<td><asp:Label id="lblLocation" runat="server" Translate="true" Text="Location" /></td>
				<td><rad:RadTextBox id="_txtLocation" runat="server" Columns="30" MaxLength="150" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblSubject" runat="server" Translate="true" Text="Subject" /></td>
				<td><rad:RadTextBox id="_txtSubject" runat="server" Columns="40" MaxLength="150" />
					<asp:RequiredFieldValidator id="_vldSubject" runat="server" ControlToValidate="_txtSubject" Display="Dynamic" Translate="true" ErrorMessage="The subject is required." Text="*" /></td>
				<td><asp:Label id="lblType" runat="server" Translate="true" Text="Type" /></td>
				<td><rad:RadComboBox id="_ddlType" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDate" runat="server" Translate="true" Text="Date" /></td>
				<td><uc:DatePicker id="_datePicker" runat="server" IsRequired="true" /></td>
				<td><asp:Label id="lblTime" runat="server" Translate="true" Text="Time" /></td>
				<td><rad:RadDateInput id="_txtTimeDue" runat="server" />
					<asp:RequiredFieldValidator id="_vldTimeDue" runat="server" ControlToValidate="_txtTimeDue" Display="Dynamic" Translate="true" ErrorMessage="The time is required." Text="*" />
					<asp:Label id="_lblTimeDueFormat" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDuration" runat="server" Translate="true" Text="Duration" /></td>
				<td>
					<rad:RadComboBox id="_ddlDurationHours" runat="server">
						<Items>
						<rad:RadComboBoxItem Text="0" Value="0" />
						<rad:RadComboBoxItem Text="1" Value="1" />
						<rad:RadComboBoxItem Text="2" Value="2" />
						<rad:RadComboBoxItem Text="3" Value="3" />
						<rad:RadComboBoxItem Text="4" Value="4" />
						<rad:RadComboBoxItem Text="5" Value="5" />
						<rad:RadComboBoxItem Text="6" Value="6" />
						<rad:RadComboBoxItem Text="7" Value="7" />
						<rad:RadComboBoxItem Text="8" Value="8" />
						<rad:RadComboBoxItem Text="9" Value="9" />
						<rad:RadComboBoxItem Text="10" Value="10" />
						<rad:RadComboBoxItem Text="11" Value="11" />
						<rad:RadComboBoxItem Text="12" Value="12" />
						<rad:RadComboBoxItem Text="13" Value="13" />
						<rad:RadComboBoxItem Text="14" Value="14" />
						<rad:RadComboBoxItem Text="15" Value="15" />
						<rad:RadComboBoxItem Text="16" Value="16" />
						<rad:RadComboBoxItem Text="17" Value="17" />
						<rad:RadComboBoxItem Text="18" Value="18" />
						<rad:RadComboBoxItem Text="19" Value="19" />
						<rad:RadComboBoxItem Text="20" Value="20" />
						<rad:RadComboBoxItem Text="21" Value="21" />
						<rad:RadComboBoxItem Text="22" Value="22" />
						<rad:RadComboBoxItem Text="23" Value="23" />
						</Items>
					</rad:RadComboBox>
					<asp:Label id="lblHours" runat="server" Translate="true" Text="hours" />
					<rad:RadComboBox id="_ddlDurationMinutes" runat="server">
						<Items>
						<rad:RadComboBoxItem Text="00" Value="0" />
						<rad:RadComboBoxItem Text="15" Value="15" />
						<rad:RadComboBoxItem Text="30" Value="30" />
						<rad:RadComboBoxItem Text="45" Value="45" />
						</Items>
					</rad:RadComboBox>
					<asp:Label id="lblMinutes" runat="server" Translate="true" Text="minutes" />
				</td>
				<td><asp:Label id="lblAllDayEvent" runat="server" Translate="true" Text="All day event" /></td>
				<td><asp:CheckBox id="chkAllDayEvents" runat="server" /></td>
			</tr>
			<tr>
				<td><rad:RadComboBox id="_ddlBOs1" runat="server" AutoPostBack="true" /></td>
				<td><asp:Panel id="_plBOPicker1" runat="server"><uc:BOPicker id="_boPicker1" runat="server" /></asp:Panel></td>
				<td><asp:Label id="lblPrivate" runat="server" Translate="true" Text="Private" /></td>
				<td><asp:CheckBox id="chkIsPrivate" runat="server" /></td>
			</tr>
			<tr>
				<td><rad:RadComboBox id="_ddlBOs2" runat="server" AutoPostBack="true" /></td>
				<td><asp:Panel id="_plBOPicker2" runat="server"><uc:BOPicker id="_boPicker2" runat="server" /></asp:Panel></td>
				<td></td>
				<td></td>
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
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
