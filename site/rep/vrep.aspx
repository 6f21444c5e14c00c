<%@ Page Language="C#" AutoEventWireup="false" EnableEventValidation="false" Inherits="mivilio.CRM.Web.ViewReport" %>
<%@ Register TagPrefix="grid" Namespace="mivilio.CRM.Web.ServerControls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Report</title>
	<script type="text/javascript">
		function printPreviewReport(e, id) {
			window.open('<%= ResolveUrl("~/tools/PrintPreviewReport.aspx") %>?ID=' + encodeURIComponent(id), 'reportPrintPreviewWindow', 'width=850,height=550,resizable=yes,scrollbars=yes');
			return false;
		}
	</script>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblTitle" runat="server" /></h2>
		<asp:Table id="_tblParam" runat="server" Visible="false" CellSpacing="0" CellPadding="4">
			<asp:TableRow>
				<asp:TableCell id="_cellExecute" runat="server">
					<asp:Button id="_btnExecuteReport" runat="server" CssClass="button" />
				</asp:TableCell>
			</asp:TableRow>
		</asp:Table>
		<input type="button" id="_btnPrintReport" runat="server" class="button" />
		<asp:Label id="_lblCount" runat="server" />
		<grid:CRMWebGrid id="_dgBO" runat="server" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
