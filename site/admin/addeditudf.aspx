<%@ Page Language="C#" AutoEventWireup="false" EnableEventValidation="false" Inherits="mivilio.CRM.Web.AddEditUDFPage" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Custom Field</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<rad:RadAjaxPanel id="ajax" runat="server">
		<h2><asp:Image id="_imgBO" runat="server" AlternateText="" />&nbsp;<asp:Label id="_lblBOType" runat="server" />&nbsp;<asp:Label id="lblUDF" runat="server" Translate="true" Text="Custom Field" /></h2>
		<crm:Error id="errControl" runat="server" />
		<rad:RadMultiPage id="UDFWizard" runat="server">
		<rad:PageView id="Start" runat="server">
			<h3><asp:Label id="lblStartTitle" runat="server" Translate="true" Text="Choose the field's data type" /></h3>
			<asp:RadioButton id="_chkText" runat="server" GroupName="UDFType" Translate="true" Text="Text" /><br />
			<asp:RadioButton id="_chkTextArea" runat="server" GroupName="UDFType" Translate="true" Text="Text area" /><br />
			<asp:RadioButton id="_chkNumber" runat="server" GroupName="UDFType" Translate="true" Text="Number" /><br />
			<asp:RadioButton id="_chkPercent" runat="server" GroupName="UDFType" Translate="true" Text="Percent" /><br />
			<asp:RadioButton id="_chkCurrency" runat="server" GroupName="UDFType" Translate="true" Text="Currency" /><br />
			<asp:RadioButton id="_chkDate" runat="server" GroupName="UDFType" Translate="true" Text="Date" /><br />
			<asp:RadioButton id="_chkCheckBox" runat="server" GroupName="UDFType" Translate="true" Text="Checkbox" /><br />
			<asp:RadioButton id="_chkPicklist" runat="server" GroupName="UDFType" Translate="true" Text="Picklist" /><br />
			<asp:RadioButton id="_chkEmail" runat="server" GroupName="UDFType" Translate="true" Text="E-mail" /><br />
			<asp:RadioButton id="_chkPhone" runat="server" GroupName="UDFType" Translate="true" Text="Phone" /><br />
			<asp:RadioButton id="_chkURL" runat="server" GroupName="UDFType" Translate="true" Text="URL" /><br />
			<asp:RadioButton id="_chkRelationship" runat="server" GroupName="UDFType" Translate="true" Text="Relationship" /><br />
			<asp:Button id="_btnStartNext" runat="server" Translate="true" Text="Next" CssClass="button" ValidationGroup="Start" />
			<asp:Button id="_btnStartCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		</rad:PageView>
		<rad:PageView id="Finish" runat="server">
			<h3><asp:Label id="lblFinishTitle" runat="server" Translate="true" Text="Save the field" /></h3>
			<table cellspacing="0" cellpadding="3">
				<tr>
					<td><asp:Label id="lblFinishLabel" runat="server" Translate="true" Text="Field label" /></td>
					<td><asp:Label id="_lblFinishLabelValue" runat="server" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblFinishDataType" runat="server" Translate="true" Text="Data type" /></td>
					<td><asp:Label id="_lblFinishDataTypeValue" runat="server" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblFinishDescription" runat="server" Translate="true" Text="Description" /></td>
					<td><asp:Label id="_lblFinishDescriptionValue" runat="server" /></td>
				</tr>
			</table>
			<asp:Button id="_btnFinishPrev" runat="server" Translate="true" Text="Previous" CssClass="button" CausesValidation="false" />
			<asp:Button id="_btnFinishSave" runat="server" Translate="true" Text="Save" CssClass="button" ValidationGroup="Finish" />
			<asp:Button id="_btnFinishCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		</rad:PageView>
		<rad:PageView id="Generic" runat="server">
			<h3><asp:Label id="lblGenericTitle" runat="server" Translate="true" Text="Field details" /></h3>
			<table cellspacing="0" cellpadding="3">
				<tr>
					<td><asp:Label id="lblGenericFieldLabel" runat="server" Translate="true" Text="Field label" /></td>
					<td><asp:TextBox id="_txtGenericFieldLabel" runat="server" Columns="40" />
						<asp:RequiredFieldValidator id="_vldRequiredGenericFieldLabel" runat="server" ControlToValidate="_txtGenericFieldLabel" ValidationGroup="Generic" Display="Dynamic" Translate="true" ErrorMessage="Please enter the field label." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblGenericFieldName" runat="server" Translate="true" Text="Field name" /></td>
					<td><asp:TextBox id="_txtGenericFieldName" runat="server" Columns="40" MaxLength="50" />
						<asp:RequiredFieldValidator id="_vldRequiredGenericFieldName" runat="server" ControlToValidate="_txtGenericFieldName" ValidationGroup="Generic" Display="Dynamic" Translate="true" ErrorMessage="Please enter the field name." Text="*" />
						<asp:RegularExpressionValidator id="_vldRegexGenericFieldName" runat="server" ControlToValidate="_txtGenericFieldName" ValidationGroup="Generic" ValidationExpression="[A-Za-z][A-Za-z0-9_]*" Display="Dynamic" Translate="true" ErrorMessage="The field name may hold letters, digits and _ and begins with a letter." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblGenericDescription" runat="server" Translate="true" Text="Description" /></td>
					<td><asp:TextBox id="_txtGenericDescription" runat="server" Columns="40" TextMode="MultiLine" Rows="3" /></td>
				</tr>
			</table>
			<asp:Button id="_btnGenericPrev" runat="server" Translate="true" Text="Previous" CssClass="button" CausesValidation="false" />
			<asp:Button id="_btnGenericNext" runat="server" Translate="true" Text="Next" CssClass="button" ValidationGroup="Generic" />
			<asp:Button id="_btnGenericCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		</rad:PageView>
		<rad:PageView id="Checkbox" runat="server">
			<h3><asp:Label id="lblCheckboxTitle" runat="server" Translate="true" Text="Checkbox details" /></h3>
			<table cellspacing="0" cellpadding="3">
				<tr>
					<td><asp:Label id="lblCheckboxFieldLabel" runat="server" Translate="true" Text="Field label" /></td>
					<td><asp:TextBox id="_txtCheckboxFieldLabel" runat="server" Columns="40" />
						<asp:RequiredFieldValidator id="_vldRequiredCheckboxFieldLabel" runat="server" ControlToValidate="_txtCheckboxFieldLabel" ValidationGroup="Checkbox" Display="Dynamic" Translate="true" ErrorMessage="Please enter the field label." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblCheckboxFieldName" runat="server" Translate="true" Text="Field name" /></td>
					<td><asp:TextBox id="_txtCheckboxFieldName" runat="server" Columns="40" MaxLength="50" />
						<asp:RequiredFieldValidator id="_vldRequiredCheckboxFieldName" runat="server" ControlToValidate="_txtCheckboxFieldName" ValidationGroup="Checkbox" Display="Dynamic" Translate="true" ErrorMessage="Please enter the field name." Text="*" />
						<asp:RegularExpressionValidator id="_vldRegexCheckboxFieldName" runat="server" ControlToValidate="_txtCheckboxFieldName" ValidationGroup="Checkbox" ValidationExpression="[A-Za-z][A-Za-z0-9_]*" Display="Dynamic" Translate="true" ErrorMessage="The field name may hold letters, digits and _ and begins with a letter." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblCheckboxDefault" runat="server" Translate="true" Text="Default value" /></td>
					<td>
						<asp:RadioButton id="_rdoCheckboxChecked" runat="server" GroupName="CheckboxDefault" Translate="true" Text="Checked" />
						<asp:RadioButton id="_rdoCheckboxUncheked" runat="server" GroupName="CheckboxDefault" Translate="true" Text="Unchecked" Checked="true" />
					</td>
				</tr>
				<tr>
					<td><asp:Label id="lblCheckboxDescription" runat="server" Translate="true" Text="Description" /></td>
					<td><asp:TextBox id="_txtCheckboxDescription" runat="server" Columns="40" TextMode="MultiLine" Rows="3" /></td>
				</tr>
			</table>
			<asp:Button id="_btnCheckboxPrev" runat="server" Translate="true" Text="Previous" CssClass="button" CausesValidation="false" />
			<asp:Button id="_btnCheckboxNext" runat="server" Translate="true" Text="Next" CssClass="button" ValidationGroup="Checkbox" />
			<asp:Button id="_btnCheckboxCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		</rad:PageView>
		<rad:PageView id="Number" runat="server">
			<h3><asp:Label id="lblNumberTitle" runat="server" Translate="true" Text="Number details" /></h3>
			<table cellspacing="0" cellpadding="3">
				<tr>
					<td><asp:Label id="lblNumberFieldLabel" runat="server" Translate="true" Text="Field label" /></td>
					<td><asp:TextBox id="_txtNumberFieldLabel" runat="server" Columns="40" />
						<asp:RequiredFieldValidator id="_vldRequiredNumberFieldLabel" runat="server" ControlToValidate="_txtNumberFieldLabel" ValidationGroup="Number" Display="Dynamic" Translate="true" ErrorMessage="Please enter the field label." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblNumberFieldName" runat="server" Translate="true" Text="Field name" /></td>
					<td><asp:TextBox id="_txtNumberFieldName" runat="server" Columns="40" MaxLength="50" />
						<asp:RequiredFieldValidator id="_vldRequiredNumberFieldName" runat="server" ControlToValidate="_txtNumberFieldName" ValidationGroup="Number" Display="Dynamic" Translate="true" ErrorMessage="Please enter the field name." Text="*" />
						<asp:RegularExpressionValidator id="_vldRegexNumberFieldName" runat="server" ControlToValidate="_txtNumberFieldName" ValidationGroup="Number" ValidationExpression="[A-Za-z][A-Za-z0-9_]*" Display="Dynamic" Translate="true" ErrorMessage="The field name may hold letters, digits and _ and begins with a letter." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblNumberLength" runat="server" Translate="true" Text="Length" /></td>
					<td><asp:TextBox id="_txtNumberLength" runat="server" Columns="5" />
						<asp:CompareValidator id="_vldCompareNumberLength" runat="server" ControlToValidate="_txtNumberLength" ValidationGroup="Number" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Translate="true" ErrorMessage="The length is a whole number." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblNumberDecimals" runat="server" Translate="true" Text="Decimal places" /></td>
					<td><asp:TextBox id="_txtNumberDecimals" runat="server" Columns="5" />
						<asp:CompareValidator id="_vldCompareNumberDecimals" runat="server" ControlToValidate="_txtNumberDecimals" ValidationGroup="Number" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Translate="true" ErrorMessage="The decimal places are a whole number." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblNumberDescription" runat="server" Translate="true" Text="Description" /></td>
					<td><asp:TextBox id="_txtNumberDescription" runat="server" Columns="40" TextMode="MultiLine" Rows="3" /></td>
				</tr>
			</table>
			<asp:Button id="_btnNumberPrev" runat="server" Translate="true" Text="Previous" CssClass="button" CausesValidation="false" />
			<asp:Button id="_btnNumberNext" runat="server" Translate="true" Text="Next" CssClass="button" ValidationGroup="Number" />
			<asp:Button id="_btnNumberCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		</rad:PageView>
		<rad:PageView id="Picklist" runat="server">
			<h3><asp:Label id="lblPicklistTitle" runat="server" Translate="true" Text="Picklist details" /></h3>
			<table cellspacing="0" cellpadding="3">
				<tr>
					<td><asp:Label id="lblPicklistFieldLabel" runat="server" Translate="true" Text="Field label" /></td>
					<td><asp:TextBox id="_txtPicklistFieldLabel" runat="server" Columns="40" />
						<asp:RequiredFieldValidator id="_vldRequiredPicklistFieldLabel" runat="server" ControlToValidate="_txtPicklistFieldLabel" ValidationGroup="Picklist" Display="Dynamic" Translate="true" ErrorMessage="Please enter the field label." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblPicklistFieldName" runat="server" Translate="true" Text="Field name" /></td>
					<td><asp:TextBox id="_txtPicklistFieldName" runat="server" Columns="40" MaxLength="50" />
						<asp:RequiredFieldValidator id="_vldRequiredPicklistFieldName" runat="server" ControlToValidate="_txtPicklistFieldName" ValidationGroup="Picklist" Display="Dynamic" Translate="true" ErrorMessage="Please enter the field name." Text="*" />
						<asp:RegularExpressionValidator id="_vldRegexPicklistFieldName" runat="server" ControlToValidate="_txtPicklistFieldName" ValidationGroup="Picklist" ValidationExpression="[A-Za-z][A-Za-z0-9_]*" Display="Dynamic" Translate="true" ErrorMessage="The field name may hold letters, digits and _ and begins with a letter." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblPicklistValues" runat="server" Translate="true" Text="Values (one per line)" /></td>
					<td><asp:TextBox id="_txtPicklistValues" runat="server" TextMode="MultiLine" Rows="6" Columns="40" />
						<asp:RequiredFieldValidator id="_vldRequiredPicklistValues" runat="server" ControlToValidate="_txtPicklistValues" ValidationGroup="Picklist" Display="Dynamic" Translate="true" ErrorMessage="Please enter the values." Text="*" /><br />
						<asp:CheckBox id="_chkPicklistSort" runat="server" Translate="true" Text="Sort the values" /><br />
						<asp:CheckBox id="_chkPicklistDefaultValue" runat="server" Translate="true" Text="The first value is the default" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblPicklistDescription" runat="server" Translate="true" Text="Description" /></td>
					<td><asp:TextBox id="_txtPicklistDescription" runat="server" Columns="40" TextMode="MultiLine" Rows="3" /></td>
				</tr>
			</table>
			<asp:Button id="_btnPicklistPrev" runat="server" Translate="true" Text="Previous" CssClass="button" CausesValidation="false" />
			<asp:Button id="_btnPicklistNext" runat="server" Translate="true" Text="Next" CssClass="button" ValidationGroup="Picklist" />
			<asp:Button id="_btnPicklistCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		</rad:PageView>
		<rad:PageView id="Text" runat="server">
			<h3><asp:Label id="lblTextTitle" runat="server" Translate="true" Text="Text details" /></h3>
			<table cellspacing="0" cellpadding="3">
				<tr>
					<td><asp:Label id="lblTextFieldLabel" runat="server" Translate="true" Text="Field label" /></td>
					<td><asp:TextBox id="_txtTextFieldLabel" runat="server" Columns="40" />
						<asp:RequiredFieldValidator id="_vldRequiredTextFieldLabel" runat="server" ControlToValidate="_txtTextFieldLabel" ValidationGroup="Text" Display="Dynamic" Translate="true" ErrorMessage="Please enter the field label." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblTextFieldName" runat="server" Translate="true" Text="Field name" /></td>
					<td><asp:TextBox id="_txtTextFieldName" runat="server" Columns="40" MaxLength="50" />
						<asp:RequiredFieldValidator id="_vldRequiredTextFieldName" runat="server" ControlToValidate="_txtTextFieldName" ValidationGroup="Text" Display="Dynamic" Translate="true" ErrorMessage="Please enter the field name." Text="*" />
						<asp:RegularExpressionValidator id="_vldRegexTextFieldName" runat="server" ControlToValidate="_txtTextFieldName" ValidationGroup="Text" ValidationExpression="[A-Za-z][A-Za-z0-9_]*" Display="Dynamic" Translate="true" ErrorMessage="The field name may hold letters, digits and _ and begins with a letter." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblTextMaxLength" runat="server" Translate="true" Text="Length" /></td>
					<td><asp:TextBox id="_txtTextMaxLength" runat="server" Columns="5" />
						<asp:RequiredFieldValidator id="_vldRequiredTextFieldMaxLength" runat="server" ControlToValidate="_txtTextMaxLength" ValidationGroup="Text" Display="Dynamic" Translate="true" ErrorMessage="Please enter the length." Text="*" />
						<asp:CompareValidator id="_vldCompareTextMaxLength" runat="server" ControlToValidate="_txtTextMaxLength" ValidationGroup="Text" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Translate="true" ErrorMessage="The length is a whole number." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblTextDescription" runat="server" Translate="true" Text="Description" /></td>
					<td><asp:TextBox id="_txtTextDescription" runat="server" Columns="40" TextMode="MultiLine" Rows="3" /></td>
				</tr>
			</table>
			<asp:Button id="_btnTextPrev" runat="server" Translate="true" Text="Previous" CssClass="button" CausesValidation="false" />
			<asp:Button id="_btnTextNext" runat="server" Translate="true" Text="Next" CssClass="button" ValidationGroup="Text" />
			<asp:Button id="_btnTextCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		</rad:PageView>
		<rad:PageView id="Relationship" runat="server">
			<h3><asp:Label id="lblRelationshipTitle" runat="server" Translate="true" Text="Relationship details" /></h3>
			<table cellspacing="0" cellpadding="3">
				<tr>
					<td><asp:Label id="lblRelationshipFieldLabel" runat="server" Translate="true" Text="Field label" /></td>
					<td><asp:TextBox id="_txtRelationshipFieldLabel" runat="server" Columns="40" />
						<asp:RequiredFieldValidator id="_vldRequiredRelationshipFieldLabel" runat="server" ControlToValidate="_txtRelationshipFieldLabel" ValidationGroup="Relationship" Display="Dynamic" Translate="true" ErrorMessage="Please enter the field label." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblRelationshipFieldName" runat="server" Translate="true" Text="Field name" /></td>
					<td><asp:TextBox id="_txtRelationshipFieldName" runat="server" Columns="40" MaxLength="50" />
						<asp:RequiredFieldValidator id="_vldRequiredRelationshipFieldName" runat="server" ControlToValidate="_txtRelationshipFieldName" ValidationGroup="Relationship" Display="Dynamic" Translate="true" ErrorMessage="Please enter the field name." Text="*" />
						<asp:RegularExpressionValidator id="_vldRegexRelationshipFieldName" runat="server" ControlToValidate="_txtRelationshipFieldName" ValidationGroup="Relationship" ValidationExpression="[A-Za-z][A-Za-z0-9_]*" Display="Dynamic" Translate="true" ErrorMessage="The field name may hold letters, digits and _ and begins with a letter." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblRelationshipRelatedTo" runat="server" Translate="true" Text="Related to" /></td>
					<td><asp:DropDownList id="_ddlRelationshipRelatedTo" runat="server" />
						<asp:CustomValidator id="_vldRequiredRelationshipRelated" runat="server" ValidationGroup="Relationship" Display="Dynamic" Translate="true" ErrorMessage="Please choose the related record type." Text="*" /></td>
				</tr>
				<tr>
					<td><asp:Label id="lblRelationshipDescription" runat="server" Translate="true" Text="Description" /></td>
					<td><asp:TextBox id="_txtRelationshipDescription" runat="server" Columns="40" TextMode="MultiLine" Rows="3" /></td>
				</tr>
			</table>
			<asp:Button id="_btnRelationshipPrev" runat="server" Translate="true" Text="Previous" CssClass="button" CausesValidation="false" />
			<asp:Button id="_btnRelationshipNext" runat="server" Translate="true" Text="Next" CssClass="button" ValidationGroup="Relationship" />
			<asp:Button id="_btnRelationshipCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
		</rad:PageView>
		</rad:RadMultiPage>
		</rad:RadAjaxPanel>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
