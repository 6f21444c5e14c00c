<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditNotePage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Note</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lbNote" runat="server" Translate="true" Text="Note" />: <asp:Label id="_lblNoteName" runat="server" /></h2>
		<crm:Error id="_errControl" runat="server" />
		<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<p><b><asp:Label id="_lblNoteInformation" runat="server" Translate="true" Text="Note information" /></b></p>
		<input type="hidden" id="_hdnboID" runat="server" /><input type="hidden" id="_hdnboT" runat="server" />
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblSubject" runat="server" Translate="true" Text="Subject" /></td>
				<td><rad:RadTextBox id="_txtSubject" runat="server" Columns="60" MaxLength="150" />
					<asp:RequiredFieldValidator id="_vldSubject" runat="server" ControlToValidate="_txtSubject" Display="Dynamic" Translate="true" ErrorMessage="The subject is required." Text="*" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><rad:RadTextBox id="_txtDescription" runat="server" TextMode="MultiLine" Columns="60" Rows="8" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
