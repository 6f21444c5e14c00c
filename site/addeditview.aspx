<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.AddEditViewPage" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - View</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblView" runat="server" Translate="true" Text="View" />: <asp:Label id="_lblCreateNew" runat="server" /></h2>
		<crm:Error id="_errControl" runat="server" />
		<table cellspacing="0" cellpadding="4">
			<tr>
				<td><asp:Label id="_lblViewName" runat="server" Translate="true" Text="* View name:" /></td>
				<td>
					<rad:RadTextBox id="_txtName" runat="server" Columns="40" MaxLength="100" />
					<asp:RequiredFieldValidator id="_requiredName" runat="server" ControlToValidate="_txtName" Display="Dynamic" Text="*" Translate="true" ErrorMessage="The view name is required." />
					<asp:RegularExpressionValidator id="_vldRegexGenericName" runat="server" ControlToValidate="_txtName" Display="Dynamic" Text="*" ValidationExpression="[^&lt;&gt;]*" Translate="true" ErrorMessage="The view name may not hold &lt; or &gt;." />
				</td>
			</tr>
			<tr>
				<td><asp:Label id="_lblVisibility" runat="server" Translate="true" Text="Visibility:" /></td>
				<td>
					<asp:Label id="_lblViewUse" runat="server" Translate="true" Text="This view can be used by" />
					<asp:RadioButton id="_rdbMeOnly" runat="server" GroupName="visibility" Checked="true" Translate="true" Text="me only" />
					<asp:RadioButton id="_rdbAllUsers" runat="server" GroupName="visibility" Translate="true" Text="all users" />
				</td>
			</tr>
			<tr>
				<td valign="top"><asp:Label id="_lblDisplayColumns" runat="server" Translate="true" Text="Columns:" /></td>
				<td>
					<rad:RadComboBox id="_ddlDisplayColumn1" runat="server" />
					<rad:RadComboBox id="_ddlDisplayColumn2" runat="server" />
					<rad:RadComboBox id="_ddlDisplayColumn3" runat="server" />
					<rad:RadComboBox id="_ddlDisplayColumn4" runat="server" />
					<br />
					<rad:RadComboBox id="_ddlDisplayColumn5" runat="server" />
					<rad:RadComboBox id="_ddlDisplayColumn6" runat="server" />
					<rad:RadComboBox id="_ddlDisplayColumn7" runat="server" />
					<rad:RadComboBox id="_ddlDisplayColumn8" runat="server" />
					<asp:CustomValidator id="_DisplayColumnsRequiredValidator" runat="server" Display="Dynamic" Text="*" Translate="true" ErrorMessage="Choose at least one column." />
					<asp:CustomValidator id="_DisplayColumnsValidator" runat="server" Display="Dynamic" Text="*" Translate="true" ErrorMessage="A column is chosen twice." />
				</td>
			</tr>
			<tr>
				<td valign="top"><asp:Label id="_lblFilterConditions" runat="server" Translate="true" Text="Filters:" /></td>
				<td>
					<rad:RadComboBox id="_ddlFilterColumn1" runat="server" AutoPostBack="true" />
					<rad:RadComboBox id="_ddlOperators1" runat="server" />
					<rad:RadTextBox id="_txtValue1" runat="server" Columns="20" />
					<asp:CustomValidator id="_Filter1Validator" runat="server" Display="Dynamic" Text="*" Translate="true" ErrorMessage="The value of filter 1 does not fit its column." /><br />
					<rad:RadComboBox id="_ddlFilterColumn2" runat="server" AutoPostBack="true" />
					<rad:RadComboBox id="_ddlOperators2" runat="server" />
					<rad:RadTextBox id="_txtValue2" runat="server" Columns="20" />
					<asp:CustomValidator id="_Filter2Validator" runat="server" Display="Dynamic" Text="*" Translate="true" ErrorMessage="The value of filter 2 does not fit its column." /><br />
					<rad:RadComboBox id="_ddlFilterColumn3" runat="server" AutoPostBack="true" />
					<rad:RadComboBox id="_ddlOperators3" runat="server" />
					<rad:RadTextBox id="_txtValue3" runat="server" Columns="20" />
					<asp:CustomValidator id="_Filter3Validator" runat="server" Display="Dynamic" Text="*" Translate="true" ErrorMessage="The value of filter 3 does not fit its column." /><br />
					<rad:RadComboBox id="_ddlFilterColumn4" runat="server" AutoPostBack="true" />
					<rad:RadComboBox id="_ddlOperators4" runat="server" />
					<rad:RadTextBox id="_txtValue4" runat="server" Columns="20" />
					<asp:CustomValidator id="_Filter4Validator" runat="server" Display="Dynamic" Text="*" Translate="true" ErrorMessage="The value of filter 4 does not fit its column." /><br />
					<asp:Label id="_lblConstants" runat="server" Translate="true" Text="You can use [Today] and [This Week] as values." />
				</td>
			</tr>
			<tr>
				<td valign="top"><asp:Label id="_lblOrderBy" runat="server" Translate="true" Text="Order by:" /></td>
				<td>
					<rad:RadComboBox id="_ddlOrderByColumn1" runat="server" />
					<rad:RadComboBox id="_ddlOrderByDirection1" runat="server" />
					<asp:CustomValidator id="_OrderByDirectionValidator1" runat="server" Display="Dynamic" Text="*" /><br />
					<rad:RadComboBox id="_ddlOrderByColumn2" runat="server" />
					<rad:RadComboBox id="_ddlOrderByDirection2" runat="server" />
					<asp:CustomValidator id="_OrderByDirectionValidator2" runat="server" Display="Dynamic" Text="*" />
					<asp:CustomValidator id="_OrderBysValidator" runat="server" Display="Dynamic" Text="*" Translate="true" ErrorMessage="Order by two different columns." />
				</td>
			</tr>
		</table>
		<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
		<asp:Button id="_btnDelete" runat="server" Translate="true" Text="Delete" CssClass="button" CausesValidation="false" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
