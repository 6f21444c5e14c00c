<%@ Page Language="C#" AutoEventWireup="false" EnableEventValidation="false" Inherits="mivilio.CRM.Web.UI.ImportDataPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Import data</title>
	<script type="text/javascript">
		function ClickAll(header) {
			var inputs = document.frmData.getElementsByTagName("input");
			for (var i = 0; i < inputs.length; i++)
				if (inputs[i].type == "checkbox" && inputs[i].id.indexOf("chkItem") >= 0) inputs[i].checked = header.checked;
		}
		function ClickOne(item) {
			var inputs = document.frmData.getElementsByTagName("input");
			for (var i = 0; i < inputs.length; i++)
				if (!item.checked && inputs[i].id.indexOf("chkHeader") >= 0) inputs[i].checked = false;
		}
	</script>
</head>
<body>
	<form id="frmData" runat="server" enctype="multipart/form-data">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<crm:Error id="errControl" runat="server" />
		<asp:ValidationSummary id="vldSummary" runat="server" />
		<!-- the wizard's pages are switched by index: upload, select properties, select options, import -->
		<rad:RadMultiPage id="rmpImportWizard" runat="server">
			<rad:PageView id="pwUpload" runat="server">
				<h2><asp:Label id="lblImportDataStep1" runat="server" Translate="true" Text="Import data - Step 1" /></h2>
				<p><asp:Label id="lblImportDataInformation" runat="server" Translate="true" Text="Import records from a file of comma-separated values (.csv), one record a line." /></p>
				<ol>
					<li><asp:Label id="lblStep1" runat="server" Translate="true" Text="Choose the type of records and upload the file." /></li>
					<li><asp:Label id="lblStep2" runat="server" Translate="true" Text="Map the file's columns to the record's fields and choose the rows." /></li>
					<li><asp:Label id="lblStep3" runat="server" Translate="true" Text="Choose how related records are found or created." /></li>
					<li><asp:Label id="lblStep4" runat="server" Translate="true" Text="Read the result." /></li>
				</ol>
				<asp:Label id="lblText" runat="server" />
				<table cellspacing="0" cellpadding="4">
					<tr>
						<td><asp:Label id="lblSelectObjects" runat="server" Translate="true" Text="Records" /></td>
						<td><rad:RadComboBox id="ddlBOTypes" runat="server" /></td>
					</tr>
					<tr>
						<td><asp:Label id="lblFileToUpload" runat="server" Translate="true" Text="File to upload" /></td>
						<td><input type="file" id="impFile" runat="server" />
							<asp:CustomValidator id="vldCSVFileType" runat="server" Display="Dynamic" Translate="true" ErrorMessage="Please choose a .csv file." Text="*" />
							<asp:Label id="lblUploadedFile" runat="server" /></td>
					</tr>
				</table>
				<asp:Button id="btnUpload" runat="server" Translate="true" Text="Upload" CssClass="button" />
				<asp:Button id="btnNextSelectProperties" runat="server" Translate="true" Text="Next" CssClass="button" CausesValidation="false" />
			</rad:PageView>
			<rad:PageView id="pwSelectProperties" runat="server">
				<h2><asp:Label id="lblImportDataStep2" runat="server" Translate="true" Text="Import data - Step 2" /></h2>
				<crm:Error id="selectPropertiesError" runat="server" />
				<p><asp:Label id="lblSelectProperties" runat="server" Translate="true" Text="Choose the field of each column and the rows to import." /></p>
				<asp:Panel id="pnlSelectProperties" runat="server" />
				<asp:Button id="btnBackUpload" runat="server" Translate="true" Text="Back" CssClass="button" CausesValidation="false" />
				<asp:Button id="btnNextSelectOptions" runat="server" Translate="true" Text="Next" CssClass="button" CausesValidation="false" />
			</rad:PageView>
			<rad:PageView id="pwSelectOptions" runat="server">
				<h2><asp:Label id="lblImportDataStep3" runat="server" Translate="true" Text="Import data - Step 3" /></h2>
				<crm:Error id="selectOptionsError" runat="server" />
				<p><asp:Label id="lblSelectOptions" runat="server" Translate="true" Text="Choose for each related record whether it is used, reactivated or created." /></p>
				<asp:Panel id="pnlSelectOptions" runat="server" />
				<asp:Button id="btnBackSelectProperties" runat="server" Translate="true" Text="Back" CssClass="button" CausesValidation="false" />
				<asp:Button id="btnNextImportResults" runat="server" Translate="true" Text="Import" CssClass="button" CausesValidation="false" />
			</rad:PageView>
			<rad:PageView id="pwImport" runat="server">
				<h2><asp:Label id="lblImportDataStep4" runat="server" Translate="true" Text="Import data - Step 4" /></h2>
				<p><asp:Label id="lblDataImportInfo" runat="server" /></p>
				<p><asp:Label id="lblAllRows" runat="server" /></p>
				<p><asp:Label id="lblErrorSucces" runat="server" /></p>
			</rad:PageView>
		</rad:RadMultiPage>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
