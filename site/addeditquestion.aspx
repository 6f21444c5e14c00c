<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditQuestion" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Question</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="lblQuestion" runat="server" Translate="true" Text="Question" />: <asp:Label id="_lblQuestionName" runat="server" /></h2>
		<crm:Error id="errControl" runat="server" />
		<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<p><b><asp:Label id="lblQuestionInformation" runat="server" Translate="true" Text="Question information" /></b></p>
		<input type="hidden" id="_hdnboID" runat="server" /><input type="hidden" id="_hdnboT" runat="server" />
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="lblQuestionOwner" runat="server" Translate="true" Text="Question owner" /></td>
				<td><asp:Label id="_lblOwner" runat="server" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblSurveyName" runat="server" Translate="true" Text="Survey" /></td>
				<td><asp:TextBox id="_txtSurveyName" runat="server" Columns="60" ReadOnly="true" />
					<asp:RequiredFieldValidator id="vldSurveyName" runat="server" ControlToValidate="_txtSurveyName" Display="Dynamic" Translate="true" ErrorMessage="The survey is required." Text="*" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblSubject" runat="server" Translate="true" Text="Question" /></td>
				<td><asp:TextBox id="_txtSubject" runat="server" Columns="60" MaxLength="150" />
					<asp:RequiredFieldValidator id="vldSubject" runat="server" ControlToValidate="_txtSubject" Display="Dynamic" Translate="true" ErrorMessage="The question is required." Text="*" /></td>
			</tr>
			<tr>
				<td><asp:Label id="lblType" runat="server" Translate="true" Text="Type" /></td>
				<td><asp:DropDownList id="_ddlQuestionTypes" runat="server">
					<asp:ListItem Value="0" Text="Yes / No" />
					<asp:ListItem Value="1" Text="Text" />
					<asp:ListItem Value="2" Text="Multi-line text" />
					<asp:ListItem Value="3" Text="Single choice" />
					<asp:ListItem Value="4" Text="Multiple choice" />
				</asp:DropDownList></td>
			</tr>
			<tr>
				<td><asp:Label id="lblDescription" runat="server" Translate="true" Text="Answers" /></td>
				<td><asp:TextBox id="_txtDescription" runat="server" TextMode="MultiLine" Columns="60" Rows="8" /></td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
