<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.LogActivityPage" %>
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
	<title>mivilio CRM - Log an Activity</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblLogActivity" runat="server" Translate="true" Text="Log an Activity" /></h2>
		<crm:Error id="errControl" runat="server" />
		<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<p><b><asp:Label id="lblActivityInformation" runat="server" Translate="true" Text="Activity information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblSubject" runat="server" Translate="true" Text="Subject" /></td>
				<td><rad:RadTextBox id="_txtSubject" runat="server" Columns="40" MaxLength="150" />
					<asp:RequiredFieldValidator id="_vldSubject" runat="server" ControlToValidate="_txtSubject" Display="Dynamic" Translate="true" ErrorMessage="The subject is required." Text="*" /></td>
				<td><asp:Label id="lblDueDate" runat="server" Translate="true" Text="Date" /></td>
				<td><uc:DatePicker id="_dataPicker" runat="server" /></td>
			</tr>
			<tr>
				<td><rad:RadComboBox id="_ddlBOs1" runat="server" AutoPostBack="true" /></td>
				<td><asp:Panel id="_plBOPicker1" runat="server"><uc:BOPicker id="_boPicker1" runat="server" /></asp:Panel></td>
				<td><rad:RadComboBox id="_ddlBOs2" runat="server" AutoPostBack="true" /></td>
				<td><asp:Panel id="_plBOPicker2" runat="server"><uc:BOPicker id="_boPicker2" runat="server" /></asp:Panel></td>
			</tr>
		</table>
		<p><b><asp:Label id="lblDescriptionInformation" runat="server" Translate="true" Text="Description information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblComments" runat="server" Translate="true" Text="Comments" /></td>
				<td><rad:RadTextBox id="_txtDescription" runat="server" TextMode="MultiLine" Columns="60" Rows="5" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
