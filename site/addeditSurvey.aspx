<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditSurvey" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Survey</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="lblSurvey" runat="server" Translate="true" Text="Survey" />: <asp:Label id="_lblSurveyName" runat="server" /></h2>
		<crm:Error id="errControl" runat="server" />
		<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
		<asp:Button id="_btnSaveAndNew" runat="server" Translate="true" Text="Save &amp; New" CssClass="button" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<p><b><asp:Label id="lblSurveyInformation" runat="server" Translate="true" Text="Survey information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblSurveyOwner" runat="server" Translate="true" Text="Survey owner" /></td>
				<td><asp:Label id="_lblOwner" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblSurveyName" runat="server" Translate="true" Text="Survey name" /></td>
				<td><asp:TextBox id="_txtSurveyName" runat="server" Columns="60" MaxLength="150" />
					<asp:RequiredFieldValidator id="_vldSurveyName" runat="server" ControlToValidate="_txtSurveyName" Display="Dynamic" Translate="true" ErrorMessage="The survey name is required." Text="*" /></td>
			</tr>
		</table>
		<p><b><asp:Label id="lblDescriptionInformation" runat="server" Translate="true" Text="Description information" /></b></p>
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Description" /></td>
				<td><asp:TextBox id="_txtDescription" runat="server" TextMode="MultiLine" Columns="60" Rows="8" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
