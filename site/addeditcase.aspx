<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditCasePage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Case</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblCase" runat="server" Translate="true" Text="Case" />: <asp:Label id="_lblCaseName" runat="server" /></h2>
		<crm:Error id="errControl" runat="server" />
		<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
		<asp:Button id="_btnSaveAndNew" runat="server" Translate="true" Text="Save &amp; New" CssClass="button" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<p><b><asp:Label id="_lblInfoCaseInformation" runat="server" Translate="true" Text="Case information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblCaseOwner" runat="server" Translate="true" Text="Case owner" /></td>
				<td><asp:Label id="_lblOwner" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblContactName" runat="server" Translate="true" Text="Contact name" /></td>
				<td><asp:TextBox id="_txtContact" runat="server" Columns="30" /><input type="hidden" id="_hdnctcID" runat="server" />
					<a href="#" onclick="window.open('tools/bopicker.aspx?bot=Contact&amp;idCtrl=_hdnctcID&amp;nameCtrl=_txtContact','boPickerWindow','width=450,height=330');return false;">...</a></td>
			</tr>
			<tr>
				<td><asp:Label id="lblType" runat="server" Translate="true" Text="Type" /></td>
				<td><asp:DropDownList id="_ddlCaseTypes" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblStatus" runat="server" Translate="true" Text="Status" /></td>
				<td><asp:DropDownList id="_ddlCaseStatuses" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblPriority" runat="server" Translate="true" Text="Priority" /></td>
				<td><asp:DropDownList id="_ddlPriority" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblCaseOrigin" runat="server" Translate="true" Text="Case origin" /></td>
				<td><asp:DropDownList id="_ddlCaseOrigin" runat="server" /></td>
			</tr>
		</table>
		<p><b><asp:Label id="lblAdditionalInformation" runat="server" Translate="true" Text="Additional information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblProduct" runat="server" Translate="true" Text="Product" /></td>
				<td><asp:DropDownList id="_ddlProduct" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblVersion" runat="server" Translate="true" Text="Product version" /></td>
				<td><asp:TextBox id="_txtProductVersion" runat="server" Columns="30" MaxLength="50" /></td>
			</tr>
		</table>
		<p><b><asp:Label id="lblDescriptionInformation" runat="server" Translate="true" Text="Description information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblSubject" runat="server" Translate="true" Text="Subject" /></td>
				<td><asp:TextBox id="_txtSubject" runat="server" Columns="60" MaxLength="150" />
					<asp:RequiredFieldValidator id="_vldSubject" runat="server" ControlToValidate="_txtSubject" Display="Dynamic" Translate="true" ErrorMessage="The subject is required." Text="*" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><asp:TextBox id="_txtDescription" runat="server" TextMode="MultiLine" Columns="60" Rows="5" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblResolution" runat="server" Translate="true" Text="Resolution" /></td>
				<td><asp:TextBox id="_txtResolution" runat="server" TextMode="MultiLine" Columns="60" Rows="5" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
